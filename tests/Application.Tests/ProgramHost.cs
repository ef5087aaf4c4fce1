// Test helper: the program's start-up as 007 lays it out (root work item, shell, shell services,
// the modules of 007's catalogue) without the shell's message loop. The shell form never loads,
// so the licence check that runs when it has loaded stays out; the test body runs where the
// program would enter its message loop. Message boxes are recorded and answered.
using System;
using System.Collections.Generic;
using System.Drawing;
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
        private readonly Action<ProgramHost> body;
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;

        private ProgramHost(Action<ProgramHost> body) { this.body = body; }

        public static void Run(Action<ProgramHost> body) { new ProgramHost(body).Run(); }

        public WorkItem WorkItem { get { return RootWorkItem; } }

        public void Execute(string actionId, object args)
        {
            RootWorkItem.Services.Get<IActionCatalogService>().Execute(actionId, RootWorkItem, null, args);
        }

        public T Get<T>() { return RootWorkItem.Services.Get<T>(); }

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

        protected override void Start() { body(this); }

        public DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.None, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            Messages.Add(text);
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
