// Stand-in for the Composite UI Application Block, written from this repository's callers:
// the attributes that drive injection, event wiring, command wiring and smart part discovery.
using System;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>Asks for a service of the WorkItem (Type overrides the member's type).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class ServiceDependencyAttribute : Attribute
    {
        public bool Required { get; set; }
        public Type Type { get; set; }
    }

    /// <summary>Marks a class that a loaded module assembly provides as a service.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public ServiceAttribute() { }
        public ServiceAttribute(Type registerAs) { RegisterAs = registerAs; }
        public Type RegisterAs { get; }
        public bool AddOnDemand { get; set; }
    }
}

namespace Microsoft.Practices.ObjectBuilder
{
    /// <summary>A new instance is built in the WorkItem for this member.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class CreateNewAttribute : Attribute { }

    /// <summary>The constructor the builder uses.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public class InjectionConstructorAttribute : Attribute { }
}

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public enum PublicationScope { Global, WorkItem, Descendants }

    public enum ThreadOption { Publisher, UserInterface, Background }

    [AttributeUsage(AttributeTargets.Event, AllowMultiple = true)]
    public class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic) : this(topic, PublicationScope.Global) { }
        public EventPublicationAttribute(string topic, PublicationScope scope) { Topic = topic; Scope = scope; }
        public string Topic { get; }
        public PublicationScope Scope { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic) : this(topic, ThreadOption.Publisher) { }
        public EventSubscriptionAttribute(string topic, ThreadOption thread) { Topic = topic; Thread = thread; }
        public string Topic { get; }
        public ThreadOption Thread { get; }
    }
}

namespace Microsoft.Practices.CompositeUI.Commands
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName) { CommandName = commandName; }
        public string CommandName { get; }
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>Marks a control class as a smart part: found inside added controls and added to the WorkItem.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SmartPartAttribute : Attribute { }
}
