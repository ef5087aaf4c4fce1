/*
 * Checks the contracts of the shared action, device, event, command, version, id and exception
 * types against small doubles. Actions run in a bare WorkItem holding the real action catalog, a
 * dictionary-backed context and property service and a message box recorder. Devices are built on
 * DTM list items added to throw-away project files created with the runtime frame. RefuseAction
 * and CallerAction are tied to their ids by ActionProvider, which is how the catalog creates
 * CallerAction from an id. Drive and Channel are plain subclasses that give the device base types
 * something to construct. Each test builds its own root or project, so no state passes between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Commands;
using MelteRel.ApplicationBase.Interface.Data;
using MelteRel.ApplicationBase.Interface.DeviceManagement;
using MelteRel.ApplicationBase.Interface.Exceptions;
using MelteRel.ApplicationBase.Interface.ProjectManagement;
using MelteRel.ApplicationBase.Interface.PropertyManagement;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Interface.UIElements;
using MelteRel.Infrastructure.Libraries.Services;
using MelteRel.Interface.Constants;
using MelteRel.StorageManager.Services;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using Xunit;

namespace Contracts.Tests
{
    [ActionProvider(@"Test:\Refuse")]
    public class RefuseAction : ActionBase
    {
        /// <summary>
        /// The cast means args must be a CancelEventArgs; the action cancels it and reports
        /// failure.
        /// </summary>
        public override bool Execute(object args) { ((CancelEventArgs)args).Cancel = true; return false; }
    }

    [ActionProvider(ActionConstants.PairCompatibleDevicesAction)]
    public class CallerAction : ActionBase
    {
        public bool Outcome;
        /// <summary>
        /// Stores what ExecuteActionWithStatus returned for the action id passed in args, so the
        /// test can read it after the catalog call.
        /// </summary>
        public override bool Execute(object args) { return Outcome = ExecuteActionWithStatus((string)args); }
    }

    public class Drive : LogicalDevice { public Drive(IDTMListItem item) : base(item) { } }
    public class Channel : ConnectionPoint { public Channel(IDTMListItem item) : base(item) { } }

    /// <summary>Test double: the context service holding one FDT context, and its property store.</summary>
    class Contexts : IContextService, IPropertyProvider
    {
        /// <summary>
        /// Contexts are keyed by ContextId; registering a second context with the same id replaces
        /// the first.
        /// </summary>
        public readonly Dictionary<string, IContext> All = new Dictionary<string, IContext>();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public event EventHandler<ContextEventArgs> ContextAdded, ContextRemoving, ContextRemoved;
        public void RegisterContext(IContext c) { All[c.ContextId] = c; }
        public bool UnRegisterContext(string c) { return All.Remove(c); }
        public bool ContextExists(string c) { return All.ContainsKey(c); }
        /// <summary>
        /// The indexer throws KeyNotFoundException for an id that was never registered.
        /// </summary>
        public IContext GetContext(string c) { return All[c]; }
        /// <summary>
        /// This member and the property members below other than get and set throw
        /// NotSupportedException, so any call to them fails the test.
        /// </summary>
        public IContext GetNonFdtContext() { throw new NotSupportedException(); }
        /// <summary>
        /// Returns null for a property never set.
        /// </summary>
        public string GetProperty(string id) { string v; return values.TryGetValue(id, out v) ? v : null; }
        public void SetProperty(string id, string value) { values[id] = value; }
        public bool AddProperty(string id, string value) { throw new NotSupportedException(); }
        public bool RemoveProperty(string id) { throw new NotSupportedException(); }
        public bool Subscribe(string id) { throw new NotSupportedException(); }
        public bool UnSubscribe(string id) { throw new NotSupportedException(); }
        public void NotifyChange(string source, string id, string value) { throw new NotSupportedException(); }
        public List<IProperty> Properties() { throw new NotSupportedException(); }
    }

    class Boxes : IMessageBoxService
    {
        /// <summary>
        /// Each entry is a tuple of icon, caption and text in call order, compared by value in the
        /// message test.
        /// </summary>
        public readonly List<object> Shown = new List<object>();
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton d)
        { Shown.Add(Tuple.Create(icon, caption, text)); return DialogResult.OK; }
        public DialogResult Show(string text, string caption, MessageBoxButtons b, MessageBoxIcon i, MessageBoxDefaultButton d, string h, HelpNavigator n, object p)
        { throw new NotSupportedException(); }
    }

    public class Subscriber
    {
        public readonly List<string> Heard = new List<string>();
        /// <summary>
        /// Both handlers are bound by topic name when the object is added to a work item and record
        /// what they heard in order.
        /// </summary>
        [EventSubscription("Project.ProjectOpen")] public void Open(object s, ProjectEventArgs e) { Heard.Add("open " + e.Data); }
        [EventSubscription("Devices.DeviceAdded")] public void Added(object s, DeviceEventArgs e) { Heard.Add("added " + e.DeviceId); }
    }

    public class ContractsTests
    {
        /// <summary>
        /// Creating the catalog with AddNew builds it inside the work item; the two doubles are
        /// handed back so tests can inspect them.
        /// </summary>
        static WorkItem Root(out Contexts contexts, out Boxes boxes)
        {
            var root = new WorkItem();
            root.Services.AddNew<ActionCatalogService, IActionCatalogService>();
            root.Services.Add<IContextService>(contexts = new Contexts());
            root.Services.Add<IMessageBoxService>(boxes = new Boxes());
            return root;
        }

        static IFrameProject Project(IEnvironment env, string file = null)
        {
            // A GUID without hyphens gives each project its own file name unless a path is passed
            // in.
            file = file ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".psx");
            return new RuntimeFrame().CreateProject(file, env, null);
        }

        static IDTMListItem Add(IFrameProject project, string deviceType)
        {
            // First throws if the catalog has no device type with this id.
            var catalog = new RuntimeFrame().GetDTMCatalog(DataAccessModeEnum.ReadOnly, null);
            return project.DTMs.AddDTM(new DTMDeviceTypeInfo(catalog.DeviceTypes.First(t => t.Id == deviceType)));
        }

        [Fact]
        public void Action_runs_another_by_id_and_reads_its_outcome()
        {
            Contexts c; Boxes b;
            var root = Root(out c, out b);
            var catalog = root.Services.Get<IActionCatalogService>();

            // The catalog creates CallerAction for its id and runs it with the refuse id as args,
            // so CallerAction in turn runs RefuseAction by id.
            catalog.Execute(ActionConstants.PairCompatibleDevicesAction, root, null, @"Test:\Refuse");
            var caller = (CallerAction)root.Items.Get(ActionConstants.PairCompatibleDevicesAction);
            // RefuseAction's false comes back as the caller's outcome, and the caller is no longer
            // marked executing once it returns.
            Assert.False(caller.Outcome);
            Assert.False(caller.IsExecuting);

            // Running an id that no action provides yields true.
            caller.Execute(null, @"Test:\NoSuchAction");
            Assert.True(caller.Outcome);
        }

        [Fact]
        public void Only_a_cancellable_action_cancels()
        {
            var action = new RefuseAction();
            // A non-cancellable action refuses to cancel; once cancellable it accepts, with either
            // argument.
            Assert.False(action.CancelAction(true));
            action.IsCancellable = true;
            Assert.True(action.CancelAction(false));
        }

        [Fact]
        public void Active_action_is_kept_in_the_fdt_context_until_cleared()
        {
            Contexts contexts; Boxes b;
            var root = Root(out contexts, out b);
            var action = root.Items.AddNew<RefuseAction>();
            action.SetActiveAction("First");
            // With no FDT context registered, reading gives an empty string and the set above has
            // no effect.
            Assert.Equal(string.Empty, action.GetActiveAction());

            var device = new Drive(Add(Project(new EnvironmentCallBack(new ProjectStorageService())), "DRIVE_C"));
            // The device keeps its properties in the double's dictionary and is registered as the
            // FDT context, giving the active action somewhere to live.
            device.RegisterProxy(typeof(IPropertyProvider), contexts);
            contexts.All["FDT"] = device;
            action.SetActiveAction("First");
            action.SetActiveAction("Second");
            // A second set while one is active is ignored, so First stays.
            Assert.Equal("First", action.GetActiveAction());
            action.SetActiveAction(null);
            // Setting null clears the active action, after which Second is accepted.
            action.SetActiveAction("Second");
            Assert.Equal("Second", action.GetActiveAction());
        }

        [Fact]
        public void Action_shows_error_and_success_messages()
        {
            Contexts c; Boxes boxes;
            var action = Root(out c, out boxes).Items.AddNew<RefuseAction>();
            action.DisplayErrorMessage("failed", "Save");
            action.DisplaySuccessMessage("done", "Save");
            // Errors use the Error icon and successes the Information icon, with the caption and
            // text passed through in that order.
            Assert.Equal(new object[] { Tuple.Create(MessageBoxIcon.Error, "Save", "failed"), Tuple.Create(MessageBoxIcon.Information, "Save", "done") }, boxes.Shown);
        }

        [Fact]
        public void Device_runs_functions_found_by_name()
        {
            var drive = new Drive(Add(Project(new EnvironmentCallBack(new ProjectStorageService())), "DRIVE_C"));
            // The device reports fixed function ids for deep identification and topology.
            Assert.Equal("103", drive.GetDeepIdentificationID());
            Assert.Equal("-1", drive.GetTopologyFunctionID());
            Assert.True(drive.ExecuteFunction(drive.GetDeepIdentificationID()));
            // A function id the device does not have returns false instead of throwing.
            Assert.False(drive.ExecuteFunction("999"));
        }

        [Fact]
        public void Device_data_written_is_read_back()
        {
            var drive = new Drive(Add(Project(new EnvironmentCallBack(new ProjectStorageService())), "DRIVE_C"));
            // Reads the device data id 3004, which at first holds the catalog's device name.
            Assert.Equal("Compact Drive", drive.ReadData("3004"));
            // An ASCII string written to the id is read back unchanged.
            Assert.True(drive.WriteData("3004", "Pump 2", FdtDataType.ascii, FdtDataTypeHolders.StringData));
            Assert.Equal("Pump 2", drive.ReadData("3004"));
            // An id the device does not have reads as null.
            Assert.Null(drive.ReadData("9999"));
        }

        [Fact]
        public void Device_goes_online_and_offline_through_its_connection_point()
        {
            var project = Project(new EnvironmentCallBack(new ProjectStorageService()));
            var channel = new Channel(Add(project, "MBSERIAL"));
            var drive = new Drive(Add(project, "DRIVE_C"));
            // The drive is attached under the channel's Channel0 connection, which gives the
            // channel exactly one communication channel.
            project.Topology.AddDTM(drive.Id, channel.Id, "Channel0", true);
            Assert.True(channel.HasChannels);
            Assert.Equal(1, channel.GetCommunicationChannels().Count());

            // Bringing the drive online also brings its channel online.
            drive.GoOnline();
            Assert.True(drive.IsOnline && channel.IsOnline);
            // Disconnecting the channel takes the drive offline; Connect below brings only the
            // channel back.
            channel.DisConnect(false);
            Assert.False(drive.IsOnline);
            channel.Connect();
            Assert.True(channel.IsOnline);
        }

        [Fact]
        public void Device_proxies_are_found_by_registered_type()
        {
            var drive = new Drive(Add(Project(new EnvironmentCallBack(new ProjectStorageService())), "DRIVE_C"));
            drive.RegisterProxy(typeof(IPropertyProvider), new Contexts());
            Assert.IsType<Contexts>(drive.GetPropertyProvider());
            // A null proxy is rejected with ArgumentException, and asking for a type never
            // registered throws KeyNotFoundException.
            Assert.Throws<ArgumentException>(() => drive.RegisterProxy(typeof(IPropertyProvider), null));
            Assert.Throws<KeyNotFoundException>(() => drive.GetImplementationProxy<IContext>());
        }

        [Fact]
        public void Environment_keeps_projects_in_the_programs_database()
        {
            var db = new ProjectStorageService();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".psx");
            var project = Project(new EnvironmentCallBack(db), file);
            // The environment hands back the same storage service it was given.
            Assert.Same(db, project.Environment.Database);
            // The project file exists as soon as the project is created, before any save.
            Assert.True(File.Exists(file));
            Add(project, "DRIVE_C");
            project.SaveProject(true);
            // The environment callback supplies no GUI.
            Assert.Null(project.Environment.EnvironmentGui);
        }

        [Fact]
        public void Project_and_device_topics_reach_subscribers()
        {
            var root = new WorkItem();
            var events = root.Items.AddNew<ProjectEvents>();
            var listener = root.Items.AddNew<Subscriber>();
            // Nothing subscribes to ProjectClosed, so only the open and added events are heard, in
            // the order raised.
            events.InvokeProjectOpen(new ProjectEventArgs("P1"));
            events.InvokeDeviceAdded(new DeviceEventArgs("D1"));
            events.InvokeProjectClosed(new ProjectEventArgs("P1"));
            Assert.Equal(new[] { "open P1", "added D1" }, listener.Heard);
        }

        [Fact]
        public void Command_text_tooltip_and_image_come_from_the_resources()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Keys follow the pattern Command_, Tooltip_Command_ and Image_Command_ plus the
            // command name; disposing the writer writes the file before the manager reads it.
            using (var w = new ResourceWriter(Path.Combine(dir, "Cmd.resources")))
            {
                w.AddResource("Command_SaveProject", "Save");
                w.AddResource("Tooltip_Command_SaveProject", "Save the project");
                w.AddResource("Image_Command_SaveProject", new Bitmap(2, 2));
            }
            // The file-based manager looks for Cmd.resources in the folder.
            var commands = new CommandSet(ResourceManager.CreateFileBasedResourceManager("Cmd", dir, null));
            CommandItemInfo save = commands[CommandNames.Save];
            Assert.Equal("Save", save.Text);
            Assert.Equal("Save the project", save.ToolTipText);
            Assert.NotNull(save.Image);
            // A known command without resources gives null text, while an unknown name gives an
            // empty string.
            Assert.Null(commands[CommandNames.Print].Text);
            Assert.Equal(string.Empty, commands["Unknown"].Text);
        }

        [Fact]
        public void Product_version_parses_and_rejects()
        {
            var v = new ProductVersion("4.40.2");
            // A version with three parts gets -1 as its revision; a fourth part sets the revision.
            Assert.Equal(new[] { 4, 40, 2, -1 }, new[] { v.Major, v.Minor, v.Build, v.Revision });
            Assert.Equal(7, new ProductVersion("1.2.3.7").Revision);
            // Null, too few or too many parts, a non-numeric part and a negative number each raise
            // their own exception type.
            Assert.Throws<ArgumentNullException>(() => new ProductVersion(null));
            Assert.Throws<ArgumentException>(() => new ProductVersion("4"));
            Assert.Throws<ArgumentException>(() => new ProductVersion("1.2.3.4.5"));
            Assert.Throws<FormatException>(() => new ProductVersion("4.4a"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ProductVersion("4.-1"));
            Assert.Throws<ArgumentOutOfRangeException>(() => new ProductVersion(1, 2, -1, 0));
        }

        [Fact]
        public void Unique_ids_keep_the_prefix()
        {
            string a = Helper.GenerateUniqueId("AT");
            // The prefix is followed by 16 lowercase hex digits, and two calls give different ids.
            Assert.Matches("^AT[0-9a-f]{16}$", a);
            Assert.NotEqual(a, Helper.GenerateUniqueId("AT"));
            // A null prefix leaves just the 16 digits.
            Assert.Equal(16, Helper.GenerateUniqueId(null).Length);
        }

        [Fact]
        public void Exceptions_carry_the_resource_messages()
        {
            // The exception messages come from resources; ProjectMissingException is a
            // ProjectException.
            Assert.Equal("Project is required for this action", new ProjectMissingException().Message);
            Assert.IsAssignableFrom<ProjectException>(new ProjectMissingException());
            Assert.Equal("Project error", new ProjectFileFormatException().Message);
            // A device built on a null list item throws ArgumentNullException, and its message
            // begins with the resource text.
            var e = Assert.Throws<ArgumentNullException>(() => new Drive(null));
            Assert.StartsWith("Invalid Device ITem", e.Message);
        }
    }
}
