using System;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;


namespace MelteRel.ApplicationBase.Common
{
    using Common;
    using ApplicationBase.Interface;
    using ApplicationBase.Interface.ProjectManagement;
    using ApplicationBase.Interface.Services;
    using ApplicationBase.Win32;
    using Infrastructure.Interface.Services;
    using OEMFDTContainer.Runtime;
    using MelteRel.ApplicationBase.Common.Properties;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Windows.Forms.VisualStyles;
    using ApplicationBase.Interface.Enumerations;

    /// <summary>
    /// Static helpers shared by the shell: file dialogs that remember the last folder, thumbnails,
    /// size text, masked text and device function lookup.
    /// </summary>
    public sealed class Utility
    {
        #region Private Statics

        private static readonly Size thumbSizeSmall = new Size(48, 48);
        private const int minImageWidth = 48;
        private const string MIMETYPE_REGISTRY_KEY = "Content Type";
        private const string UNKNOWN_MIMETYPE = "Unknown";
        private const string REGISTRY_CLASSPATH = @"SOFTWARE\CLASSES\";
        #endregion

        #region Thumbnail Generation

        /// <summary>
        /// This will generate the thumbnail image for shapesheet of thumbnail view 
        /// </summary>
        /// <param name="img">Image for which we have to generate thumbnail</param>
        /// <returns></returns>
        public static Image GetThumbnailImage(Image img)
        {
            Image.GetThumbnailImageAbort callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);

            Size thumbSize = Utility.thumbSizeSmall;
            // Only images wider than 48 pixels are scaled to width 48 with the aspect ratio kept.
            // Example: 200x100 gives 48x24. Smaller images get a fixed 48x48 thumbnail.
            if ((img.Size.Width > minImageWidth) && (img.Width > 0) && (img.Height > 0))
            {
                // The float division keeps the ratio exact; the cast to int truncates the height.
                int iHeight = (int)((float)minImageWidth * ((float)img.Height / (float)img.Width));
                thumbSize = new Size(minImageWidth, iHeight);
            }
            return img.GetThumbnailImage(thumbSize.Width, thumbSize.Height, callback, IntPtr.Zero);
        }

        /// <summary>
        /// Callback for generating thumbnail of the shapesheet
        /// </summary>
        /// <returns></returns>
        private static bool ThumbnailCallback()
        {
            // Returning false means thumbnail creation is never aborted.
            return false;
        }

        #endregion
        #region File Management
        /// <summary>
        /// This method is used to show file dialogue
        /// </summary>
        /// <param name="owner">represents IWin32Window object</param>
        /// <param name="filter">filter for the file</param>
        /// <returns>File Name</returns>
        public static string RequestUserForFile(IWin32Window owner, string filter)
        {
            return RequestUserForFile(owner, filter, string.Empty);
        }

        /// <summary>
        /// This method is used to show file dialogue
        /// </summary>
        /// <param name="owner">represents IWin32Window object</param>
        /// <param name="filter">filters file for the file</param>
        /// <param name="title">title of the dialogue box</param>
        /// <returns>File name</returns>
        public static string RequestUserForFile(IWin32Window owner, string filter, string title)
        {
            // Stays null when the user cancels, so callers must check for null.
            string filePath = null;
            Cursor saveCursor = Cursor.Current;

            try
            {
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    // Starts in the last used folder, or in My Documents when that folder is no
                    // longer there.
                    openFileDialog.InitialDirectory = GetInitialDirectory();
                    
                    if (!string.IsNullOrEmpty(title))
                    {
                        openFileDialog.Title = title;
                    }
                    
                    openFileDialog.Filter = filter;
                    openFileDialog.FilterIndex = 1;
                    // Puts the process working directory back after the dialog, so a picked folder
                    // never changes relative paths elsewhere.
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog(owner) == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        filePath = openFileDialog.FileName;
                        // Remembers the folder of the chosen file for the next dialog.
                        SetCurrentFolder(Path.GetDirectoryName(filePath));
                    }
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }
            return filePath;
        }

        /// <summary>
        /// This method is used to show file dialogue
        /// </summary>
        /// <param name="owner">represents IWin32Window object</param>
        /// <param name="filter">filters file for the file</param>
        /// <param name="title">title of the dialogue box</param>
        /// <param name="selectedFilterIndex">filter index</param>
        /// <returns>File name</returns>
        public static string RequestUserForFile(IWin32Window owner, string filter, string title, out int selectedFilterIndex)
        {
            string filePath = null;
            Cursor saveCursor = Cursor.Current;
            // Stays 0 when the dialog is cancelled. Valid filter indexes start at 1.
            selectedFilterIndex = 0;
            try
            {
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.InitialDirectory = GetInitialDirectory();
                    
                    if (!string.IsNullOrEmpty(title))
                    {
                        openFileDialog.Title = title;
                    }
                    
                    openFileDialog.Filter = filter;
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog(owner) == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        filePath = openFileDialog.FileName;
                        SetCurrentFolder(Path.GetDirectoryName(filePath));
                        // One-based index of the filter the user picked. GetFileFormatType maps it
                        // to a format.
                        selectedFilterIndex = openFileDialog.FilterIndex;
                    }
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }
            return filePath;
        }

        /// <summary>
        /// This method is used to browse multiple files at one time
        /// </summary>
        /// <param name="owner">represents IWin32Window object</param>
        /// <param name="filter">filters files for the file</param>
        /// <param name="title">title of the dialogue box</param>
        /// <returns>File name</returns>
        public static string[] RequestUserForFiles(IWin32Window owner, string filter, string title)
        {
            // Null on cancel; otherwise holds every file that was selected.
            string[] filePath = null;
            Cursor saveCursor = Cursor.Current;

            try
            {
                using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openFileDialog.InitialDirectory = GetInitialDirectory();
                    
                    if (!string.IsNullOrEmpty(title))
                    {
                        openFileDialog.Title = title;
                    }
                    
                    openFileDialog.Filter = filter;
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog(owner) == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        filePath = openFileDialog.FileNames;
                        // FileName is the first selected file, so its folder is the one
                        // remembered.
                        SetCurrentFolder(Path.GetDirectoryName(openFileDialog.FileName));
                    }
                }
            }
            finally
            {
                Cursor.Current = saveCursor;
            }
            return filePath;
        }


        #endregion
        /// <summary>
        /// Reports whether the given device type belongs to the supported device range.
        /// Every device type is currently accepted.
        /// </summary>
        /// <param name="deviceTypeInformation"> this is the device type information need to check</param>
        /// <returns>Always true</returns>
        public static bool IsZallanexDevice(string deviceTypeInformation)
        {
            return true;
        }

        /// <summary>
        /// This will get the truncated text according to the character length received. 
        /// </summary>
        /// <param name="text">Text to modify</param>
        /// <param name="maxCharacters">Maximum number of characters that should be available in</param>
        /// <returns>Truncted Text</returns>
        public static string GetTruncatedText(string text, int maxCharacters)
        {
            string value = string.Empty;
            
            if (!string.IsNullOrEmpty(text))
            {
                // Example: "Project" with maxCharacters 4 gives "Proj...". Null or empty input
                // gives an empty string.
                if (text.Length > maxCharacters)
                {
                    value = text.Substring(0, maxCharacters) + "..."; 
                }
                else
                {
                    value = text;
                }
            }

            return value;
        }

        /// <summary>
        /// This will get the truncated path.
        /// </summary>
        /// <param name="path">File path to truncate</param>
        /// <param name="maxCharacters">maximun number of characters</param>
        /// <returns>Truncated file path with extension</returns>
        public static string GetTruncatedPath(string path, int maxCharacters)
        {
            // Path.GetExtension of a null path returns null, which concatenates as nothing.
            string truncated = GetTruncatedText(path, maxCharacters);
            return truncated == path ? truncated : truncated + Path.GetExtension(path);
        }

        /// <summary>
        /// This will get the thumbnail image for given image file path.
        /// </summary>
        /// <param name="iconPath">File path of</param>
        /// <returns>Thubmnail image</returns>
        public static Image GetThumbnailImage(string iconPath)
        {
            Image iconImager = null;
            if (!string.IsNullOrEmpty(iconPath))
            {
                try
                {
                    if (File.Exists(iconPath))
                    {
                        // Icon files are loaded with a 96x96 size request before being turned into
                        // a bitmap.
                        if (string.Compare(Path.GetExtension(iconPath), ".ico", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            using (Icon icon = new Icon(iconPath, new Size(96, 96)))
                            {
                                iconImager = GetThumbnailImage(icon.ToBitmap());
                            }
                        }
                        else
                        {
                            // The source image is disposed after the call; GetThumbnailImage
                            // returns a new image that does not depend on it.
                            using (Image pic = Image.FromFile(iconPath,true))
                            {
                                iconImager = GetThumbnailImage(pic);
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Exception occured and hence set default thumbnail
                }
            }

            // Any missing path, missing file or load failure falls back to the built-in default
            // image.
            if (iconImager == null)
            {
                iconImager = GetThumbnailImage(Resources.Image_ATV71);
            }

            return iconImager;
        }

        /// <summary>
        /// Gets the mime types for the specified file by looking up the Content Type
        /// value in the Registry
        /// </summary>
        /// <param name="fileName"> file name</param>
        /// <returns>mime type</returns>
        public static string GetMimeTypes(string fileName)
        {
            // The value name doubles as the return value, so "Content Type" comes back when the
            // extension has no entry.
            string contentType = "Content Type";
            string key = Path.GetExtension(fileName).ToLower(System.Globalization.CultureInfo.CurrentCulture);
            RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(key);
            if ((registryKey != null) && (registryKey.GetValue(contentType) != null))
            {
                contentType = registryKey.GetValue(contentType).ToString();
            }
            return contentType;
        }

        /// <summary>
        /// Gets the file types for the specified file by looking up the Content Type
        /// value in the Registry
        /// </summary>
        /// <param name="Filename">file name</param>
        /// <returns>File Choose</returns>
        public static string GetFileTypes(string Filename)
        {
            string fileType = UNKNOWN_MIMETYPE;
            try
            {
                string ext = Path.GetExtension(Filename).ToLower();
                // The default value of the extension key names the file class. The description of
                // that class is read under HKLM.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext))
                {
                    if (key != null)
                    {
                        using (RegistryKey classKey = Registry.LocalMachine.OpenSubKey(REGISTRY_CLASSPATH + key.GetValue("")))
                        {
                            if (classKey != null)
                            {
                                fileType = classKey.GetValue("").ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return fileType;
        }


        /// <summary>
        /// Utility function for extracting icon associated with specific
        /// file, including thumbnail association
        /// </summary>
        /// <param name="fileName">FileName</param>
        public static Icon ExtractIconFromFile(string fileName)
        {
            Icon icon = null;
            try
            {
                if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    FileInfo fi = new FileInfo(fileName);
                    Win32Types.SHFILEINFO shinfo = new Win32Types.SHFILEINFO();
                    // icon | small icon
                    NativeMethods.SHGetFileInfo(fi.FullName, 0, ref shinfo,
                        (uint)Marshal.SizeOf(shinfo), 0x101);

                    // Wraps the shell icon handle without copying it.
                    icon = System.Drawing.Icon.FromHandle(shinfo.hIcon);

                }
            }
            catch
            {
            }
            return icon;
        }

        /// <summary>
        /// Utility function for getting directory full path 
        /// where the user specific settings are stored
        /// </summary>
        public static string ProgramDataDirectory
        {
            get
            {
                string directory = string.Empty;
                // LocalUserAppDataPath ends in a version folder, so its parent is shared by every
                // version.
                DirectoryInfo dirInfo = new DirectoryInfo(Application.LocalUserAppDataPath);
                if (dirInfo != null)
                {
                    // obtain the directory's parent directory (i.e) 
                    // one level above current application's version version specifc folder
                    directory = dirInfo.Parent.FullName;
                }
                return directory;
            }
        }

        /// <summary>
        /// Utility function for getting directory full path 
        /// where Assembly/executable is located
        /// </summary>
        public static string ExecutableDirectory
        {
            get
            {
                string directory = string.Empty;
                Assembly execAssembly = Assembly.GetExecutingAssembly();
                if (execAssembly != null)
                {
                    string location = execAssembly.Location;
                    if (location != null)
                    {
                        FileInfo execFileInfo = new FileInfo(location);
                        directory = execFileInfo.DirectoryName;
                    }
                }
                return directory;
            }
        }

        /// <summary>
        /// Utility function for getting formatted size in KB,MB,Bytes,GB
        /// </summary>
        public static string GetFormattedSize(long bytes)
        {
            // Thresholds are powers of 1024. Example: 1572864 bytes gives "1.5 MB".
            if (bytes >= GB_BYTES) //GB
            {
                decimal GB = decimal.Divide(bytes, GB_BYTES);
                // With the "##.##" format, values keep at most two decimals and drop trailing
                // zeros.
                return String.Format("{0:##.##} GB", GB);
            }
            else if (bytes >= MB_BYTES) //MB
            {
                decimal MB = decimal.Divide(bytes, MB_BYTES);
                return String.Format("{0:##.##} MB", MB);
            }
            else if (bytes >= KB_BYTES)//KB
            {
                decimal KB = decimal.Divide(bytes, KB_BYTES);
                return String.Format("{0:##.##} KB", KB);
            }
            else if (bytes > 0)//Bytes
            {
                decimal Bytes = (decimal)(bytes);
                return String.Format("{0:##.##} Bytes", Bytes);
            }
            else
            {
                // Zero and negative sizes both give "0 Bytes".
                return "0 Bytes";
            }
        }
        
        /// <summary>
        /// Utility function for getting filesize for corresponding fileName
        /// </summary>
        /// <param name="fileName"></param>
        public static string GetFileSize(string fileName)
        {
            if (!File.Exists(fileName))
            {
                // A missing file returns "0" without a unit, unlike the "0 Bytes" of
                // GetFormattedSize.
                return "0";
            }
            FileInfo fileInfo = new FileInfo(fileName);
            return GetFormattedSize(fileInfo.Length);
        }
        #region Private Statics
        const int GB_BYTES = 1073741824;
        const int MB_BYTES = 1048576;
        const int KB_BYTES = 1024;
        #endregion

        /// <summary>
        /// Request to the User to save a file with a specific location
        /// </summary>
        /// <param name="owner">owner form</param>
        /// <param name="filter">type of file</param>
        /// <returns>result location</returns>
        public static string RequestForSaveLocation(IWin32Window owner, string filter)
        {
            return RequestForSaveLocation(owner, filter, string.Empty,string.Empty);
        }

        /// <summary>
        /// Request to the User to save a file with a specific location
        /// </summary>
        /// <param name="owner">owner form</param>
        /// <param name="filter">type of file</param>
        /// <param name="defaultExt">default extension</param>
        /// <returns>result location</returns>
        public static string RequestForSaveLocation(IWin32Window owner, string filter, string defaultExt)
        {
            return RequestForSaveLocation(owner, filter, defaultExt, string.Empty);
        }

        /// <summary>
        /// Request to the User to save a file with a specific location
        /// </summary>
        /// <param name="owner">owner form</param>
        /// <param name="filter">type of file</param>
        /// <param name="defaultExt">default extension</param>
        /// <param name="dialogTitle">The title to use for the Save File dialog</param>
        /// <returns>result location</returns>
        public static string RequestForSaveLocation(IWin32Window owner, string filter, string defaultExt, string dialogTitle)
        {
            string fileLocation = null;
            using (System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                fileDialog.InitialDirectory = GetInitialDirectory();
                fileDialog.Filter = filter;
                fileDialog.DefaultExt = defaultExt;
                fileDialog.FilterIndex = 1;
                fileDialog.RestoreDirectory = true;

                // Ensure that our default title is added to the Save File dialog if supplied
                if (!String.IsNullOrEmpty(dialogTitle))
                {
                    fileDialog.Title = dialogTitle;
                }

                if ((fileDialog.ShowDialog(owner) == DialogResult.OK) && !string.IsNullOrEmpty(fileDialog.FileName))
                {
                    fileLocation = fileDialog.FileName;
                    
                    // Appends the default extension when the typed name lacks it. Example: "plan"
                    // with ".psx" gives "plan.psx".
                    if (!String.IsNullOrEmpty(defaultExt) && !Path.GetExtension(fileLocation).Equals(defaultExt, StringComparison.CurrentCultureIgnoreCase))
                        fileLocation = fileLocation + defaultExt;
                    
                    // The folder is taken from the name as typed, before any extension is added.
                    SetCurrentFolder(Path.GetDirectoryName(fileDialog.FileName));
                }
            }
            return fileLocation;
        }

        /// <summary>
        /// Request to the User to save a file with a specific location
        /// </summary>
        /// <param name="owner">owner form</param>
        /// <param name="filter">type of file</param>
        /// <param name="defaultExts">default extension (array of )</param>
        /// <returns>result location</returns>
        public static string RequestForSaveLocation(IWin32Window owner, string filter, string[] defaultExts,string dialogtitle)
        {
            string fileLocation = null;
            using (System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                fileDialog.InitialDirectory = GetInitialDirectory();
                fileDialog.Filter = filter;
                // defaultExts must hold at least one entry, or this line throws.
                fileDialog.DefaultExt = defaultExts[0];
                fileDialog.RestoreDirectory = true;
                if (!String.IsNullOrEmpty(dialogtitle))
                {
                    fileDialog.Title = dialogtitle;
                }

                if ((fileDialog.ShowDialog(owner) == DialogResult.OK) && !string.IsNullOrEmpty(fileDialog.FileName))
                {
                    fileLocation = fileDialog.FileName;
                    SetCurrentFolder(Path.GetDirectoryName(fileLocation));

                    // Extensions are likely to be defined in the same order as the filter, so we'll use the filter to determine the extension to use
                    // Each selected file filter represent a selected index, i.e. 1 is the first index
                    if (defaultExts.Length >= fileDialog.FilterIndex && !Path.GetExtension(fileLocation).Equals(defaultExts[fileDialog.FilterIndex - 1], StringComparison.CurrentCultureIgnoreCase))
                        fileLocation = fileLocation + defaultExts[fileDialog.FilterIndex - 1];
                }
            }
            return fileLocation;
        }

        /// <summary>
        /// Request to the User to save a file with a specific location
        /// </summary>
        /// <param name="owner">owner form</param>
        /// <param name="filter">type of file</param>
        /// <param name="defaultExts">default extension (array of )</param>
        /// <returns>result location</returns>
        public static string RequestForSaveLocation(IWin32Window owner, string filter, string[] defaultExts, string dialogtitle, out int selectedFilterIndex)
        {
            string fileLocation = null;
            selectedFilterIndex = 0;
            using (System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                fileDialog.InitialDirectory = GetInitialDirectory();
                fileDialog.Filter = filter;
                // defaultExts must not be empty.
                fileDialog.DefaultExt = defaultExts[0];
                fileDialog.RestoreDirectory = true;
                if (!String.IsNullOrEmpty(dialogtitle))
                {
                    fileDialog.Title = dialogtitle;
                }


                if ((fileDialog.ShowDialog(owner) == DialogResult.OK) && !string.IsNullOrEmpty(fileDialog.FileName))
                {
                    // Trailing white space is removed from the chosen file name
                    fileLocation = fileDialog.FileName.TrimEnd();
                    SetCurrentFolder(Path.GetDirectoryName(fileLocation));
                    // Extensions are likely to be defined in the same order as the filter, so we'll use the filter to determine the extension to use
                    // Each selected file filter represent a selected index, i.e. 1 is the first index
                    if (defaultExts.Length >= fileDialog.FilterIndex && !Path.GetExtension(fileLocation).Equals(defaultExts[fileDialog.FilterIndex - 1], StringComparison.CurrentCultureIgnoreCase))
                        fileLocation = fileLocation + defaultExts[fileDialog.FilterIndex - 1];

                    // Set only after OK. It stays 0 on cancel.
                    selectedFilterIndex = fileDialog.FilterIndex;
                }
            }
            return fileLocation;
        }

        /// <summary>
        /// This method get the intial directory for file dialogue box
        /// </summary>
        /// <returns>the directory path</returns>
        private static string GetInitialDirectory()
        {
            // An empty or deleted folder resets to My Documents and persists that choice. Reload
            // keeps later reads in step with the saved file.
            if (string.IsNullOrEmpty(Settings.Default.InitialDirectory) || !Directory.Exists(Settings.Default.InitialDirectory))
            {
                Settings.Default.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                Settings.Default.Save();
                Settings.Default.Reload();
            }

            return Settings.Default.InitialDirectory;
        }

        /// <summary>
        /// Sets the current folder.
        /// This saves the specified directory path to the settings xml.
        /// </summary>
        /// <param name="path">The directory path to set.</param>
        private static void SetCurrentFolder(string path)
        {
            // Saves only on a real change, comparing without regard to case, to avoid writing
            // settings on every dialog.
            if (!string.Equals(Settings.Default.InitialDirectory, path, StringComparison.OrdinalIgnoreCase))
            {
                Settings.Default.InitialDirectory = path;
                Settings.Default.Save();
                Settings.Default.Reload();
            }
        }

        /// <summary>
        /// This function verify whether this DTMCatalog instance is valid 
        /// </summary>
        /// <param name="deviceTypeInfo">DeviceTypeInfo</param>
        /// <returns>true/false based on the catalog instance is valid</returns>
        public static bool ValidDtmInstance(OEMFDTContainer.Runtime.DTMCatalogData.DeviceTypeInfo deviceTypeInfo)
        {
            if (deviceTypeInfo == null)
            {
                return false;
            }
            
            OEMFDTContainer.Runtime.DTMDeviceTypeInfo deviceType = new OEMFDTContainer.Runtime.DTMDeviceTypeInfo(deviceTypeInfo);

            // A DTM counts as valid only if its ProgID is registered as a COM class on this
            // machine.
            Type dtmType = MelteRel.ApplicationBase.Interface.Helper.GetTypeFromProgID(deviceType.DTMProgID);
            
            if (dtmType == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This method closes the application completely
        /// </summary>
        public static void CloseProcess()
        {
            Process process = Process.GetCurrentProcess();
            // Ends the process immediately, without running shutdown handlers or saving the
            // layout.
            process.Kill();
        }
        /// <summary>
        /// Extraction of thumbnail image
        /// </summary>
        /// <param name="btnImage">button image to resize</param>
        /// <param name="width">current width of the button image</param>
        /// <param name="height">current height of the button image</param>
        /// <returns>thumbnail image after resizing</returns>
        internal static Image ThumbNailExtraction(Image btnImage, int width, int height)
        {
            Image image = btnImage;
            Image.GetThumbnailImageAbort callback = new Image.GetThumbnailImageAbort(Utility.ThumbnailCallback);

            // The source image is disposed when it is resized, so callers must not use btnImage
            // afterwards. When no resize is needed, the same instance is returned.
            if (btnImage.Width > width | btnImage.Height > height)
            {
                Size dimension = GetDimensions(width, height, btnImage.Width, btnImage.Height);
                image = btnImage.GetThumbnailImage(dimension.Width, dimension.Height, callback, System.IntPtr.Zero);
                btnImage.Dispose();
            }
            return image;
        }

        /// <summary>
        /// Gets dimensions
        /// </summary>
        /// <param name="maxWidth">max width</param>
        /// <param name="maxHeight">max height</param>
        /// <param name="imgWidth">current image width</param>
        /// <param name="imgHeight">current image height</param>
        /// <returns>size/dimensions</returns>
        internal static Size GetDimensions(int maxWidth, int maxHeight, int imgWidth, int imgHeight)
        {
            int imageHeight = imgHeight;
            int imageWidth = imgWidth;
            if (imageHeight <= maxHeight && imageWidth <= maxWidth)
            {
                return new Size(imageWidth, imageHeight);
            }

            // Fits to the width first and falls back to the height. Example: 200x100 into 50x50
            // gives 50x25.
            float actualScale = (float)maxWidth / (float)imageWidth;

            if (imageHeight * actualScale <= maxHeight)
            {
                imageHeight = (int)(imageHeight * actualScale);
                return new Size(maxWidth, imageHeight);
            }
            else
            {
                // Example: 100x200 into 50x50; width fitting would give a height of 100, so height
                // fitting gives 25x50.
                actualScale = (float)maxHeight / (float)imageHeight;
                imageWidth = (int)(imageWidth * actualScale);
                return new Size(imageWidth, maxHeight);
            }
        }

        /// <summary>
        /// This will return the masked text line the the one in winscope. this will replace special character
        /// with *
        /// </summary>
        /// <param name="text">text to be converted</param>
        /// <returns>Masked text returned</returns>
        public static string GetMaskedText(string text)
        {
            string maskedText = null;

            if (!string.IsNullOrEmpty(text))
            {
                StringBuilder sb = new StringBuilder();
                // UTF-16 bytes joined by "*". Example: "US" gives "85*0*83*0". Null or empty input
                // gives null.
                byte[] byteArray = Encoding.Unicode.GetBytes(text);

                foreach (byte b in byteArray)
                {
                    sb.Append(b + "*");
                }

                //Remove the last *
                if (sb.Length > 0)  
                {
                    sb.Remove(sb.Length - 1, 1);
                }

                maskedText = sb.ToString();
            }

            return maskedText;
        }

        /// <summary>
        /// This will return the clear text for the string.
        /// Eg: input 85*0*83*0*69*0*82*0 will output "USER"
        /// </summary>
        /// <param name="stringByteArray">string containing masked text</param>
        /// <returns></returns>
        public static string GetClearText(string stringByteArray)
        {
            string clearText = null;

            if (!string.IsNullOrEmpty(stringByteArray))
            {
                // Any part that is not a number from 0 to 255 makes the whole result null.
                string[] bytes = stringByteArray.Split('*');
                byte[] symbols = new byte[bytes.Length];
                for (int i = 0; i < bytes.Length; i++)
                {
                    byte newByte = 0;
                    if (byte.TryParse(bytes[i], out newByte))
                    {
                        symbols[i] = newByte;
                    }
                    else
                    {
                        return null;
                    }
                }
                clearText = Encoding.Unicode.GetString(symbols);
            }

            return clearText;
        }

        /// <summary>
        /// This will return the platform settings function id.
        /// </summary>
        /// <param name="functionName">function name whose id is required</param>
        /// <returns>id of the input function. -1 if not exists</returns>
        public static string GetFunctionId(ILogicalDevice iLogicalDevice, string functionName)
        {
            if (iLogicalDevice == null)
                return "-1";

            if (string.IsNullOrEmpty(functionName))
                return "-1";

            // The DTM proxy is disposed once the lookup ends, including the early return on a
            // match.
            using (IDTMProxy devicedtm = iLogicalDevice.DTMListItem.OpenDTM())
            {
                OEMFDTContainer.Runtime.Xml.DTMFunctionXml settingsFunctions = devicedtm.DTMFunctions;
                int totalSettingFunctions = settingsFunctions.Functions.Length;
                for (int i = 0; i < totalSettingFunctions; i++)
                {
                    OEMFDTContainer.Runtime.Xml.DTMFunction functionDef = settingsFunctions.Functions[i];
                    // Names are matched without regard to case. The first match wins.
                    if (string.Equals(functionDef.Name, functionName, StringComparison.OrdinalIgnoreCase))
                    {
                        return functionDef.FunctionID.ToString();
                    }
                }         
            }
            
            // "-1" is returned as a string, the same as for null arguments.
            return "-1";
        }

        public static void LogException(string action, System.Exception exception)
        {
            // Logging must never throw, so every error is swallowed.
            try
            {
                StringBuilder errorText = new StringBuilder();

                errorText.Append(action);
                errorText.Append(" Message=");
                errorText.Append(exception.Message);
                errorText.Append(" \r\nStackTrace=");
                errorText.Append(exception.StackTrace);

                if (exception.InnerException != null)
                {
                    errorText.Append("\r\nInner Exception Message=");
                    errorText.Append(exception.InnerException.Message);
                    errorText.Append(" \r\nInner Exception StackTrace=");
                    errorText.Append(exception.InnerException.StackTrace);
                }
                Trace.Write(errorText.ToString());
            }
            catch { }
        }

        internal static MessageBoxOptions GetMessageBoxOptions()
        {
            MessageBoxOptions options = new MessageBoxOptions();
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                // Right-to-left UI cultures get mirrored, right-aligned message boxes.
                options |= MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }
            return options;
        }

        internal static bool IsFileLocked(System.Exception exception)
        {
            // Only the low 16 bits of the HRESULT, the Win32 code, are compared.
            int HResult = Marshal.GetHRForException(exception) & 0xFFFF;
            return (HResult == 32) || (HResult == 33);
        }

        public static bool AllowMatchDtm(IActionCatalogService actionCatalog, IProjectService projectService)
        {
            bool allow = true;
            // Matching is refused while any of these device transfer or compare actions is
            // running.
            if (actionCatalog != null)
            {
                if (actionCatalog.IsActionRunning("SoMove:\\Common\\ConnectDownloadAction") ||
                        actionCatalog.IsActionRunning("SoMove::Device::StoreValuesToDevice") ||
                        actionCatalog.IsActionRunning("SoMoveLite:\\StoreToDeviceFromProjectAction") ||
                        actionCatalog.IsActionRunning("SoMoveLite:\\IdentifyPhysicalDeviceAction") ||
                        actionCatalog.IsActionRunning("SoMove:\\Common\\UploadCompareAction") ||
                        actionCatalog.IsActionRunning("SoMove:\\Common\\DownloadCompareAction"))
                {
                    allow = false;
                }
            }
            // An active project node also blocks matching, whatever the actions are doing.
            if (projectService != null && projectService.ActiveNode != null)
            {
                allow = false;
            }
            return allow;
        }

        /// <summary>
        /// This method is used to get the File format type based on the selected item index
        /// </summary>
        /// <param name="selectedFilterIndex">selected filter index</param>
        /// <returns></returns>
        public static FileFormatType GetFileFormatType(int selectedFilterIndex)
        {
            // Indexes follow the one-based order of the filter: 1 project, 2 loader, 3 graphic
            // display terminal file. Any other value gives None.
            FileFormatType fileFormatType=FileFormatType.None;
            switch (selectedFilterIndex)
            {
                case 1:
                    // Project
                    fileFormatType = FileFormatType.SoMoveFile;
                    break;
                case 2:
                    // Loader
                    fileFormatType = FileFormatType.Multi_LoaderFile;
                    break;
                case 3:
                    // Graphic display terminal
                    fileFormatType = FileFormatType.GraphicalDisplayTerminalFile;
                    break;
            }
            return fileFormatType;
        }

        /// <summary>
        /// Get FileFormatType For ExcelMultiLoader
        /// </summary>
        /// <param name="selectedFilterIndex"></param>
        /// <returns></returns>
        public static FileFormatType GetFileFormatTypeForExcelMultiLoader(int selectedFilterIndex)
        {
            // The filter order here is 1 GDT and 2 MDT, both loader or graphic terminal files.
            // Anything else gives None.
            switch (selectedFilterIndex)
            {
                case 1:
                    // GDT
                case 2:
                    // MDT
                    return FileFormatType.Multi_LoaderFile;
                default:
                    break;
            }
            return FileFormatType.None;
        }
    }
}
