/*
 * Names seven message box buttons, with explicit values from zero to six.
 */
namespace MelteRel.ApplicationBase.Common.Views
{
    public enum MessageBoxButton
    {
        OK = 0,
        Yes = 1,
        No = 2,
        Cancel = 3,
        Abort = 4,
        Retry = 5,
        Ignore = 6
    }
}
