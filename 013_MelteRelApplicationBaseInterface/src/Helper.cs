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
    }
}
