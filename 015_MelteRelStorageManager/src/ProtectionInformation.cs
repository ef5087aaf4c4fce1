/*
 * Exposes a protection hash, its ProtectionType and an optional project file version through
 * IProtectionVersionInfo. The two-argument constructor leaves the version null. The three-argument
 * constructor chains to it and then sets the version.
 */
using MelteRel.ApplicationBase.Interface.Helpers;

namespace MelteRel.StorageManager
{
    /// <summary>
    /// VDV requires the hash associated with the project
    /// </summary>
    public class ProtectionInformation : IProtectionVersionInfo
    {
        private readonly string protectionHash;
        private readonly ProtectionType protectionType;
        /// <summary>
        /// Null unless the three-argument constructor set it, and ProjectFileVersion returns it
        /// unchanged.
        /// </summary>
        private string  version;

        public ProtectionInformation(string protectionHash, ProtectionType protectionType)
        {
            this.protectionHash = protectionHash;
            this.protectionType = protectionType;
        }

        public ProtectionInformation(string protectionHash, ProtectionType protectionType, string version)
            : this(protectionHash, protectionType)
        {
            this.version = version;
        }

        #region IProtectionInfo Members

        public string ProtectionHash
        {
            get { return protectionHash; }
        }

        public ProtectionType ProtectionType
        {
            get { return protectionType; }
        }

        public string ProjectFileVersion
        {
            get { return version; }
        }
        #endregion
    }
}
