/*
 * Forwards startup project configuration to the default connection point action.
 */
using System;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    /// <summary>
    /// This Action configures the project starting up in the application
    /// </summary>
    [ActionProvider("SoMoveLite:\\ConfigureShadowProject")]
    public class ConfigureShadowProject : ActionBase
    {
        public override bool Execute(object args)
        {
            // Passes itself as sender and the incoming args on unchanged; the result of that
            // action is not checked.
            this.ActionCatalog.Execute("SoMoveLite:\\ConfigureDefaultConnectionPointAction", this.WorkItem, this, args);

            return true;
        }
    }
}
