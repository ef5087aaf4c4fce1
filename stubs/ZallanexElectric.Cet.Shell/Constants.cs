// Stand-in for the maker's ZallanexElectric.Cet.Shell library: the shell's constants. The tool's
// own constant classes (013) derive from these bases.

namespace ZallanexElectric.Cet.Shell
{
    public class ShellConstants
    {
        /// <summary>The folder of the tool's executable, without a trailing separator: the folder of
        /// this library, which the tool's build puts beside its executable (a test host runs from
        /// elsewhere).</summary>
        public static readonly string TOOL_EXE_DIR = System.IO.Path.GetDirectoryName(typeof(ShellConstants).Assembly.Location);
    }

    /// <summary>Keys of the root work item's State that the shell reads and writes.</summary>
    public class StateConstants
    {
        public const string ToolLanguage = "ToolLanguage";
        public const string ToolNextLanguage = "ToolNextLanguage";
        public const string ViewMainToolbar = "ViewMainToolbar";
        public const string ViewStatusbar = "ViewStatusbar";
    }

    /// <summary>Base of the tool's command names; the shell itself defines none.</summary>
    public class CommandConstants
    {
    }

    /// <summary>Event topics the shell publishes.</summary>
    public class EventConstants
    {
        /// <summary>Fired once the main window has loaded and is shown.</summary>
        public const string ShellFormLoaded = "topic://ShellFormLoaded";

        /// <summary>Fired with the FormClosingEventArgs when the main window is about to close; a subscriber may cancel.</summary>
        public const string ToolExit = "topic://Tool/Exit";
    }

    /// <summary>UI extension sites and workspace the shell registers in RegisterUI.</summary>
    public class UIExtensionConstants
    {
        public const string ShellWorkspace = "ShellWorkspace";
        public const string MainToolStrip = "MainToolStrip";
        public const string MainStatusStrip = "MainStatusStrip";
        /// <summary>Items go to the top of the File menu.</summary>
        public const string FileMenuTop = "FileToolStripMenuItemTOPSUBMENU";
        /// <summary>Items go to the menu bar right after View.</summary>
        public const string AfterViewMenu = "ViewToolStripMenuItem";
        /// <summary>Items are appended to the Tools menu.</summary>
        public const string ToolsMenu = "ToolsToolStripMenuItemDROPDOWN";
        /// <summary>Items go to the top of the Help menu.</summary>
        public const string HelpMenuTop = "HelpToolStripMenuItemTOPSUBMENU";
        /// <summary>Recent files, appended to the File menu.</summary>
        public const string History = "History";
    }
}

namespace ZallanexElectric.Cet.Shell.Resources
{
    /// <summary>The shell's texts.</summary>
    public static class CetShellRes
    {
        public static string LanguageSwitch { get { return "The selected language will be used the next time the program starts."; } }
        public static string LanguageSwitchTitle { get { return "Language"; } }
        public static string File { get { return "&File"; } }
        public static string Exit { get { return "E&xit"; } }
        public static string View { get { return "&View"; } }
        public static string Toolbar { get { return "&Toolbar"; } }
        public static string StatusBar { get { return "&Status bar"; } }
        public static string Tools { get { return "&Tools"; } }
        public static string Languages { get { return "&Languages"; } }
        public static string Help { get { return "&Help"; } }
        public static string About { get { return "&About..."; } }
    }
}
