/*
 * Decides whether a project file may be opened and records the decision on the
 * ActionEventArgs<string> that carries its name. IsAllowed reads the file's protection information
 * from the storage service and refuses files written by a newer major.minor program version. For
 * read/write protection it asks for a password until the masked text matches the stored hash or
 * the user gives up.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using MelteRel.ApplicationBase.Common.Properties;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Helpers;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Infrastructure.Interface;
using ZallanexElectric.Cet.LookAndFeel;

namespace MelteRel.ApplicationBase.Common.Actions
{
    /// <summary>
    /// Checked before a project file is opened (open, compare, device conversion): the file must
    /// be readable, must not come from a newer program version, and a read/write protected file
    /// opens only with its password. Any refusal sets Cancel and ActionState Cancelled on the
    /// ActionEventArgs&lt;string&gt; (the file name) it is given.
    /// </summary>
    [ActionProvider("SoMove:\\Common\\FileProtectionCompatibilityAction")]
    public class FileProtectionCompatibilityAction : ActionBase
    {
        [ServiceDependency(Required = true)]
        public IProjectStorageService StorageService { get; set; }

        [ServiceDependency]
        public IToolIdentity ToolIdentity { get; set; }

        public override bool Execute(object args)
        {
            ActionEventArgs<string> fileArgs = args as ActionEventArgs<string>;
            // Any other argument type is refused without changing anything.
            if (fileArgs == null) return false;
            bool allowed = IsAllowed(fileArgs.Data);
            fileArgs.Cancel = !allowed;
            fileArgs.ActionState = allowed ? ActionState.Success : ActionState.Cancelled;
            return allowed;
        }

        private bool IsAllowed(string fileName)
        {
            IProtectionVersionInfo info;
            try
            {
                info = StorageService.GetProtectionInformation(fileName);
            }
            catch (Exception e)
            {
                MessageService.Show(e.Message, Resources.Title_Project, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // A null result is refused without a message.
            if (info == null) return false;

            Version fileVersion, programVersion;
            // Only major and minor are compared: file 2.3.1 against program 2.2.5 compares 2.3
            // with 2.2 and is refused, while 2.2.9 against 2.2.0 compares equal and opens. Without
            // a ToolIdentity, or with a version that does not parse, the check is skipped.
            if (ToolIdentity != null && Version.TryParse(info.ProjectFileVersion, out fileVersion)
                && Version.TryParse(ToolIdentity.ProgramVersion, out programVersion)
                && new Version(fileVersion.Major, Math.Max(fileVersion.Minor, 0)) > new Version(programVersion.Major, Math.Max(programVersion.Minor, 0)))
            {
                MessageService.Show(string.Format(Resources.Message_FileCompatibility, Path.GetFileName(fileName), ToolIdentity.ProgramVersion),
                    Resources.Title_Project, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Only ReadWrite protection asks for a password; other protection types return true at
            // once.
            while (info.ProtectionType == ProtectionType.ReadWrite)
            {
                string password = AskPassword(Path.GetFileName(fileName));
                if (password == null) return false;
                // The masked form of the typed text is compared with the stored hash; an empty
                // entry is compared too, since only a cancelled prompt gives null.
                if (Utility.GetMaskedText(password) == info.ProtectionHash) break;
                // Retry asks again; any other answer refuses the file.
                if (MessageService.Show(Resources.Message_Invalid_Password, Resources.Title_Project, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) != DialogResult.Retry)
                    return false;
            }
            return true;
        }

        /// <summary>The password typed, or null when the user cancels.</summary>
        private static string AskPassword(string title)
        {
            using (Form form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new System.Drawing.Size(300, 64) })
            {
                TextBox password = new TextBox { UseSystemPasswordChar = true, Dock = DockStyle.Top };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(password);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                // Closing the prompt any way other than OK, such as through its close box, returns
                // null.
                return form.ShowDialog() == DialogResult.OK ? password.Text : null;
            }
        }
    }
}
