/*
 * Registers a context with the id "FDT", backed by a new property provider added to the work item,
 * so other actions can reach it through the context service.
 */
using MelteRel.ApplicationBase.Common.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ManageLocalContextAction")]
    public class ManageLocalContextAction : ActionBase
    {
        public override bool Execute(object args)
        {
            PropertyProvider localPropertyProvider = WorkItem.Items.AddNew<PropertyProvider>();
            ContextProvider localContext = new ContextProvider(localPropertyProvider);
            localContext.ContextId = "FDT";
            ContextService.RegisterContext(localContext);

            return true;
        }
    }
}
