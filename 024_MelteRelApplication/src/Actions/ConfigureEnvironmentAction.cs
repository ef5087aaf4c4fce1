using System;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Interface.Services;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// This Action configures the startup settings for the environmnent.
    /// <para>this also auto-selects the local context which has the default settings</para>
    /// </summary>
    [ActionProvider("SoMoveLite:\\ConfigureEnvironmentAction")]
    public class ConfigureEnvironmentAction : ActionBase
    {
        public override bool Execute(object args)
        {
            // Local context management runs before recent projects are opened, so they open with
            // the default settings in place.
            this.ActionCatalog.Execute("SoMoveLite:\\ManageLocalContextAction", this.WorkItem);
            this.ActionCatalog.Execute("SoMoveLite:\\OpenRecentAction", this.WorkItem);

            return true;
        }
    }

}
