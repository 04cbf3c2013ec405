namespace TemperatureReadout.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class ObroLixSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static ObroLixSettings defaultInstance = ((ObroLixSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new ObroLixSettings())));
        
        public static ObroLixSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The serial port of the readout; AutoInstall saves the port it finds here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COM1")]
        public string ComPort {
            get {
                return ((string)(this["ComPort"]));
            }
            set {
                this["ComPort"] = value;
            }
        }
    }
}
