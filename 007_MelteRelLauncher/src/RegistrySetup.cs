/*
 * Prepares registry entries and per-user data files that the tool expects at startup. FixRegistry
 * builds key paths from the identity's program name and determinant. It ensures the language keys
 * exist under the default user hive and the install and license keys exist under the local machine
 * hive, then copies the bundled schema folder. FixMissingSchemaFiles performs only that schema
 * copy. Both copies run only when the bundled folder exists and the per-user target folder does
 * not, and DirectoryCopy then copies the tree recursively. Existing registry keys and an existing
 * target folder are left unchanged.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ZallanexElectric.Cet.LookAndFeel;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using MelteRel.Infrastructure.Libraries.Helpers;
using MelteRel.Launcher.Properties;

namespace MelteRel.Launcher
{
    public static class RegistrySetup
    {
        private const string REGISTRY_HIVE_USERS_PATH = @".Default\Software\Zallanex Electric";
        private const string REGISTRY_HIVE_LOCALMACHINE_PATH = @"Software\Zallanex Electric";

        private const string REGISTRY_KEY_ALLLANGUAGES = @"\Language\All";
        private const string REGISTRY_KEY_PREFERRED = @"\Language\Preferred";

        private const string REGISTRY_KEY_INSTALL = "Install";
        private const string REGISTRY_KEY_LICENSE = "License";
        private const string REGISTRY_KEY_EULA = "EulaPath";
        private const string REGISTRY_KEY_HELPPATH = "HelpPath";

        private const string REGISTRY_KEY_LCID = "LCID";
        private const string REGISTRY_KEY_VALUE = "Value";

        private const int DEFAULT_LANGUAGE_LCID = 1033;
        private const string DEFAULT_LANGUAGE_IETF_NAME = "EN";


        private const string SCHEMA_SOURCE_FOLDER = @"..\..\..\..\..\..\pcfmk\sysco_fdt_fmk\HUB FDT Brick\ActiveConfig\Schemas\FDT XML Schemas";

        public static void FixRegistry(IToolIdentity productIdentity)
        {
            string programName = productIdentity.ProgramName;
            string determinant = productIdentity.Determinant;

            // The key path is ".Default\Software\<vendor>\<ProgramName>\<Determinant>\" under
            // HKEY_USERS. The language key suffixes begin with a backslash, so the joined path
            // contains a doubled separator.
            string userHivePath = @".Default\Software\Zallanex Electric\" + programName + @"\" + determinant + @"\";
            RegistryKey hiveAll = Microsoft.Win32.Registry.Users.OpenSubKey(userHivePath + REGISTRY_KEY_ALLLANGUAGES);
            RegistryKey hivePreferred = Microsoft.Win32.Registry.Users.OpenSubKey(userHivePath + REGISTRY_KEY_PREFERRED);

            // A missing "All" key is created with LCID1 set to 1033 and Value set to "EN". An
            // existing key is not checked.
            if (hiveAll == null)
            {
                RegistryKey newKey = CreateWritableUsersHiveKey(userHivePath + REGISTRY_KEY_ALLLANGUAGES);
                if (newKey == null)
                {
                    throw new Exception(Resources.DT_Exception_RequiredKeysNotFound);
                }
                newKey.SetValue("LCID1", DEFAULT_LANGUAGE_LCID);
                newKey.SetValue(REGISTRY_KEY_VALUE, DEFAULT_LANGUAGE_IETF_NAME);
            }

            if (hivePreferred == null)
            {
                RegistryKey newKey = CreateWritableUsersHiveKey(userHivePath + REGISTRY_KEY_PREFERRED);
                if (newKey == null)
                {
                    throw new Exception(Resources.DT_Exception_RequiredKeysNotFound);
                }
                // Reads LCID from the newly created Preferred key. The "as string" cast gives null
                // both when the value is absent and when it is stored as a number. In that case,
                // the else branch writes 1033 and "EN".
                string localeCode = newKey.GetValue(REGISTRY_KEY_LCID) as string;

                if (localeCode != null)
                {
                    int lcid;
                    if (!int.TryParse(localeCode, out lcid))
                    {
                        newKey.SetValue(REGISTRY_KEY_LCID, DEFAULT_LANGUAGE_LCID);
                        newKey.SetValue(REGISTRY_KEY_VALUE, DEFAULT_LANGUAGE_IETF_NAME);
                    }
                    else
                    {
                        try
                        {
                            // A numeric string becomes a culture, and its IETF tag is stored, so
                            // "1036" would store "fr-FR". An LCID that has no culture throws, and
                            // the catch resets the key to the defaults.
                            CultureInfo ci = CultureInfo.GetCultureInfo(lcid);
                            newKey.SetValue(REGISTRY_KEY_VALUE, ci.IetfLanguageTag);
                        }
                        catch (Exception)
                        {
                            newKey.SetValue(REGISTRY_KEY_LCID, DEFAULT_LANGUAGE_LCID);
                            newKey.SetValue(REGISTRY_KEY_VALUE, DEFAULT_LANGUAGE_IETF_NAME);
                        }
                    }
                }
                else
                {
                    newKey.SetValue(REGISTRY_KEY_LCID, DEFAULT_LANGUAGE_LCID);
                    newKey.SetValue(REGISTRY_KEY_VALUE, DEFAULT_LANGUAGE_IETF_NAME);
                }
            }

            string machineHivePath = @"Software\Zallanex Electric\" + programName + @"\" + determinant + @"\";

            RegistryKey hiveInstall = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(machineHivePath + REGISTRY_KEY_INSTALL);

            // The Install key's presence decides whether the machine-level setup runs. When it
            // exists, the License key is not checked or written.
            if (hiveInstall == null)
            {
                RegistryKey keyInstall = CreateWritableLocalMachineKey(machineHivePath + REGISTRY_KEY_INSTALL);
                RegistryKey keyLicense = CreateWritableLocalMachineKey(machineHivePath + REGISTRY_KEY_LICENSE);

                if (keyInstall != null)
                {
                    // Both paths are resolved against the startup folder at the time of the call,
                    // so moving the installation leaves them stale until the Install key is
                    // removed.
                    keyInstall.SetValue(REGISTRY_KEY_HELPPATH, Path.Combine(Application.StartupPath, @"Data\Help\en\SoMove_FDT.chm"));
                }

                if (keyLicense != null)
                {
                    keyLicense.SetValue(REGISTRY_KEY_EULA, Path.Combine(Application.StartupPath, @"Data\Licenses\index.html"));
                }
            }

            string bundledPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"data\Schemas\FDT XML Schemas\");
            bool dataExists = Directory.Exists(bundledPath);
            string localUserAppPath = Path.Combine(Application.LocalUserAppDataPath, @"FDT XML Schemas");
            bool targetExists = Directory.Exists(localUserAppPath);

            // Always copy files from the tool package into the user's AppData tool folder (if they don't
            // already exist)
            if (dataExists && !targetExists)
            {
                if (!Directory.Exists(localUserAppPath))
                {
                    Directory.CreateDirectory(localUserAppPath);
                }

                // Called with true, so nested folders are copied as well.
                DirectoryCopy(bundledPath, localUserAppPath, true);
            }
        }

        /// <summary>
        /// Copies one directory from one location to another on disk
        /// </summary>
        /// <param name="sourceDirName">Source Directory</param>
        /// <param name="destDirName">Destination Directory</param>
        /// <param name="copySubDirs">Whether to copy subdirectories as well</param>
        private static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();

            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // Overwrite is false, so a file that already exists at the destination makes
                // CopyTo throw an IOException, which ends the whole copy.
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                // Each subfolder is copied by a recursive call into a same-named folder under the
                // destination. The destination is created at the start of that call.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        #region Support methods

        private static RegistryKey CreateWritableLocalMachineKey(string path)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise. ReadWriteSubTree
            // returns it writable so that SetValue can be called on it.
            RegistryKey ret = Registry.LocalMachine.CreateSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
            return ret;
        }

        private static RegistryKey CreateWritableUsersHiveKey(string path)
        {
            RegistryKey ret = Registry.Users.CreateSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree);
            return ret;
        }

        #endregion

        /// <summary>
        /// Repeats only the schema-copy step of FixRegistry, with the same paths and the same rule
        /// of copying only when the target is missing. AddServices calls it at startup.
        /// </summary>
        public static void FixMissingSchemaFiles()
        {
            string bundledPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"data\Schemas\FDT XML Schemas\");
            bool dataExists = Directory.Exists(bundledPath);
            string localUserAppPath = Path.Combine(Application.LocalUserAppDataPath, @"FDT XML Schemas");
            bool targetExists = Directory.Exists(localUserAppPath);

            // Always copy files from the tool package into the user's AppData tool folder (if they don't
            // already exist)
            if (dataExists && !targetExists)
            {
                if (!Directory.Exists(localUserAppPath))
                {
                    Directory.CreateDirectory(localUserAppPath);
                }

                DirectoryCopy(bundledPath, localUserAppPath, true);
            }
        }
    }
}
