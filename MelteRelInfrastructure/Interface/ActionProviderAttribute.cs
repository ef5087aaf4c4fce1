// This program's own infrastructure layer: marks the action classes the action catalog runs.
using System;

namespace MelteRel.Infrastructure.Interface
{
    /// <summary>Marks a class as the action the catalog runs for the given id.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActionProviderAttribute : Attribute
    {
        public ActionProviderAttribute(string actionId) { ActionId = actionId; }

        /// <summary>Three actions pass a leading true; nothing in the program reads it.</summary>
        public ActionProviderAttribute(bool flag, string actionId) : this(actionId) { }

        public string ActionId { get; private set; }
    }
}
