/*
 * Contract for a communication settings dialog: callers set or read its connection point and read
 * its DialogResult.
 */
using System.Windows.Forms;
using MelteRel.ApplicationBase.Interface.ProjectManagement;

namespace MelteRel.Modbus.Views
{
    public interface ICommSettingsDialog
    {
        DialogResult DialogResult { get; }            
        IConnectionPoint ConnectionPoint { get; set; }
    }
}
