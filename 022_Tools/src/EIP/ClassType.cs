using System;

namespace Tools.EIP
{
    /// <summary>
    /// Transport classes a connection supports; combined with '|'.
    /// </summary>
    [Flags]
    public enum ClassType
    {
        Class1 = 1,
        Class2 = 2,
    }
}
