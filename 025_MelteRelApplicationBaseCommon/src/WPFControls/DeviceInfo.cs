/*
 * A plain holder pairing a hover adorner with its tooltip text.
 */
namespace MelteRel.ApplicationBase.Common.WPFControls
{
    internal class DeviceInfo
    {
        public HoverAdorner Adorner;
        public string toolTipString;
    }
}
