namespace DordaLor.Instruments {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Keithley24xx_configuration : global::System.Configuration.ApplicationSettingsBase {
        
        private static Keithley24xx_configuration defaultInstance = ((Keithley24xx_configuration)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Keithley24xx_configuration())));
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public GPIBParameters GPIBParameters {
            get {
                return ((GPIBParameters)(this["GPIBParameters"]));
            }
            set {
                this["GPIBParameters"] = value;
            }
        }
        
        public static Keithley24xx_configuration Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public global::DordaLor.IV.SweepSetupParameters SweepSetupParameters {
            get {
                return ((global::DordaLor.IV.SweepSetupParameters)(this["SweepSetupParameters"]));
            }
            set {
                this["SweepSetupParameters"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FOURWIRE")]
        public global::DordaLor.Enumerations.ConnectionType ProbeConnection {
            get {
                return ((global::DordaLor.Enumerations.ConnectionType)(this["ProbeConnection"]));
            }
            set {
                this["ProbeConnection"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseBeep {
            get {
                return ((bool)(this["UseBeep"]));
            }
            set {
                this["UseBeep"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FRONT")]
        public global::DordaLor.Enumerations.FrontRearConnection FrontRearConnection {
            get {
                return ((global::DordaLor.Enumerations.FrontRearConnection)(this["FrontRearConnection"]));
            }
            set {
                this["FrontRearConnection"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoVoltageRange {
            get {
                return ((bool)(this["AutoVoltageRange"]));
            }
            set {
                this["AutoVoltageRange"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ManualVoltageRange {
            get {
                return ((double)(this["ManualVoltageRange"]));
            }
            set {
                this["ManualVoltageRange"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AutoCurrentRange {
            get {
                return ((bool)(this["AutoCurrentRange"]));
            }
            set {
                this["AutoCurrentRange"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double ManualCurrentRange {
            get {
                return ((double)(this["ManualCurrentRange"]));
            }
            set {
                this["ManualCurrentRange"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double SettlingTime {
            get {
                return ((double)(this["SettlingTime"]));
            }
            set {
                this["SettlingTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ACCURATE")]
        public global::DordaLor.Enumerations.IntegrationTime IntegrationTime {
            get {
                return ((global::DordaLor.Enumerations.IntegrationTime)(this["IntegrationTime"]));
            }
            set {
                this["IntegrationTime"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InvertShutter {
            get {
                return ((bool)(this["InvertShutter"]));
            }
            set {
                this["InvertShutter"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double MaxCurrent {
            get {
                return ((double)(this["MaxCurrent"]));
            }
            set {
                this["MaxCurrent"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double MaxVoltage {
            get {
                return ((double)(this["MaxVoltage"]));
            }
            set {
                this["MaxVoltage"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool VoltageSource {
            get {
                return ((bool)(this["VoltageSource"]));
            }
            set {
                this["VoltageSource"] = value;
            }
        }
    }
}
