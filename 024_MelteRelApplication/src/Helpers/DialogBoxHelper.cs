using System;
using System.Windows.Forms;
using Microsoft.Win32;
using MelteRel.ApplicationBase.Win32;
using MelteRel.Application.Views;

namespace MelteRel.Application.Helpers
{
    /// <summary>
    /// DialogBox Helper Class
    /// </summary>
    public class DialogBoxHelper:IDisposable
    {
        #region ### Variables ###
        LocalCbtHook locatCbt;
        CustomDialogBox customDialog;
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER.
        /// </summary>
        private const string RegKey = @"Software\Zallanex Electric\SoMove";
        private const string RegValue = "DontShowAgain";
        #endregion

        #region ### Constructor ###
        /// <summary>
        /// Initializes a new instance of the DialogBoxHelper class
        /// </summary>
        public DialogBoxHelper()
        {
            locatCbt = new LocalCbtHook();
            customDialog = new CustomDialogBox();
        }
        #endregion ### Constructor ###

        #region ### Methods ###
        /// <summary>
        /// Shows the Message Box - with check box.
        /// </summary>
        /// <param name="strTitle">Title of the message box</param>
        /// <param name="strMessage">Message text to be displayed in the message box</param>
        /// <param name="strCheckText">Text for the check box</param> 
        /// <returns>Returns dialog box result.</returns>
        public DialogResult Show(string strTitle, string strMessage, string strCheckText)
        {
            DialogResult result = DialogResult.OK;
            // CreateSubKey opens the key for writing and creates it when missing.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(RegKey);
            try
            {
                // Once the flag is stored as true, the dialog is skipped and OK is returned.
                if (key != null && Convert.ToBoolean(key.GetValue(RegValue, false)))
                {
                    return result;
                }

                customDialog.MessageBox(strTitle, strMessage, strCheckText);
                // The hook is installed just before ShowDialog and removed right after it returns.
                locatCbt.Install();
                //// reset the dialog size to starting value.
                customDialog.MinimumSize = customDialog.MaximumSize;
                result = customDialog.ShowDialog();
                locatCbt.Uninstall();

                // The flag is written unless the user chose No with the box checked, so No plus
                // checked does not suppress later dialogs.
                if (result != DialogResult.No || !customDialog.IsChecked)
                {
                    if (key != null)
                    {
                        key.SetValue(RegValue, customDialog.IsChecked);
                    }
                }
            }
            catch (Exception)
            {
            }

            // After an exception, the result obtained so far is returned, OK by default.
            return result;
        }

        /// <summary>
        /// Shows the Message Box - without check box.
        /// </summary>
        /// <param name="strTitle">Title of the message box</param>
        /// <param name="strMessage">Message text to be displayed in the message box</param>
        /// <returns>Returns dialog box result.</returns>
        public DialogResult Show(string strTitle, string strMessage)
        {
            DialogResult result = DialogResult.OK;
            try
            {
                customDialog.MessageBox(strTitle, strMessage);
                locatCbt.Install();
                result = customDialog.ShowDialog();
                locatCbt.Uninstall();
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Dispose object
        /// </summary>
        public void Dispose()
        {
            // Only the references are dropped here.
            if (locatCbt != null)
            {
                locatCbt = null;
            }

            if (customDialog != null)
            {
                customDialog = null;
            }
        }
        #endregion ### Methods ###
    }
}
