// Stand-in for the maker's ZallanexElectric.Cet.Shell library: the root work item of a tool. It
// offers the shell's services (look and feel, registration, FDT container), and RegisterUI joins
// the main window: its workspace, the UI extension sites of its menus and strips, the splash, the
// About box and the tool's language (read at start, the user's next choice saved when it closes).
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Win32;
using ZallanexElectric.Cet.Cet1.Core;
using ZallanexElectric.Cet.Exceptions;
using ZallanexElectric.Cet.LookAndFeel;
using ZallanexElectric.Cet.Registration;
using ZallanexElectric.Cet.Shell.Resources;

namespace ZallanexElectric.Cet.Shell
{
    public class ShellWorkItem : WorkItem
    {
        public const string ShellFormId = "ShellForm";

        public ShellWorkItem()
        {
            EnableDynamicCultureChange = true;
            Services.Add<ILookAndFeel>(new LookAndFeelService());
            Services.Add<IRegistration>(new RegistrationService());
            Services.Add<IfdtContainerService>(new FdtContainerService());
        }

        /// <summary>
        /// Whether a language chosen while running may be applied at once. This shell never
        /// re-localizes a running window: a chosen language always takes effect at the next start.
        /// </summary>
        public bool EnableDynamicCultureChange { get; set; }

        public void RegisterUI(ShellForm shell)
        {
            if (shell == null)
            {
                throw new CetException("RegisterUI needs the tool's main window.");
            }

            var lookAndFeel = (LookAndFeelService)Services.Get<ILookAndFeel>();
            lookAndFeel.MainForm = shell;
            if (!SmartParts.Contains(ShellFormId))
            {
                SmartParts.Add(shell, ShellFormId);
            }
            if (!Workspaces.Contains(UIExtensionConstants.ShellWorkspace))
            {
                Workspaces.Add((IWorkspace)shell.ContentPanel.Controls[UIExtensionConstants.ShellWorkspace], UIExtensionConstants.ShellWorkspace);
            }

            ToolStripItemCollection menuBar = shell.MainMenuStrip.Items;
            var file = (ToolStripMenuItem)menuBar["FileToolStripMenuItem"];
            var help = (ToolStripMenuItem)menuBar["HelpToolStripMenuItem"];
            ToolStripItem view = menuBar["ViewToolStripMenuItem"];
            ToolStripItem exitSeparator = file.DropDownItems["ExitSeparator"];
            UIExtensionSites.RegisterSite(UIExtensionConstants.MainToolStrip, shell.MainToolStrip);
            UIExtensionSites.RegisterSite(UIExtensionConstants.MainStatusStrip, shell.MainStatusStrip);
            UIExtensionSites.RegisterSite(UIExtensionConstants.ToolsMenu, menuBar["ToolsToolStripMenuItem"]);
            UIExtensionSites.RegisterSite(UIExtensionConstants.FileMenuTop, new MenuInsertUIAdapter(file.DropDownItems, () => 0));
            UIExtensionSites.RegisterSite(UIExtensionConstants.HelpMenuTop, new MenuInsertUIAdapter(help.DropDownItems, () => 0));
            UIExtensionSites.RegisterSite(UIExtensionConstants.AfterViewMenu, new MenuInsertUIAdapter(menuBar, () => menuBar.IndexOf(view) + 1));
            UIExtensionSites.RegisterSite(UIExtensionConstants.History, new MenuInsertUIAdapter(file.DropDownItems, () => file.DropDownItems.IndexOf(exitSeparator)));

            help.DropDownItems["AboutToolStripMenuItem"].Click += (s, e) => lookAndFeel.ShowAboutBox(shell);

            SetUpLanguages(shell, lookAndFeel.ToolIdentity);
            lookAndFeel.ShowSplash();
        }

        /// <summary>
        /// The languages are read from HKEY_USERS\.DEFAULT\Software\Zallanex Electric\&lt;program&gt;\&lt;determinant&gt;\Language:
        /// "All" lists them, "Preferred" holds the one to start in.
        /// </summary>
        private void SetUpLanguages(ShellForm shell, IToolIdentity identity)
        {
            if (identity == null)
            {
                return;
            }

            string languageKey = string.Format(@".DEFAULT\Software\Zallanex Electric\{0}\{1}\Language\", identity.ProgramName, identity.Determinant);
            using (RegistryKey preferred = Registry.Users.OpenSubKey(languageKey + "Preferred"))
            {
                string language = preferred == null ? null : preferred.GetValue("Value") as string;
                if (!string.IsNullOrEmpty(language))
                {
                    State[StateConstants.ToolLanguage] = language;
                    try
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }

            var menu = (ToolStripMenuItem)((ToolStripMenuItem)shell.MainMenuStrip.Items["ToolsToolStripMenuItem"]).DropDownItems["LanguagesToolStripMenuItem"];
            using (RegistryKey all = Registry.Users.OpenSubKey(languageKey + "All"))
            {
                string[] names = all == null ? new string[0] : all.GetValueNames();
                Array.Sort(names);
                foreach (string name in names)
                {
                    string language = name.Contains("Value") ? all.GetValue(name) as string : null;
                    if (string.IsNullOrEmpty(language) || menu.DropDownItems.ContainsKey(language))
                    {
                        continue;
                    }
                    var item = new ToolStripMenuItem(language) { Name = language, Checked = language == (State[StateConstants.ToolLanguage] as string) };
                    item.Click += (s, e) => ChooseLanguage(menu, item);
                    menu.DropDownItems.Add(item);
                }
            }

            shell.FormClosed += (s, e) =>
            {
                string next = State[StateConstants.ToolNextLanguage] as string;
                if (!string.IsNullOrEmpty(next))
                {
                    using (RegistryKey preferred = Registry.Users.CreateSubKey(languageKey + "Preferred"))
                    {
                        preferred.SetValue("Value", next);
                        preferred.SetValue("LCID", new CultureInfo(next).LCID);
                    }
                }
            };
        }

        private void ChooseLanguage(ToolStripMenuItem menu, ToolStripMenuItem chosen)
        {
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                ((ToolStripMenuItem)item).Checked = item == chosen;
            }
            State[StateConstants.ToolNextLanguage] = chosen.Name;
            if (chosen.Name != (State[StateConstants.ToolLanguage] as string))
            {
                MessageBox.Show(menu.Owner, CetShellRes.LanguageSwitch, CetShellRes.LanguageSwitchTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }

    /// <summary>Puts a site's items into a tool strip item collection at the place the index function names,
    /// moving each out of the tool strip it was in.</summary>
    public class MenuInsertUIAdapter : UIElementAdapter<ToolStripItem>
    {
        private readonly ToolStripItemCollection items;
        private readonly Func<int> index;

        public MenuInsertUIAdapter(ToolStripItemCollection items, Func<int> index)
        {
            this.items = items;
            this.index = index;
        }

        protected override ToolStripItem Add(ToolStripItem uiElement)
        {
            if (uiElement.Owner != null) uiElement.Owner.Items.Remove(uiElement);
            items.Insert(Math.Max(0, Math.Min(items.Count, index())), uiElement);
            return uiElement;
        }

        protected override void Remove(ToolStripItem uiElement)
        {
            items.Remove(uiElement);
        }
    }
}
