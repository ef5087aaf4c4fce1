using System;
using System.IO;

namespace CommonTools.Application
{
    /// <summary>
    /// Where an application keeps its files of one kind.
    /// </summary>
    public static class ApplicationInformation
    {
        /// <summary>
        /// The folder &lt;common application data&gt;/vendor/appId/key, ending with a separator.
        /// </summary>
        public static string GetAppInformation(string vendor, string appId, string key)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), vendor, appId, key);
            return folder + Path.DirectorySeparatorChar;
        }
    }
}
