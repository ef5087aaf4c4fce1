using System.Windows.Controls;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic for CommunicationInfo.xaml
    /// </summary>
    public partial class CommunicationInfo : UserControl
    {
        /// <summary>
        /// This view only shows labels, and their values are set from outside the control.
        /// </summary>
        public CommunicationInfo()
        {
            InitializeComponent();
        }
    }
}
