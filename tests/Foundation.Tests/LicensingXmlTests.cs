using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using LicensingSerializeDeserialize;
using Xunit;

// Same shape as 024's MelteRel.Application.Services.ErrorResult (XmlSerializer matches by name).
public class ErrorResult
{
    public string Caption { get; set; }
    public string Message { get; set; }
}

public class LicensingXmlTests
{
    // 024's LicenseManager gets the XML as lines of the licensing program's output, joins them
    // with AppendLine and reads them back with XmlSerializer.
    private static T ReadAs024Does<T>(string xml)
    {
        var sb = new StringBuilder();
        foreach (string line in xml.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None))
            sb.AppendLine(line);
        using (var reader = new StringReader(sb.ToString()))
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
    }

    [Fact]
    public void SerializedErrorResultReadsBack()
    {
        var back = ReadAs024Does<ErrorResult>(SerializeDeserialize.Serialize(new ErrorResult { Caption = "Licence", Message = "No licence <found>" }));
        Assert.Equal("Licence", back.Caption);
        Assert.Equal("No licence <found>", back.Message);
    }

    [Fact]
    public void SerializedErrorListReadsBack()
    {
        var list = new List<ErrorResult> { new ErrorResult { Message = "checkout" }, new ErrorResult { Caption = "Trial", Message = "expired" } };
        var back = ReadAs024Does<List<ErrorResult>>(SerializeDeserialize.SerializeErrorResult(list));
        Assert.Equal(new[] { "checkout", "expired" }, back.ConvertAll(e => e.Message));
        Assert.Equal("Trial", back[1].Caption);
    }
}
