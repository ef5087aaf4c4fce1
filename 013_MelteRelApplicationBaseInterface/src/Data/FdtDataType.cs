/*
 * Names FDT data types as an enum and gathers data-holder names, each prefixed with "fdt:", as
 * string constants; IDeviceBase.WriteData takes one of each to describe the data it writes.
 */
namespace MelteRel.ApplicationBase.Interface.Data
{
    public enum FdtDataType
    {
        /// <summary>
        /// Members named after C# keywords, such as byte and int, need the @ prefix to be valid
        /// identifiers.
        /// </summary>
        @byte,
        @float,
        @double,
        @int,
        unsigned,
        enumerator,
        bitEnumerator,
        index,
        ascii,
        packedAscii,
        password,
        bitString,
        hexString,
        date,
        time,
        dateAndTime,
        duration,
        binary,
        structured,
        dtmSpecific
    }

    public static class FdtDataTypeHolders
    {
        public const string NumberData = "fdt:NumberData";
        public const string StringData = "fdt:StringData";
        public const string TimeData = "fdt:TimeData";
        public const string EnumeratorVariable = "fdt:EnumeratorVariable";
        public const string BitEnumeratorVariable = "fdt:BitEnumeratorVariable";
        public const string BinaryVariable = "fdt:BinaryVariable";
        public const string StructuredVariable = "fdt:StructuredVariable";
    }
}
