#region File Scope Suppressions
using System;

#endregion

namespace MelteRel.ApplicationBase.Interface.Commands
{
    /// <summary>
    /// Models the capability of an object to become active.
    /// </summary>
    public interface IActiveAware
    {
        /// <summary>
        /// To become active.
        /// </summary>
        bool IsActive { get; set; }
        /// <summary>
        /// This event is raised when IsActive changes.
        /// </summary>
        event EventHandler IsActiveChanged;
    }
}
