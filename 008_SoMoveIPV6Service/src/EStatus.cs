/*
 * Defines the device states that GetDeviceStatus reports over the service contract, and pins each
 * member to an explicit number from 0 to 3.
 */
using System.ServiceModel;
using System.Runtime.Serialization;

namespace SoMoveIPV6Service
{
    [System.Runtime.Serialization.DataContract]
    public enum EStatus
    {
        [System.Runtime.Serialization.EnumMember] DISCONNECTED = 0,
        [System.Runtime.Serialization.EnumMember] READY = 1,
        [System.Runtime.Serialization.EnumMember] FAULTY = 2,
        [System.Runtime.Serialization.EnumMember] UPDATE = 3,
    }
}
