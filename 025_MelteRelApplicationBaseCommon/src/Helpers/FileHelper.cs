#region Using Directives

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Win32;
using System.Windows.Forms;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

using MelteRel.ApplicationBase.Common.Properties;

#endregion

namespace MelteRel.ApplicationBase.Common.Helpers
{
	/// <summary>
	/// This is a helper to the File Operations
	/// </summary>
	public class FileHelper
	{
		/// <summary>
		/// Last folder the user picked in either the open or the save dialog, so the next dialog of
		/// either kind starts there. It is static and so shared process-wide, and stays null until
		/// the first successful pick.
		/// </summary>
		static string initalDirectory;

		/// <summary>
		/// Name of the value under an extension key in HKEY_CLASSES_ROOT that holds its MIME type.
		/// </summary>
		private const string MIMETYPE_REGISTRY_KEY = "Content Type";
		private const string UNKNOWN_MIMETYPE = "UnKnown";
		private const string UNKNOWN_APP = "UnKnown";
		private const string REGISTRY_CLASSPATH = "SOFTWARE\\CLASSES\\";

		/// <summary>
		/// Gets the directory of the executable.
		/// </summary>
		/// <value>The executable directory.</value>
		public static string ExecutableDirectory
		{
			get
			{
				return Application.StartupPath;
			}
		}

		/// <summary>
		/// Gets the project temp path.
		/// </summary>
		/// <value>The project temp path.</value>
		public static string ProjectTempPath
		{
			get
			{
                return Path.Combine(Application.LocalUserAppDataPath, Resources.DT_Setting_ProjectTemporaryFolderName);
			}
		}

		/// <summary>
		/// Gets the project unique temp path.
		/// </summary>
		/// <returns></returns>
		public static string GetProjectUniqueTempPath()
		{
			// Each call returns a new GUID folder, so two calls never share a path. The folder
			// itself is not created here.
			return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		}

		/// <summary>
		/// Gets the project temp path.
		/// </summary>
		/// <returns></returns>
		public static string CheckAndGetProjectTempPath()
		{
			// Builds <unique folder>\<transient name><extension>. The folder is fresh, so the
			// delete only matters on a collision. Only the directory is created; writing the file
			// is left to the caller.
			string tempPath = Path.Combine(GetProjectUniqueTempPath(), Resources.DT_Setting_TransientProjectName + Resources.DT_Setting_MelteRelProjectExtension);
			FileInfo tempFile = new FileInfo(tempPath);

			if (tempFile.Exists)
				tempFile.Delete();

			if (!Directory.Exists(tempFile.DirectoryName))
				Directory.CreateDirectory(tempFile.DirectoryName);

			return tempPath;
		}

		/// <summary>
		/// Gets the attachments temp directory, creating it if needed.
		/// </summary>
		/// <returns></returns>
		public static string GetAttachmentsTempDirectory(string projectTempPath)
		{
			string path = string.Empty;

			// A null or empty project path falls back to the shared per-user temp folder. Every
			// caller without a project path then shares one Attachment folder.
			if(string.IsNullOrEmpty(projectTempPath))
			{
				path = Path.Combine(ProjectTempPath, @"Attachment");

				if(!Directory.Exists(path))
					Directory.CreateDirectory(path);
			}
			else
			{
				path = Path.Combine(projectTempPath, @"Attachment");

				if(!Directory.Exists(path))
					Directory.CreateDirectory(path);
			}

			return path;
		}

		/// <summary>
		/// Gets the project temp path from the temporary location. This will also delete the temporary file and create a new temp directory
		/// if it is an existing one.
		/// </summary>
		/// <returns>the project file temporary location</returns>
		public static string CreateGetProjectTempPath()
		{
			// Returns a path of the same shape as CheckAndGetProjectTempPath: a new GUID folder
			// holding the transient project file name.
			string uniqueTempPath = FileHelper.GetProjectUniqueTempPath();
			string tempPath = Path.Combine(uniqueTempPath, Resources.DT_Setting_TransientProjectName + Resources.DT_Setting_MelteRelProjectExtension);
			FileInfo tempFile = new FileInfo(tempPath);

			if (tempFile.Exists)
				tempFile.Delete();

			if (!Directory.Exists(uniqueTempPath))
				Directory.CreateDirectory(uniqueTempPath);

			return tempPath;
		}

		/// <summary>
		/// Requests the user for file path.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="title">The title.</param>
		/// <returns>The user selected file path</returns>
		public static string RequestUserForFile(IWin32Window owner, string filter, string title)
		{
			string selectedFile = null;
			// Single selection. Returns the first path, or null when the dialog is cancelled.
			string[] selectedFiles = RequestUserForMultipleFiles(owner, filter, title, false);
			
			if(selectedFiles != null && selectedFiles.Length > 0)
				selectedFile = selectedFiles[0];

			return selectedFile;
		}

		/// <summary>
		/// Requests the user for multiple files
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="title">The title.</param>
		/// <returns>The user selected file paths</returns>
		public static string[] RequestUserForMultipleFiles(IWin32Window owner, string filter, string title)
		{
			return RequestUserForMultipleFiles(owner, filter, title, true);
		}

		/// <summary>
		/// Requests the user for multiple files
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="title">The title.</param>
		/// <param name="multiSelect">if set to <c>true</c> [multi select].</param>
		/// <returns>The user selected file paths</returns>
		public static string[] RequestUserForMultipleFiles(IWin32Window owner, string filter, string title, bool multiSelect)
		{
			string[] selectedFiles = null;

			// The cursor is put back in finally, so it is restored even if the dialog throws.
			Cursor previousCursor = Cursor.Current;

			try
			{
				OpenFileDialog fileDialog = new OpenFileDialog();

				// The remembered folder is reused only if it still exists; otherwise the dialog
				// starts in the Documents folder.
				if (string.IsNullOrEmpty(fileDialog.InitialDirectory) & !string.IsNullOrEmpty(initalDirectory) & 
                    Directory.Exists(initalDirectory))
					fileDialog.InitialDirectory = initalDirectory;
				else
					fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				
				if(!string.IsNullOrEmpty(title))
					fileDialog.Title = title;

				fileDialog.Multiselect = multiSelect;
					fileDialog.Filter = filter;

				fileDialog.FilterIndex = 1;
				// Puts the process working directory back after the dialog closes, so relative
				// paths used elsewhere still resolve the same way.
				fileDialog.RestoreDirectory = true;

				if (fileDialog.ShowDialog(owner) == DialogResult.OK)
				{
					if (fileDialog.FileNames.Length > 0)
					{
						selectedFiles = fileDialog.FileNames;
						// The folder of the first chosen file becomes the starting folder for the
						// next dialog.
						initalDirectory = Path.GetDirectoryName(selectedFiles[0]);
					}
				}
			}
			finally
			{
				Cursor.Current = previousCursor;
			}

			return selectedFiles;
		}

		/// <summary>
		/// Gets the MIME type of the file
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		public static string GetMimeContentType(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return UNKNOWN_MIMETYPE;

			string mimeType = UNKNOWN_MIMETYPE;

			// The extension keeps its leading dot, e.g. "Report.PDF" gives ".pdf", which is how
			// extension keys are named under HKEY_CLASSES_ROOT.
			string extn = Path.GetExtension(fileName).ToLower(CultureInfo.CurrentCulture);

			try
			{
				// Any registry failure leaves the result as "UnKnown".
				using (RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(extn))
				{
					if (registryKey != null && registryKey.GetValue(MIMETYPE_REGISTRY_KEY) != null)
						mimeType = registryKey.GetValue(MIMETYPE_REGISTRY_KEY).ToString();
				}
			}
			catch (Exception)
			{
				// Ignore error as it is common
			}

			return mimeType;
		}

		/// <summary>
		/// Gets the associated application.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <returns></returns>
		public static string GetAssociatedApplication(string fileName)
		{
			string appName = UNKNOWN_APP;

			if (string.IsNullOrEmpty(fileName))
				return appName;

			try
			{
				string extn = Path.GetExtension(fileName).ToLower(CultureInfo.CurrentCulture);

                // Two-step lookup. The extension key's default value names a class key, and that
                // key's default value is returned, e.g. ".txt" leads to its class key and then to
                // that key's description. If the extension key has no default value, ToString
                // throws and the catch returns "UnKnown".
                using (RegistryKey classRootKey = Registry.ClassesRoot.OpenSubKey(extn))
                {
                    if (classRootKey != null)
                    {
                        RegistryKey appLocKey;

                        using (appLocKey = Registry.ClassesRoot.OpenSubKey(classRootKey.GetValue(string.Empty).ToString()))
                        {
                            if (appLocKey != null && appLocKey.GetValue(string.Empty) != null)
                                appName = appLocKey.GetValue(string.Empty).ToString();
                        }
                    }
                }
			}
			catch (Exception)
			{
				// Ignore error as it is common
			}

			return appName;
		}

		/// <summary>
		/// Gets the size of the formatted file
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		public static string GetFormattedFileSize(string fileName)
		{
			// A missing file is reported as "0" plus the localized bytes word instead of throwing.
			if (!File.Exists(fileName))
				return "0 " + Resources.Message_Bytes;

			FileInfo fileInfo = new FileInfo(fileName);

			return TextHelper.GetFormattedSize(fileInfo.Length);
		}

		/// <summary>
		/// Requests the save file location
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public static string RequestForSaveLocation(IWin32Window owner, string filter)
		{
			return RequestForSaveLocation(owner, filter, string.Empty, string.Empty);
		}

		/// <summary>
		/// Requests the save file location
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="defaultExt"></param>
		/// <returns></returns>
		public static string RequestForSaveLocation(IWin32Window owner, string filter, string defaultExt)
		{
			return RequestForSaveLocation(owner, filter, defaultExt, string.Empty);
		}

		/// <summary>
		/// Gets save file location dialog
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="filter">The filter.</param>
		/// <param name="defaultExt">The default extension of the file</param>
		/// <param name="dialogTitle">The dialog title.</param>
		/// <returns>
		/// The user selected file location
		/// </returns>
		public static string RequestForSaveLocation(IWin32Window owner, string filter, string defaultExt, string dialogTitle)
		{
			string path = null;

			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				// Same starting-folder rule as the open dialog.
				if (string.IsNullOrEmpty(saveFileDialog.InitialDirectory) & !string.IsNullOrEmpty(initalDirectory) &
                    Directory.Exists(initalDirectory))
					saveFileDialog.InitialDirectory = initalDirectory;
				else
					saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				
				saveFileDialog.Filter = filter;
				saveFileDialog.DefaultExt = defaultExt;
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.RestoreDirectory = true;
				
				if (!string.IsNullOrEmpty(dialogTitle))
					saveFileDialog.Title = dialogTitle;

				Cursor previousCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				
				if (saveFileDialog.ShowDialog(owner) == DialogResult.OK)
				{
					if (!string.IsNullOrEmpty(saveFileDialog.FileName))
					{
						path = saveFileDialog.FileName;
						initalDirectory = Path.GetDirectoryName(path);

						// Appends defaultExt when the chosen name ends differently. defaultExt
						// must include its dot, because Path.GetExtension returns one. E.g.
						// "report.txt" with ".xml" becomes "report.txt.xml".
						if(!string.IsNullOrEmpty(defaultExt) && !Path.GetExtension(path).Equals(defaultExt, StringComparison.CurrentCultureIgnoreCase))
							path += defaultExt;
					}
				}

				Cursor.Current = previousCursor;
			}
			
			return path;
		}

		/// <summary>
		/// Reads the content of the file from the specified location
		/// </summary>
		/// <param name="filePath">The file path.</param>
		public static string ReadAllText(string filePath)
		{
			// A missing file gives an empty string, so callers cannot tell it apart from an empty
			// file.
			if (File.Exists(filePath))
			{
				using (StreamReader streamReader = new StreamReader(filePath))
				{
					return streamReader.ReadToEnd();
				}
			}

			return string.Empty;
		}
	}
}
