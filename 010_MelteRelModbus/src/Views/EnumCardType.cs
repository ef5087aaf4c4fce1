/*
 * Names two card kinds, EMBEDED and OPTION, with default ordinals 0 and 1.
 */
namespace MelteRel.Modbus.Views
{
    public enum EnumCardType
    {
        EMBEDED,
        OPTION
    }
}
