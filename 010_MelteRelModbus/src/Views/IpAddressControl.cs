using System.Windows.Controls;
using System.Windows.Input;

namespace MelteRel.Modbus.Views
{
    /// <summary>
    /// Dotted IPv4 address box of the IP settings views (Text is the address): digits and dots only.
    /// </summary>
    public class IpAddressControl : TextBox
    {
        public IpAddressControl()
        {
            MaxLength = 15;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (!char.IsDigit(c) && c != '.')
                {
                    e.Handled = true;
                }
            }
            base.OnPreviewTextInput(e);
        }
    }
}
