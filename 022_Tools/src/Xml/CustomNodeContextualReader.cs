namespace Tools.Xml
{
    using System.Xml;

    /// <summary>
    /// <para>This class represents the <see cref="CustomNodeContextualReader"/> type added to provide context to the loading of the xml file through this <see cref="XmlReader"/> extended type.</para>
    /// <para>It is used to possibly provide special options and advanced reading capabilities to the <see cref="XmlReader"/> class.</para>
    /// </summary>
    /// <typeparam name="ContextType">Is the type of the context used to load the file.</typeparam>
    public class CustomNodeContextualReader<ContextType> : CustomNodeReader
    {
        #region Fields

        /// <summary>
        /// Is the loading context of the xml reader.
        /// </summary>
        private readonly ContextType context;

        #region Private Constants

        /// <summary>
        /// Is the function name.
        /// </summary>
        protected const string _FunctionNameCustomNodeContextualReader = "CustomNodeContextualReader";

        /// <summary>
        /// Is the parameter of the given function.
        /// </summary>
        protected const string _ParameterNameMyLoadingContext = "myLoadingContext";

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the <see cref="CustomNodeContextualReader"/>.
        /// </summary>
        /// <param name="myName">Is the name of the loaded file.</param>
        /// <param name="myReaderContext">Is the context to be used when reading.</param>
        protected CustomNodeContextualReader(string myName, ContextType myReaderContext)
            : base(myName)
        {
            this.context = myReaderContext;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the loading context type.
        /// </summary>
        protected ContextType Context
        {
            get
            {
                return this.context;
            }
        }

        #endregion
    }
}
