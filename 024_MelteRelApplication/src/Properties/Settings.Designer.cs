namespace MelteRel.Application.Properties
{
    /// <summary>
    /// Settings of the application layer. supportedDtms: ProgIDs of the device types an Excel
    /// configuration can be imported into (a drive reference containing the first four
    /// characters of one of them selects it).
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>ZxDrives.CompactDriveDTM.1</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection supportedDtms
        {
            get { return ((global::System.Collections.Specialized.StringCollection)(this["supportedDtms"])); }
        }
    }
}
