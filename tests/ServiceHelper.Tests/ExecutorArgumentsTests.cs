using System.Reflection;
using Xunit;

public class ExecutorArgumentsTests
{
    // 002's Main: missing or empty arguments end with ExitCode.InvalidArguments (3) before any
    // service is looked up.
    [Theory]
    [InlineData("IPV6HelperHost")]
    [InlineData("IPV6HelperHost", "")]
    public void MissingOrEmptyArgumentsReturn3(params string[] args)
    {
        var main = typeof(SoMoveIPV6ServiceExecutor.ExitCode).Assembly.GetType("SoMoveIPV6ServiceExecutor.Program")
            .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.Equal(3, (int)main.Invoke(null, new object[] { args }));
    }
}
