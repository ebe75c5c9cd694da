namespace CydaTra.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.3.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string interfaceLanguage {
            get {
                return ((string)(this["interfaceLanguage"]));
            }
            set {
                this["interfaceLanguage"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showAllApps {
            get {
                return ((bool)(this["showAllApps"]));
            }
            set {
                this["showAllApps"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("95")]
        public uint photoExportQuality {
            get {
                return ((uint)(this["photoExportQuality"]));
            }
            set {
                this["photoExportQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool hideWizards {
            get {
                return ((bool)(this["hideWizards"]));
            }
            set {
                this["hideWizards"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int photoExportFormat {
            get {
                return ((int)(this["photoExportFormat"]));
            }
            set {
                this["photoExportFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int mediaiTunesMatchingMode {
            get {
                return ((int)(this["mediaiTunesMatchingMode"]));
            }
            set {
                this["mediaiTunesMatchingMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("44")]
        public int dataExportDelimiter {
            get {
                return ((int)(this["dataExportDelimiter"]));
            }
            set {
                this["dataExportDelimiter"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool contactExportAsSingleVCard {
            get {
                return ((bool)(this["contactExportAsSingleVCard"]));
            }
            set {
                this["contactExportAsSingleVCard"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int videoExportFormat {
            get {
                return ((int)(this["videoExportFormat"]));
            }
            set {
                this["videoExportFormat"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("70")]
        public uint videoExportQuality {
            get {
                return ((uint)(this["videoExportQuality"]));
            }
            set {
                this["videoExportQuality"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool clearCacheFolderOnQuit {
            get {
                return ((bool)(this["clearCacheFolderOnQuit"]));
            }
            set {
                this["clearCacheFolderOnQuit"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool forgetDevicesAndPairingRecordsOnQuit {
            get {
                return ((bool)(this["forgetDevicesAndPairingRecordsOnQuit"]));
            }
            set {
                this["forgetDevicesAndPairingRecordsOnQuit"] = value;
            }
        }
    }
}
