/*
 * A flags enum with power-of-two values, so contexts combine bitwise; for example, Topology|Online
 * is 5.
 */
#region Using Directives
using System;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    [Flags]
    public enum OperationContext
    {
        None = 0,
        Topology = 1,
        Naming = 2,
        Online =4,
        DTM = 8
    }
}
