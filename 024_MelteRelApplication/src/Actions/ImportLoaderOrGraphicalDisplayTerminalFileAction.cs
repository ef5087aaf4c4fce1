/*
 * Routes an import file to the matching import action. The file comes from the action arguments or
 * is chosen by the user. It is checked first as a loader file and, failing that, probed through a
 * decoder as a graphic display terminal file. Whichever check succeeds, the file name is wrapped
 * in new action arguments and handed to the loader import action or the graphic display terminal
 * import action. If neither check succeeds, the user is told the file is not supported.
 */
using System;
using Microsoft.Practices.CompositeUI;
using MelteRel.Application.Helpers;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.Infrastructure.Interface;
using MelteRel.ApplicationBase.Common;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Actions
{
    [ActionProvider("SoMoveLite:\\ImportLoaderOrGraphicalDisplayTerminalFileAction")]
    public class ImportLoaderOrGraphicalDisplayTerminalFileAction : ActionBase
    {
        private string fileName;

        [ServiceDependency]
        public IShellUIService ShellService { get; set; }

        [ServiceDependency]
        public IPS3DBService PS3DBService { get; set; }

        public override bool Execute(object args)
        {
            bool anyDeviceFound = false;
            bool gdtFile = false;

            // Any argument that is not an ActionEventArgs<string>, including null, is treated as
            // carrying an empty file name, which leads to the file prompt below.
            ActionEventArgs<string> eventArgs = args as ActionEventArgs<string> ?? new ActionEventArgs<string>(String.Empty);
            fileName = eventArgs.Data;

            if (string.IsNullOrEmpty(fileName))
            {
                // prompt user for File
                string tempFileName = ApplicationBase.Common.Utility.RequestUserForFile(ShellService.GetShellHandle(), Resources.DT_Setting_LoaderOrGraphicalDisplayTerminalExtensionFilter);
                // Repaints the main window behind the closed file dialog before anything else
                // runs; a cancelled dialog returns false without importing anything.
                ShellService.RefreshMainClientArea();
                if (string.IsNullOrEmpty(tempFileName))
                {
                    return false;
                }
                fileName = tempFileName;
            }

            string anybrdDevice;
            string anyDevice;
            string drvName;

            LoaderFileValidator.Validate(fileName, out anybrdDevice, out drvName, out anyDeviceFound);
     
            if (!anyDeviceFound)
            {
                // Reached only when the validator found no device. The decoder must load before
                // the file can be probed, so a decoder that fails to load ends the action with an
                // error message.
                DecoderHelper decoder = new DecoderHelper();

                if (!decoder.LoadDecoder())
                {
                    DisplayErrorMessage(Resources.Message_Import_GDT_Decoder_Not_Available, Resources.Title_Import);
                    return false;
                }

                // The decoder's device outputs overwrite those of the validator but are not used
                // for routing; only its boolean result selects the graphic display terminal branch
                // below.
                gdtFile = decoder.GetDeviceInfo(fileName, ".cfg", out anybrdDevice, out anyDevice, out drvName);
            }

            ActionEventArgs<string> importArgs = new ActionEventArgs<string>(fileName);

            if (anyDeviceFound)
            {
                ActionCatalog.Execute("SoMoveLite:\\ImportLoaderFileAction", WorkItem, null, importArgs);
            }
            else if (gdtFile)
            {
                ActionCatalog.Execute("SoMoveLite:\\ImportGraphicDisplayTerminalFileAction", WorkItem, null, importArgs);
            }
            else
            {
                MessageService.Show(Resources.Message_Import_Not_Suported, Resources.Title_Import,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                return false;
            }

            return true;
        }

        /// <summary>
        /// <see cref="Microsoft.Practices.CompositeUI.Commands.ICommandHandler.Execute"/>
        /// </summary>
        public override void Execute(object sender, object args)
        {
            if (args != null)
            {
                fileName = args as string;
            }

            Execute(args);

            fileName = string.Empty;
        }
    }
}
