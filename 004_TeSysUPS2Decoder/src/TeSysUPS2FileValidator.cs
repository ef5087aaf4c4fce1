/*
 * Reads a whole file and uses its first four bytes as a format version to pick a register manager.
 * That manager then checks the length, reads the register table and derives the topology. Any
 * exception along the way becomes a false result instead of reaching the caller, and the ref
 * argument is replaced even when the result is false.
 */
using System.IO;

namespace TeSysUPS2Decoder
{
   static class TeSysUPS2FileValidator
   {
       public static bool IsValidTeSysUPS2File(string filePath, ref TeSysUPS2RegisterManager teSysUPS2RegisterManager)
       {
          bool isValid = false;
           try
           {
               using (BinaryReader reader = new BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
               {
                   long fileLength = reader.BaseStream.Length;
                   byte[] data = reader.ReadBytes((int)fileLength);
                   // BitConverter uses the machine's byte order. 250 and 210 select their own
                   // layouts, and every other value, 150 included, uses the V0 layout. A file
                   // shorter than four bytes throws here and ends as false.
                   int psVersion = (int)System.BitConverter.ToUInt32(data, 0);
                   if (psVersion == 250)
                   {
                       teSysUPS2RegisterManager = TeSysUPS2RegisterManagerFactory.GetTeSysUPS2RegisterManager(TeSysUPS2Version.V250);
                   }
                   else if (psVersion == 210)
                   {
                       teSysUPS2RegisterManager = TeSysUPS2RegisterManagerFactory.GetTeSysUPS2RegisterManager(TeSysUPS2Version.V210);
                   }
                   else
                   {
                       teSysUPS2RegisterManager = TeSysUPS2RegisterManagerFactory.GetTeSysUPS2RegisterManager(TeSysUPS2Version.V0);
                   }
                   if (teSysUPS2RegisterManager != null
                      && teSysUPS2RegisterManager.IsValidFile(data))
                   {
                      // ReadRegisterlist must run before ReadTopology, because the topology is
                      // computed from the list it fills.
                      teSysUPS2RegisterManager.ReadRegisterlist(data);
                      teSysUPS2RegisterManager.ReadTopology();
                      isValid = true;
                   }
               }
           }
           catch (System.ArgumentOutOfRangeException)
           {
              //Without specific action, this exception is catch in this context to return false on bad file
           }
           catch
           {
              //Without specific action, this exception is catch in this context to return false on bad file
           }

           return isValid;
       }
   }
}
