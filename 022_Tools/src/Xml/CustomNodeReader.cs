namespace Tools.Xml
{
    using System.Xml;

    /// <summary>
    /// An <see cref="XmlReader"/> over the named xml file, base of the readers that add their own
    /// reading options; external resources are not resolved.
    /// </summary>
    public class CustomNodeReader : XmlTextReader
    {
        /// <param name="myName">Is the name of the loaded file.</param>
        protected CustomNodeReader(string myName)
            : base(myName)
        {
            this.XmlResolver = null;
        }
    }
}
