/*
 * Keeps per-user settings for one instrument: a beep flag, a connection type and a GPIBParameters
 * object. Each property reads and writes the inherited settings indexer under its own name, and
 * callers share one synchronised instance through Default.
 */
namespace DordaLor.Instruments {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Keithley2700_configuration : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once and wrapped by Synchronized, so concurrent reads and writes through Default
        /// all go through one thread-safe object.
        /// </summary>
        private static Keithley2700_configuration defaultInstance = ((Keithley2700_configuration)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Keithley2700_configuration())));
        
        public static Keithley2700_configuration Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseBeep {
            get {
                return ((bool)(this["UseBeep"]));
            }
            set {
                this["UseBeep"] = value;
            }
        }
        
        /// <summary>
        /// The default text "TWOWIRE" is converted into the ConnectionType enum by member name the
        /// first time the value is read with nothing stored.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TWOWIRE")]
        public global::DordaLor.Enumerations.ConnectionType ConnectionType {
            get {
                return ((global::DordaLor.Enumerations.ConnectionType)(this["ConnectionType"]));
            }
            set {
                this["ConnectionType"] = value;
            }
        }
        
        /// <summary>
        /// Has no DefaultSettingValue attribute, unlike UseBeep and ConnectionType, so its value
        /// comes only from what has been stored for the user.
        /// </summary>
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
    }
}
