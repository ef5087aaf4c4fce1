/*
 * Shows the standard Windows Forms page setup dialog, seeded with the print service's page and
 * printer settings, then copies the dialog's settings back to the service.
 */
namespace MelteRel.ApplicationBase.Common.Actions
{
    using System;
    using System.Windows.Forms;
    using Microsoft.Practices.CompositeUI;
    using MelteRel.ApplicationBase.Common.Properties;
    using MelteRel.ApplicationBase.Interface;
    using MelteRel.ApplicationBase.Interface.Actions;
    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.Infrastructure.Interface;

    /// <summary>
    /// Action class responsible for showing the page setup dialog
    /// </summary>
    [ActionProvider("SoMove:\\Common\\PrintPageSetupAction")]
    public class PageSetupAction : ActionBase
    {
        /// <summary>
        /// Both fields are set only through the injected write-only properties below, and Execute
        /// relies on both being present.
        /// </summary>
        private IShellUIService shellService;
        private IPrintManagementService printService;

        [ServiceDependency(Required = true, Type = typeof(IShellUIService))]
        public IShellUIService ShellService
        {
            set
            { shellService = value; }
        }

        [ServiceDependency(Required = true, Type = typeof(IPrintManagementService))]
        public IPrintManagementService PrintService
        {
            set
            { printService = value; }
        }

        public override bool Execute(object args)
        {
            PageSetupDialog pageSetup = new PageSetupDialog();
            pageSetup.PageSettings = printService.PageSettings;
            pageSetup.PrinterSettings = printService.PrinterSettings;
            // The dialog result is not checked: the settings are written back and true is returned
            // whether the user chose OK or Cancel.
            pageSetup.ShowDialog(shellService.GetShellHandle());

            printService.PrinterSettings = pageSetup.PrinterSettings;
            printService.PageSettings = pageSetup.PageSettings;
            return true;
        }
    } // end class
} // end namespace
