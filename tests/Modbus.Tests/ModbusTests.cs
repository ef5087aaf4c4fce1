/*
 * Loads the application modules into a real root work item and drives them through the project
 * service and action catalog, as the running program would. The test class is also the message box
 * service: each text is recorded and answered OK, so no dialog blocks and tests can assert that
 * nothing was shown. The constructor and Dispose delete the saved default-connection file so no
 * saved settings carry between tests. Most tests create a shadow project, run the
 * configure-default-connection action for a protocol, and then check DTM parameters, dialogs,
 * scanning or the persisted scan list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries.Services;
using MelteRel.Interface.Services;
using MelteRel.Modbus;
using MelteRel.Modbus.src.Devices;
using MelteRel.Modbus.Views;
using MelteRel.StorageManager.Services;
using Microsoft.Practices.CompositeUI.Services;
using ModbusDevice;
using OEMFDTContainer.Runtime;
using SoMoveIPV6Service;
using Xunit;
using Helper = MelteRel.Modbus.ModbusHelper;

/// <summary>The root work item with the modules 015, 014 and 010 loaded in the catalog's order, as the program starts them.</summary>
public sealed class ModbusTests : IDisposable, IMessageBoxService
{
    readonly MelteRelRootWorkItem root = new MelteRelRootWorkItem();
    readonly List<string> messages = new List<string>();
    /// <summary>
    /// One test writes this file to check that saved settings come back; every other test relies on
    /// it being absent.
    /// </summary>
    readonly string settingsFile = Path.Combine(Utility.ProgramDataDirectory, ModuleConstants.DEFAULT_CONNECTION_STORAGE_FILE);
    /// <summary>
    /// A unique folder per test instance, so projects created on disk never collide.
    /// </summary>
    readonly string project = Path.Combine(Path.GetTempPath(), "Modbus.Tests", Guid.NewGuid().ToString("N"), "Project.psx"); // its folder is the work folder, dropped on close

    public ModbusTests()
    {
        root.Services.Add<IMessageBoxService>(this);
        root.Services.AddNew<ActionCatalogService, IActionCatalogService>();
        // The message box and action catalog services are added first, so they are there when the
        // modules load.
        new ModuleLoaderService().Load(root, typeof(ProjectStorageService).Assembly, typeof(MelteRelRootWorkItem).Assembly, typeof(ModbusModule).Assembly);
        File.Delete(settingsFile);
    }

    public void Dispose()
    {
        File.Delete(settingsFile);
        Projects.CloseProject(true);
    }

    public DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
    {
        messages.Add(text);
        return DialogResult.OK;
    }

    public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, string helpFilePath, HelpNavigator navigator, object param)
    {
        // Forwards to the short overload, so every message box text is recorded in one place.
        return Show(text);
    }

    IProjectService Projects { get { return root.Services.Get<IProjectService>(); } }

    /// <summary>What CreateProjectOnlineAction does before it connects: the default connection for the chosen protocol.</summary>
    bool ConfigureDefaultConnection(string protocol)
    {
        // The action reads the chosen protocol from the project service, so it must be set first.
        Projects.Selectedprotocol = protocol;
        var args = new CancelEventArgs();
        root.Services.Get<IActionCatalogService>().Execute("SoMoveLite:\\ConfigureDefaultConnectionPointAction", root, null, args);
        // The action reports refusal through Cancel, so false means no default connection was set
        // up.
        return !args.Cancel;
    }

    static void Click(Control control)
    {
        // Control.OnClick is protected; calling it by reflection raises Click as a user click
        // would, without showing the form.
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void DefaultConnectionFollowsTheChosenProtocolAndTheSavedSettings()
    {
        Projects.CreateShadowProject();
        Assert.True(ConfigureDefaultConnection("CANopen"));
        IConnectionPoint canOpen = Projects.DefaultConnectionPoint;
        Assert.Equal("CANopen CommunicationDTM", canOpen.Name);
        // Sets parameter 400 to 250, then exports the CANopen DTM's project-specific settings as
        // XML into the settings file that the next configuration reads.
        Helper.WriteDeviceParameter(canOpen, "400", "250");
        File.WriteAllText(settingsFile, Projects.ActiveProject.ProjectInternal.DTMs.ExportDTM(canOpen.DTMListItem.DTMID, ExportType.projectSpecific).ExportToXML());

        Projects.CreateShadowProject(); // the saved connection is for the chosen protocol: it comes back with its settings
        Assert.True(ConfigureDefaultConnection("CANopen"));
        Assert.Equal("250", Helper.GetDeviceParameter(Projects.DefaultConnectionPoint, "400"));

        Projects.CreateShadowProject(); // another protocol is chosen: its own DTM with its defaults
        Assert.True(ConfigureDefaultConnection("Modbus TCP"));
        Assert.Equal(ModuleConstants.MODBUS_TCP_CONNECTION, Projects.DefaultConnectionPoint.Name);
        // Empty means none of the three configurations showed a message box.
        Assert.Empty(messages);
    }

    /// <summary>An object of another kind than the settings; it notes whether it was read back.</summary>
    [Serializable]
    public sealed class OtherObject : System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Static, so it stays false unless something deserializes an OtherObject during the test.
        /// </summary>
        public static bool Read;
        public OtherObject() { }
        /// <summary>
        /// BinaryFormatter calls this constructor when it deserializes an ISerializable type, so
        /// any read of the file sets the flag.
        /// </summary>
        OtherObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { Read = true; }
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) { }
    }

    [Fact]
    public void AdditionalConnectionSettingsFileOfAnotherKindIsNotRead()
    {
        string file = Path.Combine(Utility.ProgramDataDirectory, ModuleConstants.ADDL_CONNECTION_SETTINGS_FILE);
        // Puts an object of another type where the additional connection settings are read.
        using (Stream stream = File.Create(file))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new OtherObject());
        try
        {
            Projects.CreateShadowProject();
            Assert.True(ConfigureDefaultConnection("Modbus TCP"));
            Assert.False(OtherObject.Read);
            Assert.False(Projects.DefaultConnectionPoint.IsIPV6);
        }
        finally
        {
            // Deleted in finally, so later tests never meet the file.
            File.Delete(file);
        }
    }

    [Fact]
    public void ScanFindsTheDevicesOnTheDefaultConnection()
    {
        // Uses a project on disk in the temp folder rather than a shadow project.
        Assert.True(Projects.CreateProject(project));
        Assert.True(ConfigureDefaultConnection("Modbus TCP"));
        // Single() throws on zero or several results, so exactly one compatible device must be
        // found.
        ScanIdentificationInfo device = root.Services.Get<IScannerService>().GetCompatibleDeviceInfo().Single();
        Assert.Equal(new[] { "ZX-PD", "127.0.0.1" }, new[] { device.IdType.Value, device.IdAddress.Value });
    }

    [Fact]
    public void CommunicationModeIsTheSerialDtmsModeParameter()
    {
        Projects.CreateShadowProject();
        Assert.True(ConfigureDefaultConnection("Modbus Serial"));
        IConnectionPoint serial = Projects.DefaultConnectionPoint;
        Assert.Equal(MonoDropType.ModbusSerial, Helper.GetCommunicationMode(serial));
        Assert.True(Helper.SetCommunicationMode(serial, MonoDropType.RemoteGateway));
        // The mode is stored as the DTM's mode parameter, and reading the mode maps that value
        // back.
        Assert.Equal(Helper.MODBUS_REMOTE_GATEWAY, Helper.GetDeviceParameter(serial, Helper.MODE_PARAMETER));
        Assert.Equal(MonoDropType.RemoteGateway, Helper.GetCommunicationMode(serial));
        Assert.Null(Helper.GetDeviceParameter(serial, "999")); // not a parameter of the DTM
    }

    [Fact]
    public void ModbusTcpSettingsDialogWritesTargetAndScanRange()
    {
        Projects.CreateShadowProject();
        Assert.True(ConfigureDefaultConnection("Modbus TCP"));
        IConnectionPoint tcp = Projects.DefaultConnectionPoint;
        Helper.WriteDeviceParameter2(tcp, "214", "S;1;;");
        var dialog = root.SmartParts.AddNew<MbTCPCommSettingsDialog>();
        dialog.ConnectionPoint = tcp;
        // The Load handler is private and the form is never shown, so it is invoked directly to
        // fill the controls from the connection point.
        typeof(MbTCPCommSettingsDialog).GetMethod("MbTCPCommSettingsDialog_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
        var range = (RadioButton)dialog.Controls.Find("rbRange", true)[0];
        range.Checked = true;
        // Find with true also searches nested controls; [0] takes the first match.
        dialog.Controls.Find("txtRangeAddress", true)[0].Text = "20";
        Click(dialog.Controls.Find("btnOK", true)[0]);
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.Equal(new[] { "127.0.0.1", "R;1;20" }, new[] { Helper.GetDeviceParameter2(tcp, "213"), Helper.GetDeviceParameter2(tcp, "214") });
    }

    [Fact]
    public void InstalledDtmListOffersTheDevicesOfTheConnectionsProtocol()
    {
        Projects.CreateShadowProject();
        Assert.True(ConfigureDefaultConnection("Modbus TCP"));
        var list = root.SmartParts.AddNew<InstalledDtmList>("InstalledDtmList");
        // The tiles are taken in the order deviceHolder holds them, so the expected names are also
        // an order.
        Control[] tiles = list.Controls.Find("deviceHolder", true)[0].Controls.Cast<Control>().ToArray();
        Assert.Equal(new[] { "Compact Drive", "Process Drive" }, tiles.Select(t => t.Text));
        // Selecting the second tile before OK makes it the SelectedDtm.
        Click(tiles[1]);
        Click(list.Controls.Find("btnOK", true)[0]);
        Assert.Equal("Process Drive", list.SelectedDtm.Name);
    }

    [Fact]
    public void ScannedDevicesAreRememberedPerConnection()
    {
        var doc = new XmlDocument();
        // The second element has an empty type value; the Single() below shows
        // GetDevicesWithValidId leaves it out.
        doc.LoadXml("<s xmlns:ident='x-schema:DTMIdentSchema.xml'><d><IdTypeID ident:value='ZX-PD'/><IdAddress ident:value='127.0.0.1'/></d><d><IdTypeID ident:value=''/></d></s>");
        var device = new ScanIdentificationInfo(doc, (XmlElement)doc.DocumentElement.FirstChild, ModuleConstants.MODBUS_TCP_UUID, true);
        var unnamed = new ScanIdentificationInfo(doc, (XmlElement)doc.DocumentElement.LastChild, ModuleConstants.MODBUS_TCP_UUID, true);
        string file = Path.Combine(Utility.ProgramDataDirectory, ModuleConstants.PERSISTED_DEVICE_STORAGE_FILE);
        // Deleted first, so only what this test saves is read back.
        File.Delete(file);
        try
        {
            ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo("MBTCP").ScanInfos =
                ScanDevicePersistanceUtility.GetDevicesWithValidId(new[] { device, unnamed });
            ScanDevicePersistanceUtility.SaveLastCommunicatedDeviceInfo("MBTCP", device);

            // Replacing the static list discards the in-memory state, so the values below must be
            // read back from the saved file.
            ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList = new ScanDevicesPersistantInfoList(); // the next start
            string connection;
            Assert.Equal("ZX-PD", ScanDevicePersistanceUtility.GetLastConnectedDeviceInfo(out connection).IdType.Value);
            // The saved key "MBTCP" comes back as the connection name "Modbus TCP".
            Assert.Equal("Modbus TCP", connection);
            Assert.Equal("127.0.0.1", ScanDevicePersistanceUtility.ScanDevicesPersistantInfoList.ScannedDeviceInfo("MBTCP").ScanInfos.Single().IdAddress.Value);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TeSysStarterIsLocatedOverModbusTcp()
    {
        ModbusTcpDevice starter = null;
        // Up to 61 tries spaced 500 ms apart; the filter stops catching at i = 60, so that failure
        // propagates.
        for (int i = 0; starter == null; i++)
        {
            try { starter = new ModbusTcpDevice(502); }
            catch (SocketException) when (i < 60) { Thread.Sleep(500); } // port 502 may be held a moment by the IPv6 service tests
        }
        using (starter)
        {
            // Register 0x2137 is cleared first, so the 8 checked afterwards can only come from
            // LocalizeProduct.
            starter.Registers[0x2137] = 0;
            using (Device device = DeviceTypeResolver<TeSysDevice>.Create("127.0.0.1"))
            {
                Assert.Equal(0, device.LocalizeProduct());
            }
            Assert.Equal(8, starter.Registers[0x2137]);
        }
        using (Device device = DeviceTypeResolver<TeSysDevice>.Create("127.0.0.1"))
        {
            Assert.Equal(-1, device.LocalizeProduct()); // nobody answers
        }
    }
}
