// This program's own infrastructure layer: marks the action classes the action catalog runs.
using System;

namespace MelteRel.Infrastructure.Interface
{
    /// <summary>Marks a class as the action the catalog runs for the given id.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActionProviderAttribute : Attribute
    {
        public ActionProviderAttribute(string actionId) { ActionId = actionId; }

        /// <summary>
        /// A leading true: the action is built only when it is executed, even if it hears events (it
        /// tracks what its own run starts), not as its module loads.
        /// </summary>
        public ActionProviderAttribute(bool builtOnExecute, string actionId) : this(actionId) { BuiltOnExecute = builtOnExecute; }

        public string ActionId { get; private set; }

        public bool BuiltOnExecute { get; private set; }
    }
}
