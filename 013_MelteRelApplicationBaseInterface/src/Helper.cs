using System;

namespace MelteRel.ApplicationBase.Interface
{
    public class Helper
    {
        /// <summary>
        /// A null or empty prefix becomes empty text. The result is the prefix plus the first 16
        /// hex digits of a new GUID, so "AT" gives 18 characters.
        /// </summary>
        public static string GenerateUniqueId(string prepend)
        {
            string s = prepend;
            if (string.IsNullOrEmpty(s))
                s = string.Empty;
            return string.Format("{0}{1}", s, Guid.NewGuid().ToString("N").Substring(0, 16));
        }

        /// <summary>
        /// Type.GetTypeFromProgID; where the runtime has no COM activation (Mono), the ProgID's class registration
        /// (HKCR\ProgID\CLSID) is read as Windows reads it, and null means no such class is registered.
        /// </summary>
        public static Type GetTypeFromProgID(string progID)
        {
            try
            {
                return Type.GetTypeFromProgID(progID);
            }
            catch (NotImplementedException)
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(progID + @"\CLSID"))
                {
                    return key == null ? null : Type.GetTypeFromCLSID(new Guid((string)key.GetValue(null)));
                }
            }
        }
    }
}
