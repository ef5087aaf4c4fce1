namespace MelteRel.Application.Helpers
{
    /// <summary>
    /// Class to hold the information of Decoder.
    /// </summary>
    public class Decoder
    {
        /// <summary>
        /// Assembly name.
        /// </summary>
        private readonly string assemblytoLoad;

        /// <summary>
        /// Class name.
        /// </summary>
        private readonly string className;

        /// <summary>
        /// Gets the assembly name.
        /// </summary>
        public string AssemblytoLoad
        {
             get
            {
                return this.assemblytoLoad;
            }     
        }

        /// <summary>
        /// Gets the class name.
        /// </summary>
        public string ClassName 
        {
            get
            {
                // GetDeviceInfo picks the decoder type by interface, not by this name.
                return this.className;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="assemblyPath">Assembly name.</param>
        /// <param name="classtoLoad">Class name.</param>
        public Decoder(string assemblyPath, string classtoLoad)
        {
            // Values are stored as read from Decoders.xml. The assembly name is later combined
            // with the Decoders folder.
            assemblytoLoad = assemblyPath;
            className = classtoLoad;
        }
    }
}
