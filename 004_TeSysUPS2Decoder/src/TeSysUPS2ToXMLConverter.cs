/*
 * Builds the XML for a decoded file. A KCONApplication root holds the format version read again
 * from the file's first four bytes. It is followed by the topology and register list from a
 * manager that must already have run ReadRegisterlist and ReadTopology.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace TeSysUPS2Decoder
{
   static class TeSysUPS2ToXMLConverter
   {
       public static string GetPS2DataAsXML(string ps2FilePath, TeSysUPS2RegisterManager teSysUPS2RegisterManager)
       {
          StringBuilder decodedData = new StringBuilder();
          using (BinaryReader reader = new BinaryReader(new FileStream(ps2FilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
          {
             decodedData.Append("<KCONApplication>");

             long fileLength = reader.BaseStream.Length;
             byte[] data = reader.ReadBytes((int)fileLength);
             // This value is only written out here; the layout was already chosen by the
             // validator.
             int psVersion = (int)System.BitConverter.ToUInt32(data, 0);
             decodedData.Append(GetMelteRelVersionXMLNode(psVersion));

             decodedData.Append(teSysUPS2RegisterManager.GetTopologyXMLNode());
             decodedData.Append(teSysUPS2RegisterManager.GetRegisterlistXMLNode());
             decodedData.Append("</KCONApplication>");
          }
          return decodedData.ToString();
       }

      private static string GetMelteRelVersionXMLNode(int melteRelVersion)
      {
         // For version 250 this yields
         // <MelteRelInfo><MelteRelVersion>250</MelteRelVersion></MelteRelInfo>.
         return "<MelteRelInfo><MelteRelVersion>" + melteRelVersion.ToString(CultureInfo.InvariantCulture) + "</MelteRelVersion></MelteRelInfo>";
      }
   }
}
