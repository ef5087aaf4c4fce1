// Stand-in for GongSolutions.Shell, a Windows shell (Explorer) browser control library. Plain
// controls over System.IO: a list of a folder's subfolders and files, a filter box, a file name
// box and an "up" toolbar, joined through their ShellView property.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public enum ShellViewStyle { LargeIcon, SmallIcon, List, Details }

    /// <summary>A file or folder.</summary>
    public class ShellItem
    {
        public ShellItem(string path) { FileSystemPath = Path.GetFullPath(path); }
        public string FileSystemPath { get; }
        public bool IsFolder { get { return Directory.Exists(FileSystemPath); } }
    }

    /// <summary>The folders visited, so a toolbar can go back.</summary>
    public class ShellHistory
    {
        internal readonly Stack<ShellItem> Back = new Stack<ShellItem>();
        public void Clear() { Back.Clear(); }
    }

    /// <summary>Lists the current folder: its subfolders, then the files matching the filter.
    /// Double-clicking a folder opens it; double-clicking a file raises DoubleClick.</summary>
    public class ShellView : UserControl
    {
        readonly ListView list = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.List, HideSelection = false };
        ShellItem currentFolder;
        string filter = "*.*";

        public ShellView()
        {
            Controls.Add(list);
            list.SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this, e);
            list.DoubleClick += (s, e) =>
            {
                ShellItem item = SelectedItems.FirstOrDefault();
                if (item != null && item.IsFolder) Navigate(item);
                else OnDoubleClick(e);
            };
        }

        public new event EventHandler DoubleClick;
        public event EventHandler SelectionChanged;

        public ShellHistory History { get; } = new ShellHistory();
        public StatusBar StatusBar { get; set; }
        /// <summary>
        /// View is only stored in this stub: the list keeps its list style whatever is set, unlike
        /// the library's ShellView, which switches its display to the chosen style.
        /// </summary>
        public ShellViewStyle View { get; set; }
        public bool MultiSelect { get { return list.MultiSelect; } set { list.MultiSelect = value; } }

        public ShellItem CurrentFolder
        {
            get { return currentFolder; }
            set { Navigate(value); }
        }

        public ShellItem[] SelectedItems
        {
            get { return list.SelectedItems.Cast<ListViewItem>().Select(i => (ShellItem)i.Tag).ToArray(); }
        }

        /// <summary>The file name patterns shown, e.g. "*.psx;*.pcm".</summary>
        public string Filter
        {
            get { return filter; }
            set { filter = string.IsNullOrEmpty(value) ? "*.*" : value; RefreshContents(); }
        }

        public bool HasValidFileSystem() { return currentFolder != null && Directory.Exists(currentFolder.FileSystemPath); }

        public void NavigateParent()
        {
            DirectoryInfo parent = currentFolder == null ? null : Directory.GetParent(currentFolder.FileSystemPath);
            if (parent != null) Navigate(new ShellItem(parent.FullName));
        }

        public void NavigateBack()
        {
            if (History.Back.Count > 0) { currentFolder = History.Back.Pop(); RefreshContents(); }
        }

        protected new virtual void OnDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }

        void Navigate(ShellItem folder)
        {
            if (currentFolder != null) History.Back.Push(currentFolder);
            currentFolder = folder;
            RefreshContents();
        }

        public void RefreshContents()
        {
            list.Items.Clear();
            if (!HasValidFileSystem()) return;
            string path = currentFolder.FileSystemPath;
            IEnumerable<string> files = filter.Split(';').Where(p => p.Trim().Length > 0)
                .SelectMany(p => Directory.GetFiles(path, p.Trim())).Distinct();
            foreach (string entry in Directory.GetDirectories(path).OrderBy(d => d).Concat(files.OrderBy(f => f)))
            {
                list.Items.Add(new ListViewItem(Path.GetFileName(entry)) { Tag = new ShellItem(entry) });
            }
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Back and up buttons for a ShellView.</summary>
    public class FileDialogToolbar : ToolStrip
    {
        public FileDialogToolbar()
        {
            Items.Add("<", null, (s, e) => ShellView?.NavigateBack());
            Items.Add("..", null, (s, e) => ShellView?.NavigateParent());
        }

        public ShellView ShellView { get; set; }
    }

    /// <summary>The places bar: the user's documents and desktop.</summary>
    public class PlacesToolbar : ToolStrip
    {
        public PlacesToolbar()
        {
            LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            foreach (Environment.SpecialFolder place in new[] { Environment.SpecialFolder.Personal, Environment.SpecialFolder.Desktop })
            {
                string path = Environment.GetFolderPath(place);
                Items.Add(place.ToString(), null, (s, e) => { if (ShellView != null && Directory.Exists(path)) ShellView.CurrentFolder = new ShellItem(path); });
            }
        }

        public ShellView ShellView { get; set; }
    }

    /// <summary>Lists the filter's entries ("Text|patterns|Text|patterns") and applies the chosen
    /// patterns to the ShellView.</summary>
    public class FileFilterComboBox : ComboBox
    {
        string filterItems = string.Empty;
        readonly List<string> patterns = new List<string>();

        public FileFilterComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public ShellView ShellView { get; set; }

        public string FilterItems
        {
            get { return filterItems; }
            set
            {
                filterItems = value ?? string.Empty;
                Items.Clear();
                patterns.Clear();
                string[] parts = filterItems.Split('|');
                for (int i = 0; i + 1 < parts.Length; i += 2)
                {
                    Items.Add(parts[i]);
                    patterns.Add(parts[i + 1]);
                }
                if (Items.Count > 0) SelectedIndex = 0;
            }
        }

        public string Filter { get { return SelectedIndex < 0 ? "*.*" : patterns[SelectedIndex]; } }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ShellView != null) ShellView.Filter = Filter;
        }
    }

    /// <summary>The file name box: Enter raises FileNameEntered.</summary>
    public class FileNameComboBox : ComboBox
    {
        public event EventHandler FileNameEntered;

        public FileFilterComboBox FilterControl { get; set; }
        public ShellView ShellView { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter && Text.Length > 0) FileNameEntered?.Invoke(this, EventArgs.Empty);
        }
    }
}
