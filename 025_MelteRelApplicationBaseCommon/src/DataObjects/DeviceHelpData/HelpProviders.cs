using System.Xml.Serialization;

namespace MelteRel.ApplicationBase.Common.DataObjects.DeviceHelpData
{
    /// <summary>
    /// Root of a device's help menu XML (from the catalogue database): a list of HelpItem entries,
    /// each a MenuItem (a sub-menu) or a FileItem (a help file).
    /// </summary>
    [XmlRoot("HelpProviders")]
    public class HelpProviders
    {
        [XmlElement("HelpItem")]
        public HelpItemType[] HelpItem { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class HelpItemTypeMenuItem
    {
        [XmlElement("HelpItem")]
        public HelpItemType[] HelpItem { get; set; }

        [XmlAttribute]
        public string displayedMenuName { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class HelpItemTypeFileItem
    {
        [XmlAttribute]
        public string displayedName { get; set; }

        [XmlAttribute]
        public string fileName { get; set; }

        [XmlAttribute]
        public HelpItemTypeFileItemFileType fileType { get; set; }
    }
}
