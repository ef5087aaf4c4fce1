/*
 * Raises one Click event from both edit buttons, passing a fixed string instead of the button as
 * the source so a subscriber can tell which was pressed.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic for CommunicationInfoEth.xaml
    /// </summary>
    public partial class CommunicationInfoEth : UserControl
    {
        public delegate void EditIPAddressClickEvent(object source, RoutedEventArgs e);

        public event EditIPAddressClickEvent Click;

        public CommunicationInfoEth()
        {
            InitializeComponent();
        }

        private void BtnEmbEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Nothing is raised when no handler is attached; "Embeded" marks the first button and
            // "Option" the second.
            if(Click != null)
                Click("Embeded", e);
        }

        private void BtnAdvEdit_OnClick(object sender, RoutedEventArgs e)
        {
            if (Click != null)
                Click("Option", e);
        }
    }
}
