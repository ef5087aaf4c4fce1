/*
 * Builds a fixed dialog that shows the loopback target and four buttons, whose handlers work
 * through the injected presenter and the connection point. The object builder creates the
 * presenter, and the setter wires this view back to it, so the presenter must be set before any
 * button is clicked. SaveSettings writes two device variables into the connection point's
 * parameter XML and only then sets DialogResult to OK. OK saves and then closes; More settings
 * saves and runs a function on the connection point only when saving succeeded.
 */
using System;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.Infrastructure.Libraries.UI.SmartPartInfos;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Advanced settings of the Ethernet (IPv6) connection. The helper service maps every IPv6
    /// device to a loopback address, so the Modbus TCP target is the loopback address and the scan
    /// covers all mapped addresses; the DTM's own settings open from "More settings".
    /// </summary>
    public class ModbusIpv6CommSettingsDialog : UserControl, ISmartPartInfoProvider, ICommSettingsDialog
    {
        public const string LoopbackTarget = "127.0.0.1";
        private MbTCPCommSettingsPresenter presenter;
        /// <summary>
        /// Stays Cancel until SaveSettings succeeds, so closing the dialog any other way reports
        /// Cancel.
        /// </summary>
        private DialogResult dialogResult = DialogResult.Cancel;

        public ModbusIpv6CommSettingsDialog()
        {
            // With right-to-left flow the first button added sits rightmost, so from left to right
            // they read More settings, OK, Cancel, Help.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttons.Controls.Add(NewButton("Help", delegate { presenter.ShowHelp(HelpNavigator.TopicId, "3043"); }));
            buttons.Controls.Add(NewButton("Cancel", delegate { presenter.Close(); }));
            // Closes whether or not saving succeeded; if it failed, DialogResult is still Cancel.
            buttons.Controls.Add(NewButton("OK", delegate { SaveSettings(); presenter.Close(); }));
            buttons.Controls.Add(NewButton("More settings", delegate
            {
                if (SaveSettings())
                {
                    ConnectionPoint.ExecuteFunction("10001", true);
                }
            }));
            Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Target address: " + LoopbackTarget });
            Controls.Add(buttons);
        }

        [CreateNew]
        public MbTCPCommSettingsPresenter Presenter
        {
            get { return presenter; }
            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        public DialogResult DialogResult
        {
            get { return dialogResult; }
        }

        public IConnectionPoint ConnectionPoint { get; set; }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            // Describes the hosting window: a modal, non-resizable 450 by 160 form with no control
            // box, icon or taskbar entry, centred on its parent.
            FormSmartPartInfo info = new FormSmartPartInfo();
            info.Width = 450;
            info.Height = 160;
            info.ControlBox = false;
            info.MaximizeBox = false;
            info.MinimizeBox = false;
            info.ShowModal = true;
            info.Title = Properties.Resources.Title_AdvancedSettings;
            info.ShowInTaskBar = false;
            info.ShowIcon = false;
            info.FormStartPostion = FormStartPosition.CenterParent;
            info.AllowResize = false;
            return info;
        }

        /// <summary>Writes the loopback target and the scan of all addresses to the connection point.</summary>
        public bool SaveSettings()
        {
            // Without a connection point nothing is written and DialogResult stays as it was.
            if (ConnectionPoint == null)
            {
                return false;
            }
            try
            {
                // XPath to the display value of one exported DTM variable; {0} takes the variable
                // name.
                const string variablePath = "./ns:FDT/ns:DtmDevice/ns:ExportedVariables/fdt:DtmVariables/fdt:DtmVariable[@name='{0}']/fdt:Value/fdt:Display";
                ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, string.Format(variablePath, "P_TargetNetwork_ID"), LoopbackTarget, "string");
                ModbusHelper.WriteDeviceParameterXML(ConnectionPoint, string.Format(variablePath, "P_ScanConfiguration_ID"), "A;;;", "string");
                // Set only after both writes return, so an exception in either one leaves the
                // previous result in place.
                dialogResult = DialogResult.OK;
                return true;
            }
            catch (Exception)
            {
                // Any exception from the writes is shown in a message box and turned into a false
                // return.
                MessageBox.Show(Properties.Resources.Message_IPV6CommSettings_Failed, Properties.Resources.Title_IPV6CommSettings_Failed);
                return false;
            }
        }

        private static Button NewButton(string text, EventHandler click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }
    }
}
