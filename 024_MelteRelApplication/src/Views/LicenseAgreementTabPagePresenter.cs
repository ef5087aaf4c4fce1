/*
 * Reads a program's language list from the default-user registry hive and turns each entry into a
 * pair of culture code and title-cased native language name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace MelteRel.Application.Views
{   
    public class LicenseAgreementTabPagePresenter
    {
        private IDictionary<string, string> _supportedLanguages = new Dictionary<string, string>();

        /// <summary>
        /// Opens
        /// ".DEFAULT\Software\&lt;vendor&gt;\&lt;program&gt;\&lt;determinant&gt;\Language\All"
        /// under HKEY_USERS. Value names are sorted as strings, so "Value10" comes before "Value2".
        /// Data "fr-FR" gives the pair ("fr-FR", "Français (France)").
        /// </summary>
        internal IDictionary<string, string> GetToolSupportedLanguages(string programName, string determinant)
        {
            // A new dictionary is made on every call, so a result returned earlier is left
            // untouched.
            _supportedLanguages = new Dictionary<string, string>();
            var keypath = @".DEFAULT\Software\Zallanex Electric\" + programName + @"\" + determinant + @"\Language\All";

            var software = Registry.Users.OpenSubKey(keypath);

            if (software == null)
            {
                // A missing key is only traced, and the empty dictionary is returned, not null.
                Trace.WriteLine("LicenseAgreementTabPagePresenter - GetToolSupportedLanguages: Failed to open registry key");
            }
            else
            {
                var names = software.GetValueNames();
                Array.Sort(names);

                foreach (var name in names)
                {
                    // Case-sensitive substring test, so any value name containing "Value" is read.
                    if (name.Contains("Value"))// Registry file value entry
                    {
                        var supportLang = software.GetValue(name) as string;

                        try
                        {
                            if (supportLang != null)
                            {
                                // A string that is not a known culture name throws here, and the
                                // catch skips that entry.
                                var cultureInfo = new CultureInfo(supportLang);

                                // When a code appears twice, the entry whose value name sorts
                                // first is kept.
                                if (!_supportedLanguages.ContainsKey(supportLang))
                                {
                                    _supportedLanguages.Add(supportLang, cultureInfo.TextInfo.ToTitleCase(cultureInfo.NativeName));
                                }
                            }
                        }
                        catch
                        {
                            Trace.WriteLine("LicenseAgreementTabPagePresenter - GetToolSupportedLanguages: Failed to create CultureInfo for the language value");
                        }
                    }
                }
            }
            
            return _supportedLanguages;
        }
    }
}
