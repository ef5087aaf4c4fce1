/*
 * Reads the 223-register layout from offset 4, using the first 223 lines of the shared address
 * resource. Topology values the registers cannot supply come from the file's tail. The base type
 * is an integer 12 bytes from the end, and the control unit name is eight bytes starting 20 from
 * the end. The module type is an integer 8 bytes from the end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.IO;

namespace TeSysUPS2Decoder
{
   class TeSysUPS2RegisterManagerV210 : TeSysUPS2RegisterManager
   {
      private const string EMBEDDED_RESOURCE_NAME = "TeSysUPS2Decoder.TeSysUPS2RegisterSet.dat";

      private const int NUMBER_OF_REGISTER = 223;
      private byte[] data;

      public override bool IsValidFile(byte[] data)
      {
         this.data = data;
         // The registers need 4 + 223 × 4 = 896 bytes. The array is kept for the tail reads in the
         // Read* overrides.
         return (data.Length >= 900);
      }

       public override void ReadRegisterlist(byte[] data)
       {
           int offset = 4;
           UInt32 registerValue;
           foreach (int registerAddress in GetTeSysUPS2RegAddressList())
           {
               registerValue = BitConverter.ToUInt32(data, offset);
               // unchecked keeps the bit pattern, so values above int.MaxValue become negative.
               this.teSysUPS2RegisterInfoList.Add(new TeSysUPS2RegisterInfo(registerAddress, unchecked((int)registerValue)));
               offset = offset + 4;
           }
       }

       protected override string ReadBaseReference()
       {
          this.baseReference = base.ReadBaseReference();
          if (!GetSupportedBaseReferenceList().Contains(this.baseReference))
          {
             int baseReferenceEnum = BitConverter.ToInt32(data, (data.Length - 12));
             // Values 0 to 3 give the TeSysUPS2BaseType name. For example, 1 gives 'Starter' in
             // the field and 'STARTER' as the return, while any other value gives its digits.
             this.baseReference = ((TeSysUPS2BaseType)baseReferenceEnum).ToString();
          }
          return this.baseReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitReference()
       {
          this.controlUnitReference = base.ReadControlUnitReference();
          if (!GetSupportedControlUnitReferenceList().Contains(this.controlUnitReference))
          {
             this.controlUnitReference = Encoding.UTF8.GetString(data, data.Length - 20, 8);
          }
          this.controlUnitReference = this.controlUnitReference.Replace("x", "X");
          return this.controlUnitReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitVersion()
       {
          this.controlUnitVersion = base.ReadControlUnitVersion();
          if (!GetSupportedControlUnitVersionList().Contains(this.controlUnitVersion))
          {
             // No tail value is read here: any unlisted version, such as V1.x, becomes V2.
             this.controlUnitVersion = "V2";
          }
          return this.controlUnitVersion.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadModelReference()
       {
           this.modelReference = base.ReadModelReference();
           if (!GetSupportedModelReferenceList().Contains(this.modelReference)
               || this.modelReference.Equals(TeSysUPS2ModuleType.empty.ToString()))
           {
               int moduleTypeEnum = BitConverter.ToInt32(data, (data.Length - 8));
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
               int registerAddress = Int32.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
               teSysUPS2RegAddressList.Add(registerAddress);
            }
         }
         return teSysUPS2RegAddressList;
      }
   }
}
