namespace MelteRel.ApplicationBase.Interface.Helpers
{
    /// <summary>
    /// Supported Types of Project Protection
    /// </summary>
    public enum ProtectionType
    {
        /// <summary>
        /// None is the default value, so an unset ProtectionType means an unprotected project.
        /// </summary>
        None,
        ReadOnly,
        /// <summary>
        /// ReadWrite is the type that ProtectionHash applies to.
        /// </summary>
        ReadWrite
    }

    /// <summary>
    /// Defines the behaviour of the Project Protection Information
    /// </summary>
    public interface IProtectionVersionInfo
    {
        /// <summary>
        /// Gets the Protection Hash for a Read/Write protected project
        /// </summary>
        string ProtectionHash { get; }

        /// <summary>
        /// Gets the protection Type of the Tracer file
        /// </summary>
        ProtectionType ProtectionType { get; }

        /// <summary>
        /// Project File Version
        /// </summary>
        string ProjectFileVersion { get; }
    }
}
