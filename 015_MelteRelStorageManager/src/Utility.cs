using System;
using System.Runtime.InteropServices;

namespace MelteRel.StorageManager
{
    public static class Utility
    {
        /// <summary>
        /// Method to generate a unique relationship ID: "R" followed by 16 characters
        /// </summary>
        public static string GenerateUniqueRelationshipId()
        {
            // Takes 16 of the 32 hex digits of a new GUID and adds an "R" prefix, which keeps the
            // id valid as an XML ID, for example "R3f2a9c0e1b7d4a66".
            return "R" + Guid.NewGuid().ToString("N").Substring(0, 16);
        }
        
         public static bool IsFileLocked(Exception exception)
        {
            // Keeps the low 16 bits of the HRESULT, the Win32 code: 32 is a sharing violation, 33
            // is a lock violation.
            int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }

    }
}
