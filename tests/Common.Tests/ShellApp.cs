/*
 * Hosts the real program for tests as a single process-wide instance. Boot creates it under a
 * lock, runs it on a background STA thread and, for the caller that starts it, blocks until the
 * shell form has been shown. Do marshals each test step onto that thread with Invoke and rethrows
 * any exception on the test thread. OnDialog and AnswerFileDialog answer modal dialogs from a
 * WinForms timer polling the open forms. The overridden startup hooks replace the module list, add
 * a tool identity, the message box answerer and shell services, and register bus protocols before
 * the base Start runs. All tests share the root work item, its project and the Boxes record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Services;
using OEMFDTContainer.Runtime;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Shell;

namespace Common.Tests
{
    /// <summary>
    /// The program as the launcher starts it (root work item, shell, the launcher's services, then
    /// the modules 015, 014 and 025), on its own UI thread; the tests run their steps there.
    /// Message boxes are answered by <see cref="Boxes"/>.
    /// </summary>
    class ShellApp : SmartClientApplication<MelteRelRootWorkItem, ShellForm>, IModuleEnumerator
    {
        /// <summary>
        /// One answerer for the whole process: its Shown list and Next queue carry over between
        /// tests, which clear or fill them as needed.
        /// </summary>
        public static readonly Answers Boxes = new Answers();
        static ShellApp app;
        /// <summary>
        /// Set the first time the shell is shown and never reset, so any later WaitOne returns at
        /// once.
        /// </summary>
        static readonly ManualResetEvent started = new ManualResetEvent(false);

        /// <summary>
        /// Every read boots first, so any test that touches Root starts the program.
        /// </summary>
        public static WorkItem Root { get { Boot(); return app.RootWorkItem; } }

        static void Boot()
        {
            // The lock makes only the first caller create the app and its thread; a caller that
            // finds app already set returns at once without waiting on started.
            lock (started)
            {
                if (app != null) return;
                app = new ShellApp();
                // A background thread does not keep the test process alive when it ends; WinForms
                // forms and dialogs need a single-threaded apartment.
                Thread ui = new Thread(app.Run) { IsBackground = true };
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
            }
            started.WaitOne();
        }

        /// <summary>Runs a step on the UI thread, as a menu click would.</summary>
        public static void Do(Action step)
        {
            Boot();
            Exception failure = null;
            // Invoke blocks until the step has run on the UI thread; the exception is caught there
            // and rethrown here wrapped, with the original as InnerException.
            app.Shell.Invoke((MethodInvoker)delegate { try { step(); } catch (Exception e) { failure = e; } });
            if (failure != null) throw new Exception(failure.Message, failure);
        }

        /// <summary>Answers the next dialog the program opens, as a user would.</summary>
        public static void OnDialog(Action<Form> answer)
        {
            // Forms already open are remembered so that only a form opening later counts as the
            // dialog to answer.
            List<Form> open = Application.OpenForms.Cast<Form>().ToList();
            // A WinForms timer ticks on the message loop of the thread that created it, so this
            // must be called on the UI thread, as the tests do through Do.
            System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer { Interval = 100 };
            poll.Tick += delegate
            {
                // Only a visible modal form qualifies, so a modeless window that opens is not
                // answered.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !open.Contains(f) && f.Visible && f.Modal);
                if (dialog == null) return;
                // The timer is disposed before the answer runs, so the answer happens once even if
                // it blocks in a nested dialog loop while the timer would tick again.
                poll.Dispose();
                answer(dialog);
            };
            poll.Start();
        }

        /// <summary>Fills in a file dialog's name box and presses its Save or Open button.</summary>
        public static void AnswerFileDialog(string path)
        {
            OnDialog(dialog =>
            {
                Control[] controls = All(dialog).ToArray();
                // The first drop-down combo box in the dialog is taken as the file name box, and
                // the path is typed into it.
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // The ampersand mnemonic marker is removed before comparing, so "&Save" and
                // "&Open" also match.
                controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open").PerformClick();
            });
        }

        /// <summary>
        /// Depth-first walk: each control is yielded before its children, recursively through every
        /// level.
        /// </summary>
        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control inner in All(c)) yield return inner;
            }
        }

        /// <summary>Runs an action by id through the program's action catalog.</summary>
        public static void Execute(string actionId, object args = null)
        {
            // Runs with the root work item as context, null for the third argument and the
            // caller's args passed through, all inside Do on the UI thread.
            Do(() => Root.Services.Get<IActionCatalogService>().Execute(actionId, Root, null, args));
        }

        protected override void AddRequiredServices()
        {
            base.AddRequiredServices();
            // Replaces the base module enumerator with this class, so only the files listed in
            // EnumerateModules are loaded.
            RootWorkItem.Services.Remove<IModuleEnumerator>();
            RootWorkItem.Services.Add<IModuleEnumerator>(this);
        }

        public IModuleInfo[] EnumerateModules()
        {
            return new[] { "MelteRel.StorageManager.dll", "MelteRel.ApplicationBase.Module.dll", "ApplicationBase.Common.dll" }
                .Select(f => (IModuleInfo)new ModuleInfo(f)).ToArray();
        }

        protected override void AddServices()
        {
            base.AddServices();
            RootWorkItem.Services.Add<IToolIdentity>(new Identity());
        }

        protected override void AfterShellCreated()
        {
            base.AfterShellCreated();
            RootWorkItem.RegisterUI(Shell);
            // The answerer is registered as the message box service, so the program's messages are
            // recorded and answered instead of blocking the UI thread.
            RootWorkItem.Services.Add(typeof(IMessageBoxService), Boxes);
            RootWorkItem.Services.Add(typeof(IShellUIService), new ShellUIService(Shell));
            RootWorkItem.Services.Add(typeof(IApplicationSettingsService), new ApplicationSettingsService());
        }

        protected override void Start()
        {
            // As 024's start page does: the Modbus serial, Modbus TCP and CANopen buses.
            ICommunicationProtocolService protocols = RootWorkItem.Services.Get<ICommunicationProtocolService>();
            // The three ids are added in this order, and the first becomes the default bus
            // protocol.
            foreach (string bus in new[] { "59629A40-285F-11DB-A98B-0800200C9A66", "59629A41-285F-11DB-A98B-0800200C9A66", "5ACF9421-8950-4D76-845D-0DBA019A4944" })
                protocols.BusProtocols.Add(new BusProtocolInfo(bus, null));
            protocols.DefaultBusProtocol = protocols.BusProtocols[0];
            // Hooked before base.Start so that Boot's wait ends as soon as the shell first
            // appears.
            Shell.Shown += (s, e) => started.Set();
            base.Start();
        }
    }

    /// <summary>The tool's identity, which the launcher's brand label service gives the program.</summary>
    class Identity : IToolIdentity
    {
        public string ProgramName { get { return "MelteRel"; } }
        public string ProgramVersion { get { return "1.0"; } }
        public string Determinant { get { return "Test"; } }
        public Icon MainIcon { get { return SystemIcons.Application; } }
        /// <summary>
        /// The test run's base directory serves as the tool data path.
        /// </summary>
        public string ToolDataPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public string Copyright { get { return string.Empty; } }
        public Image AboutBrandLogoImage { get { return null; } }
        public Image SplashBrandLogoImage { get { return null; } }
        public Color SplashBackground { get { return Color.White; } }
        public Color TitleForegroundColor { get { return Color.Black; } }
        public Color TextForegroundColor { get { return Color.Black; } }
    }

    /// <summary>Answers message boxes: the next queued answer, else OK/Yes as the buttons offer.</summary>
    class Answers : IMessageBoxService
    {
        /// <summary>
        /// Text of every message box, in the order shown.
        /// </summary>
        public readonly List<string> Shown = new List<string>();
        public readonly Queue<DialogResult> Next = new Queue<DialogResult>();

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Shown.Add(text);
            // A queued answer is used first, one per box.
            if (Next.Count > 0) return Next.Dequeue();
            // With nothing queued, Yes/No and Yes/No/Cancel boxes get No and all other boxes get
            // OK.
            return buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.No : DialogResult.OK;
        }

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, string helpFile, HelpNavigator navigator, object param)
        {
            // The help overload drops its help arguments and records and answers like the basic
            // one.
            return Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
