// The program's main window, which MelteRelLightApplication shows (named there, defined nowhere):
// the maker's shell window (menus, tool strip, status strip, workspace) as it stands.
using ZallanexElectric.Cet.Shell;

namespace MelteRel.Launcher
{
    public class MelteRelShell : ShellForm
    {
    }
}
