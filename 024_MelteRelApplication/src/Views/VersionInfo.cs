/*
 * Holds the data shown for one version entry: a title, description lines, button text, a help path
 * and a button image. Every image it is given is scaled to fit within 50×50 pixels. An image can
 * arrive as a file path (ButtonImage), an Icon (ButtonIcon) or an Image (Image). Each route ends
 * in ThumbNailExtraction, which uses GetDimensions to keep the aspect ratio. ButtonImage and
 * ButtonIcon are write-only, so the stored image is read back only through Image.
 */
using System.Drawing;
using System.IO;
using System.Collections.Generic;

namespace MelteRel.Application.Views
{
    /// <summary>
    /// Information of the version
    /// </summary>
    public class VersionInfo : IVersionInfo
    {
        #region ### - Define variables - ###
        /// <summary>
        /// Maximum width and height, in pixels, for the stored button image.
        /// </summary>
        private const int IMAGE_PIXEL = 50;
        private const string ICO_EXTN = ".ico";
        private string buttonIcon;
        private Image buttonImage;
		/// <summary>
		/// This starts as an empty list, so Description never returns null unless a caller assigns
		/// null.
		/// </summary>
		private List<string> description = new List<string>();
		private string title = string.Empty;
		private string buttonText = string.Empty;
        private string helpPath = string.Empty;
        #endregion ### - Define variables - ###

        #region ### - Define Properties - ###
        /// <summary>
		/// Set/ Get the description to the control
		/// </summary>
		public List<string> Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		/// <summary>
		/// Set/ Get the title
		/// </summary>
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}

		/// <summary>
		/// Set/ Get the button text
		/// </summary>
		public string ButtonText
		{
			get
			{
				return buttonText;
			}
			set
			{
				buttonText = value;
			}
        }

        /// <summary>
        /// Get/Set help path from the application
        /// </summary>
        public string HelpPath
        {
            get
            {
                return helpPath;
            } 
            set
            {
                helpPath = value;            
            }
        }

        /// <summary>
        /// Set the button image
        /// </summary>
        public string ButtonImage
        {
            set
            {
                buttonIcon = value;
                // ConvertIcon returns null for a missing file, and then buttonImage is set to
                // null, which discards any earlier image.
                Image btnImage = ConvertIcon(buttonIcon);
                buttonImage = ThumbNailExtraction(btnImage, IMAGE_PIXEL, IMAGE_PIXEL);
            }
        }

        /// <summary>
        /// Set the button icon
        /// </summary>
        public Icon ButtonIcon
        {
            set
            {
                // A null Icon throws NullReferenceException here.
                Image btnImage = value.ToBitmap();
                buttonImage = ThumbNailExtraction(btnImage, IMAGE_PIXEL, IMAGE_PIXEL);
            }
        }

        /// <summary>
        /// Set/Get Button image
        /// </summary>
        public Image Image
        {
            get
            {
                return buttonImage;
            }
            set
            {
                // When the given image is larger than 50 pixels in either dimension it is disposed
                // and replaced by a thumbnail, so the caller must not use it afterwards. A smaller
                // image is stored as the same object.
                buttonImage = ThumbNailExtraction(value, IMAGE_PIXEL, IMAGE_PIXEL);
            }
        }
        
        #endregion ### - Define Properties - ###

        #region ### - Define private Methods - ###
        /// <summary>
        /// Convert icon
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>image</returns>
        private static Image ConvertIcon(string fileName)
        {
            // A relative path is resolved against the current working directory.
            string fileNameWithFullPath = Path.GetFullPath(fileName);
            if (!File.Exists(fileNameWithFullPath))
                return null;

            // The extension comparison ignores case, so ".ICO" is also treated as an icon. Any
            // other extension is loaded with Image.FromFile.
            if (!string.Equals(Path.GetExtension(fileNameWithFullPath), ICO_EXTN, System.StringComparison.OrdinalIgnoreCase))
                return Image.FromFile(fileNameWithFullPath);

            // The icon is disposed right after conversion, and only the bitmap is returned.
            Icon icon = new Icon(fileName);
            Image ico = icon.ToBitmap();

            // Dispose Icon
            icon.Dispose();

            return ico;
        }

        /// <summary>
        /// Resizes image size
        /// </summary>
        /// <param name="btnImage">Bounce button image</param>
        /// <param name="width">width</param>
        /// <param name="height">height</param>
        /// <returns>Image</returns>
        private static Image ThumbNailExtraction(Image btnImage, int width, int height)
        {
            if (btnImage == null)
                return null;

            Image thumbnail = btnImage;
            // Scaling happens when either dimension exceeds its limit. The non-short-circuit |
            // evaluates both comparisons, which does not change the result.
            if (btnImage.Width > width | btnImage.Height > height)
            {
                Image.GetThumbnailImageAbort myCallback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
                Size size = GetDimensions(width, height, btnImage.Width, btnImage.Height);
                thumbnail = btnImage.GetThumbnailImage(size.Width, size.Height, myCallback, System.IntPtr.Zero);
                // The source image is disposed only when a thumbnail replaces it.
                btnImage.Dispose();
            }
            return thumbnail;
        }

        /// <summary>
        /// Get size
        /// </summary>
        /// <param name="MaxWidth">Max width</param>
        /// <param name="MaxHeight">Max height</param>
        /// <param name="imgWidth">actual width</param>
        /// <param name="imgHeight">actual height</param>
        /// <returns>size</returns>
        private static Size GetDimensions(int MaxWidth, int MaxHeight, int imgWidth, int imgHeight)
        {
            int newheight = imgHeight;
            int newWidth = imgWidth;
            // Worked examples with a 50×50 limit: 100×40 gives ratio 0.5, and 40×0.5=20 fits, so
            // the result is 50×20. For 40×200, ratio 1.25 gives 250, which is too tall, so ratio
            // 0.25 gives 10×50.
            if (newheight <= MaxHeight && newWidth <= MaxWidth)
                return new Size(newWidth, newheight);

            float ratio = (float)MaxWidth / newWidth;
            if (newheight * ratio <= MaxHeight)
            {
                newheight = (int)(newheight * ratio);
                return new Size(MaxWidth, newheight);
            }

            ratio = (float)MaxHeight / newheight;
            newWidth = (int)(newWidth * ratio);
            return new Size(newWidth, MaxHeight);
        }

        /// <summary>
        /// Thumbnail to Image
        /// </summary>
        /// <returns>thumbnail to image</returns>
        private static bool ThumbnailCallback()
        {
            // GetThumbnailImage requires this callback, and returning false never asks it to
            // abort.
            return false;
        }
        #endregion ### - Define private Methods - ###
    }
}
