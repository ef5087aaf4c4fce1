namespace MelteRel.Launcher.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public Settings() {
        }

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("\r\n        <?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n        <ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n        <string>1033</string>\r\n        <string>1034</string>\r\n        <string>1035</string>\r\n        <string>1036</string>\r\n        </ArrayOfString>\r\n      ")]
        public global::System.Collections.Specialized.StringCollection SupportedLanguages {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SupportedLanguages"]));
            }
            set {
                this["SupportedLanguages"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("c:\\\\Test")]
        public string FdtSchemaPath {
            get {
                return ((string)(this["FdtSchemaPath"]));
            }
            set {
                this["FdtSchemaPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LocalUserAppDataPath")]
        public string FdtSchemaPathHint {
            get {
                return ((string)(this["FdtSchemaPathHint"]));
            }
            set {
                this["FdtSchemaPathHint"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Data\\Help\\{0}\\SoMove_FDT.chm")]
        public string ApplicationHelpPath {
            get {
                return ((string)(this["ApplicationHelpPath"]));
            }
            set {
                this["ApplicationHelpPath"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("application/x-msdownload")]
        public string ApplicationHelpMimeType {
            get {
                return ((string)(this["ApplicationHelpMimeType"]));
            }
            set {
                this["ApplicationHelpMimeType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("application/pdf")]
        public string ApplicationTutorialMimeType {
            get {
                return ((string)(this["ApplicationTutorialMimeType"]));
            }
            set {
                this["ApplicationTutorialMimeType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("application/x-msdownload")]
        public string ApplicationGettingStartedMimeType {
            get {
                return ((string)(this["ApplicationGettingStartedMimeType"]));
            }
            set {
                this["ApplicationGettingStartedMimeType"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ReportDTMErrors {
            get {
                return ((bool)(this["ReportDTMErrors"]));
            }
            set {
                this["ReportDTMErrors"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WaitForDisconnect {
            get {
                return ((bool)(this["WaitForDisconnect"]));
            }
            set {
                this["WaitForDisconnect"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoFixRegistryAtStartup {
            get {
                return ((bool)(this["AutoFixRegistryAtStartup"]));
            }
            set {
                this["AutoFixRegistryAtStartup"] = value;
            }
        }

        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {
        }

        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {
        }
    }
}
