// Test helper: the program's start-up as 007 lays it out (root work item, shell, shell services,
// the modules of 007's catalogue), started once for all tests on a UI thread of its own. The
// shell form is never shown, so the licence check that runs when it has loaded stays out; where
// the program would show the shell, a message loop runs the tests' bodies. Message boxes are
// recorded and answered with Answer; modal windows are answered by Dialogs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Common.Services;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.ApplicationBase.Module;
using MelteRel.Infrastructure.Interface.Services;
using MelteRel.Infrastructure.Libraries;
using Microsoft.Practices.CompositeUI;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Shell;

namespace Application.Tests
{
    public sealed class ProgramHost : SmartClientApplication<MelteRelRootWorkItem, ShellForm>, IMessageBoxService
    {
        public readonly List<string> Messages = new List<string>();
        /// <summary>How the last message was shown.</summary>
        public MessageBoxIcon Icon;
        public MessageBoxDefaultButton DefaultButton;
        public DialogResult Answer = DialogResult.OK;
        /// <summary>Answer for a modal window the program shows (None leaves it open).</summary>
        public Func<Form, DialogResult> Dialogs;
        /// <summary>The modal windows shown (type names); those Dialogs leaves open are cancelled.</summary>
        public readonly List<string> Windows = new List<string>();
        private Control invoker;
        private readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        private Exception startError;
        private static ProgramHost program;

        /// <summary>The program, started on first use.</summary>
        public static ProgramHost Program
        {
            get
            {
                lock (typeof(ProgramHost))
                {
                    if (program == null)
                    {
                        var host = new ProgramHost();
                        var ui = new Thread(() =>
                        {
                            try { host.Run(); }
                            catch (Exception e) { host.startError = e; host.ready.Set(); }
                        });
                        ui.SetApartmentState(ApartmentState.STA);
                        ui.IsBackground = true;
                        ui.Start();
                        host.ready.Wait();
                        if (host.startError != null) throw host.startError;
                        program = host;
                    }
                    return program;
                }
            }
        }

        /// <summary>Runs the body on the program's UI thread, as a click there would.</summary>
        public static void Do(Action<ProgramHost> body)
        {
            ProgramHost host = Program;
            host.Messages.Clear();
            host.Answer = DialogResult.OK;
            host.Dialogs = null;
            host.Windows.Clear();
            IAsyncResult done = host.invoker.BeginInvoke(new Action(() => { host.CloseProject(); body(host); }));
            if (!done.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("Still busy; windows shown: " + string.Join(", ", host.Windows));
            host.invoker.EndInvoke(done);
        }

        /// <summary>Reads a value on the program's UI thread, leaving the open project as it is.</summary>
        public static T Peek<T>(Func<ProgramHost, T> read)
        {
            ProgramHost host = Program;
            return (T)host.invoker.Invoke(new Func<T>(() => read(host)));
        }

        /// <summary>Lets the UI thread run what was posted to it until the condition holds (at most 10 s).</summary>
        public static bool Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(20); }
            return condition();
        }

        /// <summary>A control and all the controls inside it, depth first.</summary>
        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>Answers a file dialog as a user would: the file's name typed in, then Open (the dialog closes itself).</summary>
        public static DialogResult OpenFile(Form dialog, string file)
        {
            Control[] controls = All(dialog).ToArray();
            controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            return DialogResult.None;
        }

        public WorkItem WorkItem { get { return RootWorkItem; } }

        public T Get<T>() { return RootWorkItem.Services.Get<T>(); }

        /// <summary>Disconnects and closes the open project, if any, without saving it.</summary>
        public void CloseProject()
        {
            var projects = Get<IProjectService>();
            if (projects.Project == null) return;
            var device = projects.ActiveNode as MelteRel.ApplicationBase.Interface.ProjectManagement.IDeviceBase;
            if (device != null && device.IsOnline)
                Execute(@"SoMove:\Common\DisconnectAction", new MelteRel.ApplicationBase.Interface.Actions.ActionEventArgs<string>("FORCE"));
            projects.IsDirty = false;
            Execute(@"SoMove:\Common\CloseProjectAction", null);
        }

        public void Execute(string actionId, object args)
        {
            Get<IActionCatalogService>().Execute(actionId, RootWorkItem, null, args);
        }

        protected override void AddServices()
        {
            base.AddServices();
            RootWorkItem.Services.Add(typeof(IToolIdentity), new Identity());
        }

        protected override void AfterShellCreated()
        {
            base.AfterShellCreated();
            RootWorkItem.RegisterUI(Shell);
            RootWorkItem.Services.Add(typeof(IMessageBoxService), this);
            RootWorkItem.Services.Add(typeof(IShellUIService), new ShellUIService(Shell));
            RootWorkItem.Services.Add(typeof(IApplicationSettingsService), new ApplicationSettingsService());
        }

        protected override void Start()
        {
            invoker = new Control();
            invoker.CreateControl();
            var dialogTimer = new System.Windows.Forms.Timer { Interval = 200 };
            dialogTimer.Tick += (s, e) =>
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!form.Modal || form.GetType().Name == "ProgressViewer" || form.GetType().Name == "PS2CoversionSplash") continue;
                    Windows.Add(form.GetType().Name);
                    DialogResult answer = Dialogs == null ? DialogResult.Cancel : Dialogs(form);
                    if (answer != DialogResult.None) form.DialogResult = answer;
                }
            };
            dialogTimer.Start();
            // The start-up steps that run, when the shell has loaded, before the licence check:
            // the bus protocols of the installed communication DTMs and the shadow project's
            // default connection.
            object startPage = RootWorkItem.Items.Get(@"SoMoveLite:\ShowLightStartPageAction");
            startPage.GetType().GetMethod("AddProtocolInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(startPage, null);
            Execute(@"SoMoveLite:\ConfigureShadowProject", new System.ComponentModel.CancelEventArgs());
            ready.Set();
            System.Windows.Forms.Application.Run();
        }

        public DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            Messages.Add(text);
            Icon = icon;
            DefaultButton = defaultButton;
            return Answer;
        }

        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton, string helpFilePath, HelpNavigator navigator, object param)
        {
            return Show(text, caption, buttons, icon, defaultButton);
        }

        /// <summary>The program's identity as 007's BrandLabelService gives it (007 is the launcher, not referenced here).</summary>
        private sealed class Identity : IToolIdentity
        {
            public string ProgramName { get { return "MelteRel"; } }
            public string ProgramVersion { get { return "2.9.0.0"; } }
            public string Determinant { get { return "MelteRel"; } }
            public Icon MainIcon { get { return SystemIcons.Application; } }
            public string ToolDataPath { get { return System.IO.Path.GetTempPath(); } }
            public string Copyright { get { return string.Empty; } }
            public Image AboutBrandLogoImage { get { return null; } }
            public Image SplashBrandLogoImage { get { return null; } }
            public Color SplashBackground { get { return Color.White; } }
            public Color TitleForegroundColor { get { return Color.Black; } }
            public Color TextForegroundColor { get { return Color.Black; } }
        }
    }
}
