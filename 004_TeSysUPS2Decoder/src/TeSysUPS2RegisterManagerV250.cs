/*
 * Reads the 224-register layout from offset 4, using the first 224 lines of the shared address
 * resource. Fallbacks read the file's tail. The base type is 16 bytes from the end, and the
 * control unit name is eight bytes starting 24 from the end. The module type is 12 bytes from the
 * end, and a control unit version number sits in the last four bytes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.IO;

namespace TeSysUPS2Decoder
{
   class TeSysUPS2RegisterManagerV250 : TeSysUPS2RegisterManager
   {
      private const string EMBEDDED_RESOURCE_NAME = "TeSysUPS2Decoder.TeSysUPS2RegisterSet.dat";

      private const int NUMBER_OF_REGISTER = 224;
      private byte[] data;

      public override bool IsValidFile(byte[] data)
      {
         this.data = data;
         // The registers need 4 + 224 × 4 = 900 bytes, within the 935-byte minimum. The array is
         // kept for the tail reads.
         return (data.Length >= 935);
      }

       public override void ReadRegisterlist(byte[] data)
       {
           int offset = 4;
           UInt32 registerValue;
           foreach (int registerAddress in GetTeSysUPS2RegAddressList())
           {
               registerValue = BitConverter.ToUInt32(data, offset);
               // unchecked keeps the bit pattern, so a stored 0xFFFFFFFF reads back as -1.
               this.teSysUPS2RegisterInfoList.Add(new TeSysUPS2RegisterInfo(registerAddress, unchecked((int)registerValue)));
               offset = offset + 4;
           }
       }

       protected override string ReadBaseReference()
       {
          this.baseReference = base.ReadBaseReference();
          if (!GetSupportedBaseReferenceList().Contains(this.baseReference))
          {
             int baseReferenceEnum = BitConverter.ToInt32(data, (data.Length - 16));
             // The value is cast to TeSysUPS2BaseType, and undefined values print as their digits,
             // so 7 gives '7'.
             this.baseReference = ((TeSysUPS2BaseType)baseReferenceEnum).ToString();
          }
          return this.baseReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitReference()
       {
          this.controlUnitReference = base.ReadControlUnitReference();
          if (!GetSupportedControlUnitReferenceList().Contains(this.controlUnitReference))
          {
             // For a 935-byte file this decodes bytes 911 to 918 as UTF-8.
             this.controlUnitReference = Encoding.UTF8.GetString(data, data.Length - 24, 8);
          }
          this.controlUnitReference = this.controlUnitReference.Replace("x", "X");
          return this.controlUnitReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitVersion()
       {
          this.controlUnitVersion = base.ReadControlUnitVersion();
          if (!GetSupportedControlUnitVersionList().Contains(this.controlUnitVersion))
          {
               // Only this layout reads a version from the file. An unlisted version such as V1.x
               // becomes 'V' plus the last four bytes as an integer, so 33 gives 'V33'.
               int versionValue = BitConverter.ToInt32(data, (data.Length - 4));
               this.controlUnitVersion = "V" + versionValue.ToString(CultureInfo.InvariantCulture);
          }
          return this.controlUnitVersion.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadModelReference()
       {
           this.modelReference = base.ReadModelReference();
           if (!GetSupportedModelReferenceList().Contains(this.modelReference)
               || this.modelReference.Equals(TeSysUPS2ModuleType.empty.ToString()))
           {
               int moduleTypeEnum = BitConverter.ToInt32(data, (data.Length - 12));
               this.modelReference = ((TeSysUPS2ModuleType)moduleTypeEnum).ToString();
           }
           return this.modelReference;
       }

      private static List<int> GetTeSysUPS2RegAddressList()
      {
         List<int> teSysUPS2RegAddressList = new List<int>();
         Assembly assm = Assembly.GetExecutingAssembly();
         using (StreamReader sr = new StreamReader(assm.GetManifestResourceStream(EMBEDDED_RESOURCE_NAME)))
         {
            for (int i = 0; i < NUMBER_OF_REGISTER; i++)
            {
               // A missing line makes Parse throw, and the validator catches that.
               int registerAddress = Int32.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
               teSysUPS2RegAddressList.Add(registerAddress);
            }
         }
         return teSysUPS2RegAddressList;
      }
   }
}
