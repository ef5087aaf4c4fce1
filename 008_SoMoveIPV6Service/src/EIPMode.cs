/*
 * Lists how a device obtains its IPv4 address: fixed values, BOOTP or DHCP.
 */
namespace SoMoveIPV6Service
{
    [System.Runtime.Serialization.DataContract]
    public enum EIPMode
    {
        [System.Runtime.Serialization.EnumMember]FIXED = 0,
        [System.Runtime.Serialization.EnumMember]BOOTP = 1,
        [System.Runtime.Serialization.EnumMember]DHCP = 2,

    }
}
