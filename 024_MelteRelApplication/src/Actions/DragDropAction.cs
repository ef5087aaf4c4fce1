/*
 * Turns a dropped file path into a request to open that project in the running instance. Only
 * string arguments with a .psx extension, compared case-insensitively, fire the global
 * Project.ProjectOpenWithCurrentInstance topic with the path.
 */
using System;
using System.IO;
using MelteRel.ApplicationBase.Common.Actions;
using Microsoft.Practices.CompositeUI.EventBroker;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Interface;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMove:\\Common\\DragDropAction")]
    public class DragDropAction : ActionBase
    {
        public override void Execute(object sender, object args)
        {
            var openFilePath = args as String;
            // Non-string arguments, including null, are ignored.
            if (openFilePath != null)
            {
                try
                {
                    // Path.GetExtension can throw ArgumentException for a path with invalid
                    // characters; the catch below drops such a request silently.
                    var ext = Path.GetExtension(openFilePath);
                    if (".psx".Equals(ext, StringComparison.OrdinalIgnoreCase))
                    {
                        EventTopic eventTopic = WorkItem.EventTopics["Project.ProjectOpenWithCurrentInstance"];
                        if (eventTopic != null)
                        {
                            EventArgs<String> eventArgs = new EventArgs<String>(openFilePath);
                            eventTopic.Fire(this, eventArgs, WorkItem, PublicationScope.Global);
                        }
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }
    }
}
