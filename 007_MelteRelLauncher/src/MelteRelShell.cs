// The program's main window, which MelteRelLightApplication shows (named there, defined nowhere):
// the maker's shell window (menus, tool strip, status strip, workspace). It sets the screen's scale
// against the 96 DPI the views were laid out for, which views scale themselves by (024 StartPage,
// 010 SettingsHost read Util.Factor; nothing else sets it).
using System.Drawing;
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface;
using ZallanexElectric.Cet.Shell;

namespace MelteRel.Launcher
{
    public class MelteRelShell : ShellForm
    {
        public MelteRelShell()
        {
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Util.Factor = AutoScaleFactor;
        }
    }
}
