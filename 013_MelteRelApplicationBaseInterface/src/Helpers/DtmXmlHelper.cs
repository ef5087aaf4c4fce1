using System;
using System.Text;

namespace MelteRel.ApplicationBase.Interface.Helpers
{
    //Internal class, general purpose class. Provides methods to be used by MelteRel and the other ApplicationBase* libraries.
    internal static class DtmXmlHelper
    {
        /// <summary>
        /// This method returns a string representation of the FDT data type corresponding to the
        /// type passed to it. If no type is found "dtmSpecific" will be returned.
        /// </summary>
        /// <param name="type">The type to convert</param>
        /// <returns>The string representation of the FDT data type</returns>
        public static string GetDataTypeLocalToFDT(Type type)
        {
            // Fallback for any type not listed below.
            Data.FdtDataType dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.dtmSpecific; // just in case

            if (type == typeof(int))
            {
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.@int;
            }
            else if (type == typeof(float))
            {
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.@float;
            }
            else if (type == typeof(double))
            {
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.@double;
            }
            else if (type == typeof(DateTime))
            {
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.dateAndTime;
            }
            else if (type == typeof(byte))
            {
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.@byte;
            }
            else if (type == typeof(string))
            {
                // string maps to packedAscii, not ascii. Mapping back still yields string.
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.packedAscii;
            }
            else if (type == typeof(short))
            {
                // short shares the int FDT type, so converting back gives int and widens the
                // value.
                dataType = MelteRel.ApplicationBase.Interface.Data.FdtDataType.@int;
            }

            return dataType.ToString();
        }

        /// <summary>
        /// This method returns the closest type corresponding to the string representation of the type
        /// of data passed to it.
        /// </summary>
        /// <param name="fdtDataType">The string representation of the data type</param>
        /// <returns>The type corresponding to that string</returns>
        public static Type GetDataTypeFDTtoLocal(string fdtDataType)
        {
            Type returnType = null;

            // Enum.IsDefined matches names case-sensitively and throws ArgumentNullException for
            // null. Unknown names return null.
            if (!Enum.IsDefined(typeof(Data.FdtDataType), fdtDataType))
                return null;

            // Defined types without a case here (e.g. unsigned, index, binary, structured) leave
            // returnType null.
            switch ((MelteRel.ApplicationBase.Interface.Data.FdtDataType)Enum.Parse(typeof(MelteRel.ApplicationBase.Interface.Data.FdtDataType), fdtDataType))
            {
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@int:
                    returnType = typeof(int);
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@float:
                    returnType = typeof(float);
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.ascii:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.packedAscii:
                    returnType = typeof(string);
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@double:
                    returnType = typeof(double);
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@byte:
                    returnType = typeof(byte);
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.date:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.time:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.dateAndTime:
                    returnType = typeof(DateTime);
                    break;
            }

            return returnType;
        }

        /// <summary>
        /// Returns a FDT variant of the data.
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="value"></param>
        /// <returns>A string containing the data as part of a variant element.</returns>
        public static string GetWrappedVariant(Data.FdtDataType dataType, string value)
        {
            StringBuilder sb = new StringBuilder();
            
            sb.Append(@"<fdt:Variant ");
            sb.Append(@"xmlns:fdt='x-schema:FDTDataTypesSchema.xml'");
            sb.Append(@" dataType = '" + dataType.ToString() + "'>");

            switch (dataType)
            {
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@byte:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@float:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@double:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.@int:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.unsigned:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.index:
                    // The value is inserted as-is, so it must already be valid inside a
                    // single-quoted XML attribute.
                    sb.Append(@"<fdt:NumberData number = '" + value + @"'/>");
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.ascii:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.packedAscii:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.password:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.bitString:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.hexString:
                    sb.Append(@"<fdt:StringData string = '" + System.Security.SecurityElement.Escape(value) + @"'/>");
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.date:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.time:
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.dateAndTime:
                    sb.Append(@"<fdt:TimeData time = '" + value + @"'/>");
                    break;
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.binary:
                    sb.Append(@"<fdt:BinaryVariable binData = '" + value + @"'/>");
                    break;
                // A structured type gets an empty Variant element, as does any type not listed
                // here.
                case MelteRel.ApplicationBase.Interface.Data.FdtDataType.structured:
                    break;
            }
            sb.Append(@"</fdt:Variant>");
            return sb.ToString();
        }
    }
}
