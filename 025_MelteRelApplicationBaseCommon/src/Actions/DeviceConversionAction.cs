using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using MelteRel.ApplicationBase.Common.Helpers;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Common.Views;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Infrastructure.Interface;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Converts the device of a project file into another device type: after the open project is
    /// closed, DeviceConversionView reads the file's device and lets the user choose the target;
    /// a new project is then made with a device of the target type that takes over the source
    /// device's data, connected under the default connection.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\DeviceConversionAction")]
    public class DeviceConversionAction : ActionBase
    {
        public override bool Execute(object args)
        {
            var close = new CancelEventArgs(false);
            ActionCatalog.Execute("SoMove:\\Common\\CloseProjectAction", WorkItem, null, close);
            if (close.Cancel) return false;

            var view = WorkItem.SmartParts.AddNew<DeviceConversionView>();
            WorkItem.Workspaces["ModalWindows"].Show(view, view.GetSmartPartInfo(null));
            WorkItem.SmartParts.Remove(view);
            if (!view.Accepted || view.DeviceData == null) return false;

            var target = CatalogService.GetDeviceTypes(DTMType.Device).FirstOrDefault(t => t.DTM.ProgID == view.TargetDtmID);
            if (target == null || !ProjectService.CreateProject(FileHelper.CheckAndGetProjectTempPath()))
            {
                MessageService.Show(Resources.Message_ConversionNotSupported, Resources.Title_Dialog_DeviceConversion, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            var data = new DTMImportExportData(new DTMDeviceTypeInfo(target), string.Empty, string.Empty, view.DeviceData, DTMImportExportData.DTMExportFormatEnum.XML);
            IDTMListItem converted = ProjectService.Project.ProjectInternal.DTMs.ImportDTM(data);
            ProjectService.ActiveNode = ProjectService.Project.AddLogicalDevice(converted);
            using (IDTMProxy connection = ProjectService.DefaultConnectionPoint.DTMListItem.OpenDTM())
            {
                ProjectService.ActiveProject.ProjectInternal.Topology.AddDTM(converted.DTMID, ProjectService.DefaultConnectionPoint.DTMListItem.DTMID, connection.CommChannels[0].ChannelID, true);
            }
            ProjectService.AssignContext(ProjectService.ActiveNode);
            ActionCatalog.Execute("DisplayDefaultFunctionAction", WorkItem);
            WorkItem.EventTopics["ProjectActive"].Fire(this, null, WorkItem, PublicationScope.Global);
            return true;
        }
    }
}
