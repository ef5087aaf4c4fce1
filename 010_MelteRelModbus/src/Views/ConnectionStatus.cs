/*
 * Connection states, including the transient Connecting and Cancelling alongside the final
 * outcomes.
 */
namespace MelteRel.Modbus.Views
{
    public enum ConnectionStatus
    {
        Connecting,
        Cancelled,
        ConnectionOK,
        ConnectionNOK,
        Cancelling
    }
}
