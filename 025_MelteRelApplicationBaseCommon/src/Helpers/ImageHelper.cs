using System;
using System.IO;
using System.Drawing;

using MelteRel.ApplicationBase.Win32;

namespace MelteRel.ApplicationBase.Common.Helpers
{
    /// <summary>
    /// Helper methods for thumbnails and file icons.
    /// </summary>
    public static class ImageHelper
    {

        /// <summary>
        /// Does the thumbnail image abort.
        /// </summary>
        /// <returns></returns>
        private static bool ThumbnailCallback()
        {
            // GetThumbnailImage requires an abort callback; returning false means the thumbnail is
            // never aborted.
            return false;
        }
        /// <summary>
        /// Gets a thumbnail of the image.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="thumbnailSize">Size of the thumbnail.</param>
        /// <param name="keepAspectRatio">if set to <c>true</c> [keep aspect ratio].</param>
        /// <returns></returns>
        public static Image GetThumbnailImage(Image img, Size thumbnailSize, bool keepAspectRatio)
        {
            Image.GetThumbnailImageAbort myCallback = ThumbnailCallback;
            Size newSize = thumbnailSize;

            if (keepAspectRatio)
            {
                // Only images wider than the target are rescaled; height then follows the aspect
                // ratio, e.g. 800x600 into width 200 gives 200x150. The target height is ignored
                // in this branch. Images no wider than the target get exactly the requested size.
                if (img.Size.Width > thumbnailSize.Width)
                {
                    // Guards the division against a zero width.
                    if ((img.Width > 0) && (img.Height > 0))
                    {
                        int height = (int)((float)thumbnailSize.Width * ((float)img.Height / (float)img.Width));

                        newSize = new Size(thumbnailSize.Width, height);
                    }
                }
            }

            return img.GetThumbnailImage(newSize.Width, newSize.Height, myCallback, System.IntPtr.Zero);
        }

        /// <summary>
        /// Gets the thumbnail an image file.
        /// </summary>
        /// <param name="iconPath">The icon path.</param>
        /// <param name="thumbnailSize">Size of the thumbnail.</param>
        /// <param name="keepAspectRatio">if set to <c>true</c> [keep aspect ratio].</param>
        /// <returns>The thumbnail image</returns>
        public static Image GetThumbnailImage(string iconPath, Size thumbnailSize, bool keepAspectRatio)
        {
            Image image = null;

            if (!string.IsNullOrEmpty(iconPath))
            {
                try
                {
                    if (File.Exists(iconPath))
                    {
                        // The stream stays open while the image loads and the thumbnail is made.
                        // The thumbnail is a separate image, so it is still usable after the
                        // source and stream are disposed.
                        using (FileStream fs = new FileStream(iconPath, FileMode.Open, FileAccess.Read))
                        {
                            using (Image imgBig = Image.FromStream(fs, true))
                            {
                                image = GetThumbnailImage(imgBig, thumbnailSize, keepAspectRatio);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    //It creates the exception while loading the Logo image(can't find on the specified path)
                    System.Console.WriteLine(ex.ToString());
                }
            }

            return image;
        }

        /// <summary>
        /// Extracts the small icon from file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="iconSize">Size of the icon.</param>
        /// <returns></returns>
        public static Icon ExtractSmallIconFromFile(string fileName, IconSize iconSize)
        {
            Icon smallIcon = null;

            try
            {
                // An empty or missing file returns null without calling the shell.
                if (string.IsNullOrEmpty(fileName) == false && File.Exists(fileName))
                {
                    Win32Types.SHFILEINFO shinfo = new Win32Types.SHFILEINFO();

                    NativeMethods.SHGetFileInfo(
                        fileName,
                        0u,
                        ref shinfo,
                        (uint)System.Runtime.InteropServices.Marshal.SizeOf(shinfo),
                        0x101u /* SHGFI_ICON | SHGFI_SMALLICON */);

                    smallIcon = System.Drawing.Icon.FromHandle(shinfo.hIcon);
                }
            }
            catch (Exception)
            {
                // Ignore Errors. Shouldn't get here. The file passed may be non existent.
            }

            return smallIcon;
        }
    }
}
