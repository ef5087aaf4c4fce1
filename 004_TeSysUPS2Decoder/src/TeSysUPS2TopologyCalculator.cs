/*
 * Derives topology strings from a register list by looking up fixed addresses. The base comes from
 * 80 and 81, and the control unit reference from 75 and 64 to 69. The control unit version comes
 * from 76, the model reference from 50 to 55 and the model version from 62. Missing addresses read
 * as 0, giving an empty base, 'empty' references and version V1.x. Text fields hold two characters
 * per register: bits 8 to 15 first, then bits 0 to 7.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TeSysUPS2Decoder
{
   static class TeSysUPS2TopologyCalculator
   {
      private const string BASE_LUS12 = "LUS12";
      private const string BASE_LUS32 = "LUS32";
      private const string BASE_LUB12 = "LUB12";
      private const string BASE_LUB32 = "LUB32";

      private const string CONTROLLER_LUCA = "LUCA";
      private const string CONTROLLER_LUCB = "LUCB";

      private const string CONTROLUNIT_VERSION_3_3 = "V3.3";
      private const string CONTROLUNIT_VERSION_3_2 = "V3.2";
      private const string CONTROLUNIT_VERSION_1_X = "V1.x";

      private const string INVARIANT_EMPTY_ITEM = "empty";

      public static string GetBaseReference(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList)
      {
         string baseReference = string.Empty;
         int rating = ReadRegisterValue(teSysUPS2RegisterInfoList, 80);
         int voltage = ReadRegisterValue(teSysUPS2RegisterInfoList, 81);

         // Only these four rating and voltage pairs name a base. For example, rating 8 with
         // voltage 320 gives LUB32, and any other pair leaves the string empty.
         if (rating == 4 && voltage == 120)
            baseReference = BASE_LUS12;
         if (rating == 4 && voltage == 320)
            baseReference = BASE_LUS32;
         if (rating == 8 && voltage == 120)
            baseReference = BASE_LUB12;
         if (rating == 8 && voltage == 320)
            baseReference = BASE_LUB32;

         return baseReference;
      }

      public static string GetControlUnitReference(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList)
      {
         string controlUnitReference = string.Empty;
         int register75 = ReadRegisterValue(teSysUPS2RegisterInfoList, 75);

         // Codes 2 and 4 give fixed family names; only 16 reads a name from registers 64 to 69,
         // and any other code ends as 'empty'.
         if (register75 == 2)
            controlUnitReference = CONTROLLER_LUCA;
         else if (register75 == 4)
            controlUnitReference = CONTROLLER_LUCB;
         else if (register75 == 16)
         {
            for (int reg = 64; reg <= 69; reg++)
            {
               uint register = unchecked((uint)ReadRegisterValue(teSysUPS2RegisterInfoList, reg));
               byte mostSigByte = GetMostSignificantByte(register);
               byte leastSigByte = GetLeastSignificantByte(register);

               // For example, a register holding 0x4C55 adds 'LU', so six registers give up to
               // twelve characters.
               controlUnitReference = controlUnitReference + char.ConvertFromUtf32(mostSigByte) + char.ConvertFromUtf32(leastSigByte);
            }
            // The text ends at the first NUL character, so unused trailing registers drop out.
            if (controlUnitReference.Contains("\0"))
            {
                controlUnitReference = controlUnitReference.Substring(0, controlUnitReference.IndexOf("\0"));
            }
         }

         if (string.IsNullOrEmpty(controlUnitReference))
         {
            controlUnitReference = INVARIANT_EMPTY_ITEM;
         }

         return controlUnitReference;
      }

      public static string GetControlUnitVersion(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList)
      {
         string version = string.Empty;
         int register76 = ReadRegisterValue(teSysUPS2RegisterInfoList, 76);

         // For example, 31500 gives V3.2 and 29999 gives V1.x.
         if (register76 >= 33000)
            version = CONTROLUNIT_VERSION_3_3;
         else if (register76 >= 30000)
            version = CONTROLUNIT_VERSION_3_2;
         else
            version = CONTROLUNIT_VERSION_1_X;

         return version;
      }

      public static string GetModelReference(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList)
      {
         string moduleType = string.Empty;

         for (int reg = 50; reg <= 55; reg++)
         {
            uint register = unchecked((uint)ReadRegisterValue(teSysUPS2RegisterInfoList, reg));
            byte mostSigByte = GetMostSignificantByte(register);
            byte leastSigByte = GetLeastSignificantByte(register);

            moduleType = moduleType + char.ConvertFromUtf32(mostSigByte) + char.ConvertFromUtf32(leastSigByte);
         }
         // Whitespace is trimmed first and NULs second, so a space sitting just before trailing
         // NULs remains.
         moduleType = moduleType.Trim().Trim('\0');
         if (string.IsNullOrEmpty(moduleType))
         {
            moduleType = INVARIANT_EMPTY_ITEM;
         }

         return moduleType;
      }

      public static string GetModelVersion(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList)
      {
         string version = string.Empty;
         string moduleVersion = ReadRegisterValue(teSysUPS2RegisterInfoList, 62).ToString(CultureInfo.InvariantCulture);

         // Only the first two digits are used: 25 gives V2.5, 123 gives V1.2, and a single digit
         // such as 7 gives an empty string.
         if(moduleVersion.Length >= 2)
         {
            string majorVersion = moduleVersion.Substring(0, 1);
            string minorVersion = moduleVersion.Substring(1, 1);
            version = "V" + majorVersion + "." + minorVersion;
         }

         return version;
      }

      private static int ReadRegisterValue(List<TeSysUPS2RegisterInfo> teSysUPS2RegisterInfoList, int registerAddress)
      {
         // A linear search returns the first entry with the address; later entries with the same
         // address are ignored.
         foreach (TeSysUPS2RegisterInfo ps2RegInfo in teSysUPS2RegisterInfoList)
         {
            if (ps2RegInfo.Address == registerAddress)
            {
               return ps2RegInfo.Value;
            }
         }
         return 0;
      }

      private static byte GetMostSignificantByte(uint code)
      {
         byte mostSigByte;
         // Takes bits 8 to 15 and drops higher bits, so 0x12344C55 gives 0x4C.
         UInt16 shiftedCode = (UInt16)(code >> 8);
         mostSigByte = (byte)((shiftedCode) & 0xFF);

         return mostSigByte;
      }

      private static byte GetLeastSignificantByte(uint code)
      {
         byte leastSigByte = (byte)((code) & 0xFF);
         return leastSigByte;
      }
   }
}
