/*
 * Shows one device thumbnail along with a status icon and context-menu items that the owner
 * switches on and off. The picture comes either from a file path or from an in-memory GDI+ bitmap.
 * Both DtmImage and Image write the same image element, so whichever setter ran last decides what
 * is shown. Clicks and double-clicks on the inner button are re-raised as this control's own
 * events, with the thumbnail as source. Whether the status icon is visible and which picture it
 * shows are set by separate calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using MelteRel.Infrastructure.Libraries.UI;
using DrawingColor = System.Drawing.Color;
using DrawingBrush = System.Drawing.Brush;
using System.Windows.Interop;

namespace MelteRel.ApplicationBase.Common.WPFControls
{
    /// <summary>
    /// Interaction logic for WPFThumbNail.xaml
    /// </summary>
    public partial class WPFThumbNail : UserControl
    {

        #region PrivateMethods

        private System.Drawing.Bitmap image;
        private string dtmImagePath = string.Empty;
        #endregion


        #region Constructors

        public WPFThumbNail()
        {
            InitializeComponent();
        }

        #endregion

        #region PublicEventhandler

        public delegate void WPFThumbNailClickEvent(object source,RoutedEventArgs e);
        public delegate void WPFThumbNailDoubbleClickEvent(object sender,MouseButtonEventArgs e);

        public event WPFThumbNailClickEvent Click;
        public event WPFThumbNailDoubbleClickEvent MouseDoubleClick;
        #endregion



        #region PublicProperties

        /// <summary>
        /// An arbitrary object the owner attaches to the thumbnail. This control never reads it.
        /// </summary>
        public object DtmInfo { get; set; }
       
        public string DtmImage
        {
            
            // The path is always stored. A null or empty path leaves the current picture in place.
            // Otherwise new Uri(string) needs an absolute path or URI and throws on a relative
            // one.
            set
            {
                dtmImagePath = value;
                
                    if (String.IsNullOrEmpty(dtmImagePath) == false)
                    {
                        dtmImage.Source = new BitmapImage(new Uri(dtmImagePath));
                    }
                
            
                
            }

            get
            {
                return dtmImagePath;
            }

        }

        /// <summary>
        /// Collapsed also frees the icon's layout space, which Hidden would keep.
        /// </summary>
        public void ShowConnectionStatus(bool value)
        {
            this.statusImage.Visibility = value ? Visibility.Visible : Visibility.Collapsed;


        }

        #endregion


        #region PrivateEventHandler

        /// <summary>
        /// This changes only the icon's picture. Whether the icon shows at all is left to
        /// ShowConnectionStatus.
        /// </summary>
        public void SetDeviceAvailabilityState(bool state)
        {
            if (state == true)
            {
                statusImage.Source = new BitmapImage(new Uri("pack://application:,,,/ApplicationBase.Common;component/Resources/In-network.png", UriKind.Absolute));
            }
            else
            {
                statusImage.Source = new BitmapImage(new Uri("pack://application:,,,/ApplicationBase.Common;component/Resources/Not-in-network.png", UriKind.Absolute));
            }
        }

        public System.Drawing.Bitmap Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                // A null bitmap is stored but keeps the previous picture on screen.
                if (image != null)
                {
                    // The GDI+ bitmap is converted through an HBITMAP handle into a WPF
                    // BitmapSource at full size.
                    dtmImage.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(image.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
            }
        }

        /// <summary>
        /// This string property hides the inherited FrameworkElement.ToolTip, so setting it through
        /// this type shows no WPF tooltip.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// The thumbnail, not the inner button, is passed as the source.
        /// </summary>
        private void btnThumbNail_Click(object sender, RoutedEventArgs e)
        {

            if (Click != null)
                Click(this, e);      
           
        }

        private void btnThumbNail_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (MouseDoubleClick != null)
                MouseDoubleClick(this, e);
            return;
        }

        /// <summary>
        /// Holds the pointer position at the last preview mouse press, relative to the root
        /// element.
        /// </summary>
        Point startPoint;
        
        private void PreviewOnMouseBtnDown(object sender, MouseButtonEventArgs e)
        {
            startPoint = e.GetPosition(null);
        }

        private void PreviewOnMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void WPFThumbNail_OnDrop(object sender, DragEventArgs e)
        {
        }

        #endregion

        public void SetLocateDeviceMenuState(bool state)
        {
            Locate_Device.IsEnabled = state;
        }
        public void SetMatchDTMMenuState(bool state)
        {
            Match_DTM.IsEnabled = state;
        }
        /// <summary>
        /// Disables three entries and leaves Locate_Device alone, so SetLocateDeviceMenuState still
        /// controls it.
        /// </summary>
        public void SetMenuStateForTeSysDevice()
        {
            Match_DTM.IsEnabled = false;
            Identify_Device.IsEnabled = false;
            Open_New.IsEnabled = false;
        }

    }
}
