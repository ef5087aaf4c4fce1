/*
 * Names two icon sizes; Small is first, so an unset IconSize reads as Small.
 */
namespace MelteRel.ApplicationBase.Common.Helpers
{
    #region Using directives
    using System.Windows.Forms;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using System.Xml.XPath;
    #endregion

    public enum IconSize
    {
        Small,
        Large
    }
}
