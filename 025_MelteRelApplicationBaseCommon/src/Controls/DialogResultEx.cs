/*
 * Names five dialog outcomes; None comes first, so it equals zero.
 */
using System.Windows.Forms;

namespace MelteRel.ApplicationBase.Common.Controls
{
    public enum DialogResultEx
    {
        None,
        Import,
        Export,
        Save,
        Open
    }
}
