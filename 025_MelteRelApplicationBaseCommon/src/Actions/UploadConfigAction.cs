/*
 * Shows a message box containing its own action id whenever it runs, and always reports success.
 */
using MelteRel.ApplicationBase.Interface;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface.Actions;

namespace MelteRel.ApplicationBase.Common.Actions
{
    [ActionProvider("SoMove:\\Common\\UploadConfigAction")]
    public class UploadConfigAction : ActionBase
    {
        public override bool Execute(object args)
        {
            MessageService.Show("SoMove:\\Common\\UploadConfigAction");

            return true;
        }
    }
}
