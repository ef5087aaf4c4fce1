/*
 * Asks the user for a file to import and sends it to the importer that matches the filter selected
 * in the open dialog. The filter index is mapped to a file format: loader files go to the combined
 * loader or terminal import action, and Excel files go to the Excel import action. In both cases
 * the path is wrapped in ActionEventArgs<string>. An unrecognized format shows an error and
 * returns false.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Common.Actions;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Application.Properties;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.Enumerations;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ImportAction")]
    public class ImportAction : ActionBase
    {
        /// <summary>
        /// Path chosen in the most recent run; it is overwritten on every call.
        /// </summary>
        private string _fileName;

        [ServiceDependency(Type = typeof(IShellUIService), Required = true)]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency(Required = true, Type = typeof(IPS3DBService))]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args2)
        {
            bool executedSuccessfully = true;
            int filterIndex;
            // The dialog's selected filter index, not the file's extension, decides the format
            // below.
            _fileName = MelteRel.ApplicationBase.Common.Utility.RequestUserForFile(ShellService.GetShellHandle(),
                                                                 Resources.DT_Setting_LoaderOrGraphicalDisplayTerminalExtensionFilter,
                                                                 Resources.Title_Dialog_OpenProjectFile, out filterIndex);
            if (string.IsNullOrEmpty(_fileName))
            {
                // A cancelled dialog returns false without showing a message.
                return false;
            }
            FileFormatType fileFormatType = MelteRel.ApplicationBase.Common.Utility.GetFileFormatTypeForExcelMultiLoader(filterIndex);
            var actionArgs = new ActionEventArgs<string>(_fileName);
            switch (fileFormatType)
            {
                // Loader and terminal files share this format; the dispatched import action
                // handles both.
                case FileFormatType.Multi_LoaderFile:
                    ActionCatalog.Execute("SoMoveLite:\\ImportLoaderOrGraphicalDisplayTerminalFileAction", WorkItem, null, actionArgs);
                    break;
                case FileFormatType.ExcelFile:
                    ActionCatalog.Execute("SoMoveLite:\\ImportExcelAction", WorkItem, null, actionArgs);
                    break;
                case FileFormatType.None:
                default:
                    DisplayErrorMessage(Resources.Message_LoaderFileNotSupported, Resources.Message_LoaderFileImportError);
                    executedSuccessfully = false;
                    break;
            }
            // True whenever a sub-action was dispatched, regardless of that action's own result.
            return executedSuccessfully;
        }
    }
}
