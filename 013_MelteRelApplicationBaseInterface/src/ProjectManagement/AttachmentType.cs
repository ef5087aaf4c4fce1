#region Using Directives
#endregion

namespace MelteRel.ApplicationBase.Interface.ProjectManagement
{
    /// <summary>
    /// Defines data items used to indicate whether a new project is embedding its content with in the same file or creating it in a different file.
    /// </summary>
    public enum AttachmentType : int
    {
        /// <summary>
        /// Specifies the project file is linked.
        /// </summary>
        Link,
        /// <summary>
        /// Specifies the project file itself.
        /// </summary>
        Embedded
    }
}
