/*
 * Five user-scoped string settings persisted through the .NET application settings system, each
 * defaulting to an empty string.
 */
using System.Configuration;

namespace MelteRel.ApplicationBase.Common.DataObjects
{
    public class ToolHostSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// User scope keeps a separate value per Windows user; changes made through these setters
        /// persist only once Save is called on the instance.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Guid
        {
            // The settings indexer returns object, so each getter casts the stored value back to
            // string.
            get { return ((string)(this["GUID"])); }
            set { this["GUID"] = (value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Name
        {
            get { return ((string)(this["NAME"])); }
            set { this["NAME"] = (value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Tooltip
        {
            get { return ((string)(this["TOOLTIP"])); }
            set { this["TOOLTIP"] = (value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Path
        {
            get { return ((string)(this["PATH"])); }
            set { this["PATH"] = (value); }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Parameter
        {
            get { return ((string)(this["PARAMETER"])); }
            set { this["PARAMETER"] = (value); }
        }
    }
}
