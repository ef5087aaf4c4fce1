/*
 * Code-behind for an ellipse button user control that re-raises the inner button's click as its
 * own ButtonClicked event.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelteRel.ApplicationBase.Common.WPFControls
{
    /// <summary>
    /// Interaction logic for ElipeButton.xaml
    /// </summary>
    public partial class ElipeButton : UserControl
    {
        public delegate void ButtonClickedEventHandler(object sender);
        public event ButtonClickedEventHandler ButtonClicked;
        
        public ElipeButton()
        {
            InitializeComponent();
        }

        private void btnSurvey_Click(object sender, RoutedEventArgs e)
        {
            // Copied to a local first so a handler removed after the null check cannot cause a
            // null call; the inner button is passed on as sender.
            ButtonClickedEventHandler handler = ButtonClicked;
            if (handler != null)
            {
                handler(sender);
            }
        }
    }
}
