using System;
using System.Drawing;
using System.Xml.Serialization;

namespace MelteRel.ApplicationBase.Interface.Helpers
{
    /// <summary>
    /// This class provides information about the progress of a certain process
    /// </summary>
    public class ProgressInformation
    {
        #region Properties

        string message;
        /// <summary>
        /// Progress is not range-checked; 0 to 100 is up to the caller.
        /// </summary>
        int progress;

        /// <summary>
        /// Returns the message
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Returns the progress in integer (percent)
        /// </summary>
        public int Progress
        {
            get
            {
                return progress;
            }

            set
            {
                progress = value;
            }
        }
        #endregion
    }


    /// <summary>
    /// This class provides all information necessary to update a status bar and/or display a tool tip.
    /// </summary>
    public class StatusInformation
    {
        string displayInformation;
        Image image;
        string tooltipInformation;
        /// <summary>
        /// Defaults to FontStyle.Regular, since no constructor sets it.
        /// </summary>
        FontStyle fontStyle;
        Color foregroundColor = Color.Black;
        /// <summary>
        /// Default constructor for this class
        /// </summary>
        public StatusInformation()
            : this(string.Empty, null, string.Empty, Color.Black)
        {           
        }
        /// <summary>
        /// Instantiates an instance of this class with given text and ToolTip text
        /// </summary>
        /// <param name="text"></param>
        /// <param name="tooltipText"></param>
        public StatusInformation(string text, string tooltipText)
            : this(text, null, tooltipText, Color.Black)
        {
            
        }

        /// <summary>
        /// Instantiates an instance of this class with the given text
        /// </summary>
        /// <param name="text"></param>
        public StatusInformation(string text)
            : this(text, null, string.Empty, Color.Black)
        {
            
        }

        /// <summary>
        /// Instantiates an instance of this class with given text 
        /// and image. The image passed can be an icon or an image.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        public StatusInformation(string text, object image)
            : this(text, image, string.Empty, Color.Black)
        {
        }

        /// <summary>
        /// Instantiates an instance of this class with all properties
        /// The image passed can be an icon or an image.
        /// /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="tooltip"></param>
        public StatusInformation(string text, Object image, string tooltip)
            : this(text, image, tooltip, Color.Black)
        {
        }

        /// <summary>
        /// Instantiates an instance of this class with all properties
        /// The image passed can be an icon or an image.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="tooltip"></param>
        public StatusInformation(string text, Object image, string tooltip, Color color)
        {
            displayInformation = text;

            // An Icon is converted to a Bitmap. Any object that is neither an Icon nor an Image
            // leaves no image, without an error.
            if (null != image)
            {
                if (image is Icon)
                {
                    // ToBitmap creates a new bitmap held by this object. The icon itself stays
                    // with the caller.
                    this.image = (image as Icon).ToBitmap(); 
                }
                else if (image is Image)
                {
                    this.image = image as Image;
                }
                else
                {
                    this.image = null;
                }
            }
            tooltipInformation = tooltip;
            foregroundColor = color;
        }

        /// <summary>
        /// Instantiates an instance of this class with all properties
        /// </summary>
        /// <param name="text"></param>
        /// <param name="icon"></param>
        /// <param name="tooltip"></param>
        public StatusInformation(string text, Icon icon, string tooltip, Color color)
        {
            // A null image argument binds to this overload rather than the object one, because
            // Icon is the more specific type.
            displayInformation = text;

            if (null != icon)
            {
                image = icon.ToBitmap();
            }
            tooltipInformation = tooltip;
            foregroundColor = color;
        }

      /// <summary>
      /// Gets or sets the font style of displayInformation 
      /// </summary>
      public FontStyle FontStyle
      {
         get { return fontStyle; }
         set { fontStyle = value; }
      }
        /// <summary>
        /// Gets or sets the text color property of displayInformation 
        /// </summary>
        public System.Drawing.Color ForegroundColor
        {
            get { return foregroundColor; }
            set { foregroundColor = value; }
        }

        /// <summary>
        /// Gets or sets the text to display
        /// </summary>
        public string DisplayInformation
        {
            get
            {
                return displayInformation;
            }

            set
            {
                displayInformation = value;
            }
        }

        /// <summary>
        /// Gets or sets the image
        /// </summary>
        public Image Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip information to display
        /// </summary>
        public string TooltipInformation
        {
            get
            {
                return tooltipInformation;
            }

            set
            {
                tooltipInformation = value;
            }
        }
    }

}
