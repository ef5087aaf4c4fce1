/*
 * Gradient directions: horizontal, vertical, the two diagonals, and None for no gradient.
 */
namespace MelteRel.Modbus.Views
{
    public enum LinearGradientMode
    {
        Horizontal,
        Vertical,
        ForwardDiagonal,
        BackwardDiagonal,
        None
    }
}
