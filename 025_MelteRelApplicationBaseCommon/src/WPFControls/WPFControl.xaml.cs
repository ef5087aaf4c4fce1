/*
 * A WPF "learn more" button that re-raises its inner click as a one-argument ButtonClicked event,
 * and only when a handler is attached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using MelteRel.Infrastructure.Libraries.UI;
using DrawingColor = System.Drawing.Color;
using DrawingBrush = System.Drawing.Brush;
using System.Windows.Interop;

namespace MelteRel.ApplicationBase.Common.WPFControls
{
    public partial class LearnMoreButton : UserControl
    {
        #region Constructors

        public LearnMoreButton()
        {
            InitializeComponent();
        }

        #endregion

        #region PublicEventhandler



        public delegate void ButtonClickedEventHandler(object sender);


        public event ButtonClickedEventHandler ButtonClicked;
        #endregion
        #region PrivateEventHandler

        private void btnLearnMore_Click(object sender, RoutedEventArgs e)
        {
            // Copying the delegate first means a handler removed between the check and the call
            // cannot leave a null to invoke.
            ButtonClickedEventHandler handler = ButtonClicked;
            if (handler != null)
            {
                // The sender is the clicked element, not this control.
                handler(sender);
            }
        }

        #endregion
    }
}
