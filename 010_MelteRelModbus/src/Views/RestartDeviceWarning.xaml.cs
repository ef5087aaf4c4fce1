/*
 * WPF content of the restart confirmation. Each button writes OK or Cancel into the hosting view
 * through the presenter and then closes it. RestartWarningDialog assigns the presenter field when
 * its own presenter is injected, and it must be set before either button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Interaction logic for RestartDeviceWarning.xaml
    /// </summary>
    public partial class RestartDeviceWarning : UserControl
    {
        internal RestartWarningDialogPresenter presenter;

        public RestartDeviceWarning()
        {
            InitializeComponent();
        }

        private void btnContinue_Click(object sender, RoutedEventArgs e)
        {
            presenter.View.DialogResult = System.Windows.Forms.DialogResult.OK;
            presenter.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            presenter.View.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            presenter.Close();
        }
    }
}
