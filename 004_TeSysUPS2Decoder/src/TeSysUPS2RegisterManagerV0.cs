/*
 * Reads the smallest layout: 196 register values from offset 4, with addresses taken from the
 * first 196 lines of an embedded resource. When a derived topology value is not in its supported
 * list, fixed defaults are used instead. The control unit reference instead falls back to eight
 * bytes near the end of the file.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.IO;

namespace TeSysUPS2Decoder
{
   class TeSysUPS2RegisterManagerV0 : TeSysUPS2RegisterManager
   {
      private const string EMBEDDED_RESOURCE_NAME = "TeSysUPS2Decoder.TeSysUPS2RegisterSet.dat";

      private const int NUMBER_OF_REGISTER = 196;
      private byte[] data;

      /// <summary>
      /// The array is kept for the later tail read in ReadControlUnitReference. The register reads
      /// need 4 + 196 × 4 = 788 bytes, which the 807-byte minimum covers.
      /// </summary>
      public override bool IsValidFile(byte[] data)
      {
         this.data = data;
         return (data.Length >= 807);
      }

       public override void ReadRegisterlist(byte[] data)
       {
           int offset = 4;
           UInt32 registerValue;
           foreach (int registerAddress in GetTeSysUPS2RegAddressList())
           {
               registerValue = BitConverter.ToUInt32(data, offset);
               // unchecked keeps the bit pattern, so 0xFFFFFFFF is stored as -1.
               this.teSysUPS2RegisterInfoList.Add(new TeSysUPS2RegisterInfo(registerAddress, unchecked((int)registerValue)));
               offset = offset + 4;
           }
       }

       protected override string ReadBaseReference()
       {
          this.baseReference = base.ReadBaseReference();
          if (!GetSupportedBaseReferenceList().Contains(this.baseReference))
          {
             // The field keeps 'Protector'; only the returned copy is uppercased.
             this.baseReference = TeSysUPS2BaseType.Protector.ToString();
          }
          return this.baseReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitReference()
       {
          this.controlUnitReference = base.ReadControlUnitReference();
          if (!GetSupportedControlUnitReferenceList().Contains(this.controlUnitReference))
          {
             // For an 807-byte file this decodes bytes 795 to 802 as UTF-8.
             this.controlUnitReference = Encoding.UTF8.GetString(data, data.Length - 12, 8);
          }
          this.controlUnitReference = this.controlUnitReference.Replace("x", "X");
          return this.controlUnitReference.ToUpper(CultureInfo.InvariantCulture);
       }

       protected override string ReadControlUnitVersion()
       {
          this.controlUnitVersion = base.ReadControlUnitVersion();
          if (!GetSupportedControlUnitVersionList().Contains(this.controlUnitVersion))
          {
             // Anything other than V3.3 or V3.2, such as the calculator's V1.x, becomes V2.
             this.controlUnitVersion = "V2";
          }
          return this.controlUnitVersion.ToUpper(CultureInfo.InvariantCulture);
          
       }

       protected override string ReadModelReference()
       {
          this.modelReference = base.ReadModelReference();
          if (!GetSupportedModelReferenceList().Contains(this.modelReference))
          {
             this.modelReference = TeSysUPS2ModuleType.empty.ToString();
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
               // Each line must hold one invariant decimal integer. A short or malformed resource
               // throws here, and the validator turns that into a false result.
               int registerAddress = Int32.Parse(sr.ReadLine(), CultureInfo.InvariantCulture);
               teSysUPS2RegAddressList.Add(registerAddress);
            }
         }
         return teSysUPS2RegAddressList;
      }
   }
}
