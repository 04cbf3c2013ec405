/*
 * Holds per-user settings for the DAQ curve tracer: channel names, a sample rate, a shunt value,
 * minimum and maximum limits for current, voltage and sweep, a shutter inversion flag and a sweep
 * setup object. Each property keeps its value in the inherited settings indexer under a key equal
 * to its own name, so all reads and writes go to one per-user store. Callers reach the shared
 * instance through Default, and changed values are kept in memory until Save is called on it.
 */
namespace DordaLor.Instruments {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class DAQDeviceCurveTracer_configuration : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Created once when the type is initialised; Synchronized wraps the new instance so that
        /// access from several threads is serialised, and every caller of Default shares this one
        /// object.
        /// </summary>
        private static DAQDeviceCurveTracer_configuration defaultInstance = ((DAQDeviceCurveTracer_configuration)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new DAQDeviceCurveTracer_configuration())));
        
        /// <summary>
        /// Returns the same wrapped instance on each call, so a value set by one caller is seen by
        /// every other caller in the process, even before any Save.
        /// </summary>
        public static DAQDeviceCurveTracer_configuration Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The attribute text "False" is converted to a bool the first time the value is read with
        /// nothing yet stored for the user; the other string defaults below are converted the same
        /// way.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InvertShutter {
            get {
                // The key must match the property name exactly, because the base class registers
                // settings by property name; any other key would make the indexer throw
                // SettingsPropertyNotFoundException.
                return ((bool)(this["InvertShutter"]));
            }
            set {
                this["InvertShutter"] = value;
            }
        }
        
        /// <summary>
        /// Stored as an int, so the default text "1000" must parse as a whole number, and the
        /// unboxing cast in the getter needs the stored object to be exactly an int.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int SampleRate {
            get {
                return ((int)(this["SampleRate"]));
            }
            set {
                this["SampleRate"] = value;
            }
        }
        
        /// <summary>
        /// Defaults to 1.0, and this class places no limit on it, so zero or negative values are
        /// stored as given.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double Shunt {
            get {
                return ((double)(this["Shunt"]));
            }
            set {
                this["Shunt"] = value;
            }
        }
        
        /// <summary>
        /// Like the other three channel properties, the string is stored as given, with no format
        /// check in this class.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dev1/ai0")]
        public string VoltageChannel {
            get {
                return ((string)(this["VoltageChannel"]));
            }
            set {
                this["VoltageChannel"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dev1/ai1")]
        public string CurrentChannel {
            get {
                return ((string)(this["CurrentChannel"]));
            }
            set {
                this["CurrentChannel"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dev1/ao0")]
        public string SweepChannel {
            get {
                return ((string)(this["SweepChannel"]));
            }
            set {
                this["SweepChannel"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Dev1/port0/line0")]
        public string ShutterLine {
            get {
                return ((string)(this["ShutterLine"]));
            }
            set {
                this["ShutterLine"] = value;
            }
        }
        
        /// <summary>
        /// Forms a range with CurrentMin, and the defaults give -10 to 10; neither setter checks
        /// that the minimum stays below the maximum.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double CurrentMax {
            get {
                return ((double)(this["CurrentMax"]));
            }
            set {
                this["CurrentMax"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10")]
        public double CurrentMin {
            get {
                return ((double)(this["CurrentMin"]));
            }
            set {
                this["CurrentMin"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double VoltageMax {
            get {
                return ((double)(this["VoltageMax"]));
            }
            set {
                this["VoltageMax"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10")]
        public double VoltageMin {
            get {
                return ((double)(this["VoltageMin"]));
            }
            set {
                this["VoltageMin"] = value;
            }
        }
        
        /// <summary>
        /// Uses the same -10 to 10 default span as the current and voltage pairs, with no order
        /// check between SweepMin and SweepMax.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public double SweepMax {
            get {
                return ((double)(this["SweepMax"]));
            }
            set {
                this["SweepMax"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-10")]
        public double SweepMin {
            get {
                return ((double)(this["SweepMin"]));
            }
            set {
                this["SweepMin"] = value;
            }
        }
        
        /// <summary>
        /// Unlike every other property here, it has no DefaultSettingValue attribute, so no default
        /// text is converted for it, and its value comes only from what has been stored for the
        /// user.
        /// </summary>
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
    }
}
