/*
 * Prepares the per-user Tracer store when its form is shown. Depending on the option set before
 * display, it either copies three default extension DLLs from the executable's folder into the
 * Addins folder and closes, or it opens, creates or restores the SQL Server Compact database and
 * then checks, rebuilds or deletes it. All folders come from CreateDordaLorPath, which builds them
 * and creates them under the local application-data folder. SetupDatabase, RunScript and
 * CheckVersion share one connection and one command field, so the connection state each leaves
 * behind matters to the next. Status and progress are repainted by hand because all the work runs
 * on the UI thread inside the Shown handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.IO;
using System.Text.RegularExpressions;

namespace PrepTracer {
    public class MainForm : Form {

        private const string TracerVersion = "1.4.0.0";
        /// <summary>
        /// The leading backslash lets this be appended directly to a folder path that has no
        /// trailing separator.
        /// </summary>
        private const string DbFileName  = @"\DordaLorDbCe.sdf";

        /// <summary>
        /// Read only by MainForm_Shown and SetupDatabase, so the write-only Options property must
        /// be assigned before the form is shown. With a value other than INSTALLEXTENSION, ADD or
        /// REMOVE, the database is only opened or created.
        /// </summary>
        private ExecutionOptions m_Options;
        public  ExecutionOptions  Options
        {
            set { m_Options = value; }
        }
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtStatus;

        /// <summary>
        /// SetupDatabase compares CheckVersion's int result against these values cast to int.
        /// </summary>
        enum VersionCheck
        {
            Failed            = 0,
            Equal             = 1,
            DatabaseIsMoreNew = 2,
            DatabaseIsOlder   = 3,
            DatabaseNotFound  = 4
        }

        /// <summary>
        /// One connection shared by SetupDatabase, RunScript and CheckVersion. CheckVersion closes
        /// it after a successful read, and RunScript reopens it when it is not open.
        /// </summary>
        readonly SqlCeConnection sqlCon = new SqlCeConnection();
        /// <summary>
        /// CheckVersion replaces this command with a new one. RunScript still works afterwards
        /// because it reassigns the Connection before each use.
        /// </summary>
        private SqlCeCommand sqlCmd     = new SqlCeCommand();
        readonly string DatabasePath    = "";
        readonly string connectionString= "";

        /// <summary>
        /// Both paths are fixed here, so the Shown handler and every database step use the same
        /// file.
        /// </summary>
        public MainForm() {
            InitializeComponent();
            
            // Setup DatabasePath
            DatabasePath       = CreateDordaLorPath(@"Tracer", TracerVersion, "") + DbFileName;
            // Makes sure the Addins folder exists even when no extension is installed. The
            // returned path is not kept.
            CreateDordaLorPath(@"Tracer", "", "Addins");            
            connectionString = "DataSource=\"" + DatabasePath  + "\"";
        }

        //Add backslashes to string
        private static string AddBackslashes( string s ){
            // Empty parts add nothing, so CreateDordaLorPath("", "", "") yields just the DordaLor root
            // folder.
            return s == ""
                ? ""
                : "\\" + s;
        }
                
        // Create Reliability and risk analysis directories if missing
        private static string CreateDordaLorPath( string application, string version, string subdirectory ){

            string p;
            string Dirname = AddBackslashes((@"DordaLor")) + AddBackslashes(application) +
                             AddBackslashes(version) + AddBackslashes(subdirectory);
            
            try{
                // Check for directory
                if (!System.IO.Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) 
                                                + Dirname)){
                    // Does not exist, create one
                    System.IO.Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)
                                                        + Dirname);
                }
                // Directory.CreateDirectory also creates any missing parent folders, so one call
                // builds the whole chain.
                p = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + Dirname;
            }
            catch{
                // Any failure in resolving or creating the folder is reported as a null path
                // instead of an exception.
                p = null;
            }
            return p;
        }

        // Prepare tracer database after form showed up
        private void MainForm_Shown(object sender, EventArgs e) {
            // Shown fires after the window is first displayed, so the status text below is visible
            // while the work runs.
            progressBar.Value = 10;
            if (m_Options == ExecutionOptions.INSTALLEXTENSION)
            {
                txtStatus.Text = "Installing Default Tracer extensions...";
                // Refresh forces a repaint, because the handler blocks the UI thread and no paint
                // messages run until it returns.
                txtStatus.Refresh();
                InstallExtension("IvCurveFitting.DLL");
                InstallExtension("MultiCurve.DLL");
                InstallExtension("Rs_IEC60891.DLL");
                progressBar.Value = 100;
                this.Close();
            }
            else
            {
                txtStatus.Text = "Setting up Tracer database...";
                txtStatus.Refresh();
                SetupDatabase();
            }
            // Reached on both branches, so the bar ends full and the button offers Close once the
            // work is over.
            progressBar.Value = 100;
            btnCancel.Text = "Close";
        }

        // Install tracer extension
        void InstallExtension(string name)
        {
            // check for target directory (TO)
            string AddinDestinationPath = CreateDordaLorPath(@"Tracer", "", "Addins");
            // check for origin directory (FROM)
            string Path = System.Windows.Forms.Application.ExecutablePath;
            // The extensions are taken from the folder that contains the running executable.
            System.IO.FileInfo fi = new System.IO.FileInfo(Path);
            string AddinSourcePath = fi.DirectoryName;
            // Chech existing file
            if (!File.Exists(AddinSourcePath + "\\" + name))
            {
                txtStatus.Text += "\r\nCannot find " + name + "  ";
                txtStatus.Refresh();
                return;
            }
            // delete old instance
            if (File.Exists(AddinDestinationPath+ "\\" + name)){
                // An existing copy is removed first, because File.Copy without overwrite throws
                // when the target exists. If the delete fails, the copy below fails too and its
                // message is shown.
                try
                {
                    File.Delete(AddinDestinationPath + "\\" + name);
                }
                catch (Exception) 
                {
                }
            }
            // Only a copy that succeeded is reported as installed. A failed copy is told in a
            // message, since the window closes after the install.
            bool CopySucceeded = true;
            // copy new instance
            try
            {
                // Source and target names are the same, so the installed file keeps its name
                // inside the Addins folder.
                File.Copy(AddinSourcePath+ "\\" + name, AddinDestinationPath+ "\\" + name);
            }
            catch(Exception ex)
            {
                CopySucceeded = false;
                MessageBox.Show("Cannot install " + name + ": " + ex.Message);
            }
            if (CopySucceeded) 
            {
                txtStatus.Text += "\r\nInstalled " + name + "  ";
                txtStatus.Refresh();
            }
        }

        // Cancel pressed or form closed
        private void btnCancel_Click(object sender, EventArgs e) {
            // The work runs synchronously inside the Shown handler, so this click is only handled
            // after it ends. It closes the form and does not interrupt anything.
            this.Close();
        }

        // Check if SQL Server Express is installed
        private bool IsSqlServerExpressInstalled()
        {
            // Opened read-only. A missing key means no SQL Server instance is registered, so the
            // result is false.
            using ( var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Microsoft SQL Server\", false) )
            {
                if ( key == null )
                    return false;

                string[] ks = key.GetSubKeyNames();
                if ( ks.Length <= 0 )
                    return false;

                foreach ( string k in ks )
                {
                    // Only instance subkeys whose names start with "MSSQL." are examined. Other
                    // entries under the key are skipped.
                    if ( k.StartsWith( "MSSQL." ) )
                    {
                        using ( var edition = key.OpenSubKey( k + @"\Setup\", false ) )
                        {
                            if ( edition != null )
                            {
                                // Returns true at the first instance whose Setup\Edition value is
                                // exactly "Express Edition". The comparison is case-sensitive.
                                if (( string ) edition.GetValue( "Edition" ) == "Express Edition" )
                                    return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

     

        // Install tracer database
        private bool SetupDatabase() {
            // Becomes true only when a create script runs without a SqlCeException, or when the
            // ADD version check finds equal versions. Every other outcome returns false.
            bool rc = false;
            try {
                // The connection string holds only the data source, taken from the versioned
                // DatabasePath.
                sqlCon.ConnectionString = connectionString;
                txtStatus.Text          = "Opening database connection...";
                txtStatus.Refresh();
                // A missing or damaged file makes Open throw SqlCeException, which leads into the
                // fallback below.
                sqlCon.Open();
            }
            catch (SqlCeException) {
                txtStatus.Text = "Database not found...";
                txtStatus.Refresh();
                //look in program path for db
                string DordaLorDefaultPath = CreateDordaLorPath("", "", "");
                // A file that is there but does not open is left to the version check, which offers
                // to reinstall it. A database left in the DordaLor root folder is copied into the
                // versioned folder and used as it is, without running the create script.
                if (File.Exists(DatabasePath)) {
                    txtStatus.Text = "Database cannot be opened...";
                } else if (File.Exists(DordaLorDefaultPath + DbFileName)) {
                    // Copies the root-folder database into the versioned folder. The root copy
                    // stays where it is.
                    File.Copy(DordaLorDefaultPath + DbFileName, DatabasePath);
                    txtStatus.Text += "\r\nPreparing old database...";
                    txtStatus.Refresh();
                    sqlCon.ConnectionString = connectionString;
                    try {
                        sqlCon.Open();
                    }
                    catch (SqlCeException) {
                        // A copy that does not open is left to the version check as well.
                    }
                } else {
                    // CreateDatabase writes an empty database file, which the create script then
                    // fills with its schema.
                    SqlCeEngine engine = new SqlCeEngine(connectionString);
                    engine.CreateDatabase();
                    sqlCon.Open();
                    progressBar.Value = 60;
                    progressBar.Refresh();
                    txtStatus.Text += "\r\nInstalling new database...";
                    txtStatus.Refresh();
                    // The script's result becomes rc, though an ADD run below overwrites it with
                    // the version check's outcome.
                    rc = RunScript(PrepTracer.Properties.Resources.reradb_create);
                    txtStatus.Text += "done";
                    txtStatus.Refresh();
                }
            }
            txtStatus.Text += "done";
            txtStatus.Refresh();

            // Only ADD checks the version. REMOVE is handled after the switch, so opening or
            // creation above always happens first, even for a removal.
            switch (m_Options) {
                case ExecutionOptions.ADD:
                    txtStatus.Text = "Checking database version...";
                    txtStatus.Refresh();
                    switch (CheckVersion(new Version(1, 0, 0, 0))) {
                        case (int) VersionCheck.Equal: //Versions are equal
                            txtStatus.Text += "version is up to date";
                            txtStatus.Refresh();
                            rc = true;
                            break;
                        case (int) VersionCheck.Failed:
                            txtStatus.Text = "There was a problem determining the version of the database";
                            txtStatus.Refresh();
                            if (MessageBox.Show(
                                "There is a serious error in the database, do you want to remove the database and reinstall a new version?\nThis will result in a loss of ALL saved data!",
                                "Reinstall database?", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                                    txtStatus.Text = "Removing database...";
                                    txtStatus.Refresh();
                                    // The connection is closed before the file is deleted, so the
                                    // file is not held open. The new empty file is then filled by
                                    // the script, and RunScript reopens the connection.
                                    sqlCon.Close();
                                    SqlCeEngine engine = new SqlCeEngine(connectionString);
                                    System.IO.File.Delete(DatabasePath);
                                    txtStatus.Text += "done";
                                    engine.CreateDatabase();
                                    engine.Dispose();
                                    txtStatus.Refresh();
                                    progressBar.Value = 60;
                                    progressBar.Refresh();
                                    txtStatus.Text += "\r\nInstalling new database...";
                                    txtStatus.Refresh();
                                    rc = RunScript(PrepTracer.Properties.Resources.reradb_create);
                                    txtStatus.Text += "done";
                                    txtStatus.Refresh();
                            }
                            else {
                                //removal and reinstall canceled
                                rc = false;
                            }
                            break;
                        case (int) VersionCheck.DatabaseIsOlder:
                            txtStatus.Text += "done";
                            txtStatus.Refresh();
                            // Both answers leave rc false. Yes only reports that no upgrade path
                            // exists, and the database is left unchanged.
                            if (MessageBox.Show("The installed database is older, do you want to upgrade?",
                                                "Upgrade database?", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                                txtStatus.Text += "\r\nIt is not possible to upgrade...";
                                txtStatus.Refresh();
                                rc = false;

                                txtStatus.Text += "done";
                                txtStatus.Refresh();
                            }
                            else {
                                rc = false;
                            }
                            break;
                        case (int) VersionCheck.DatabaseIsMoreNew:
                            txtStatus.Text += "done";
                            txtStatus.Refresh();
                            MessageBox.Show("The installed database is newer then this installation.");
                            rc = false;
                            break;
                        case (int) VersionCheck.DatabaseNotFound:
                            txtStatus.Text += "done";
                            txtStatus.Refresh();
                            if (MessageBox.Show("There is no database installed, install database?", "Install database?",
                                                MessageBoxButtons.YesNo) == DialogResult.Yes) {
                                txtStatus.Text = "Installing new database...";
                                txtStatus.Refresh();
                                // RunScript opens the shared connection itself when needed and
                                // runs the create script against the existing file.
                                rc = RunScript(PrepTracer.Properties.Resources.reradb_create);
                                txtStatus.Text += "done";
                                txtStatus.Refresh();
                            }
                            else {
                                txtStatus.Text = "Database not installed";
                                txtStatus.Refresh();
                                rc = false;
                            }
                            break;
                        default:
                            // Error, wrong return code
                            rc = false;
                            break;
                    }
                    break;
            }

            // Removal asks for confirmation first. Answering No leaves the file in place and rc
            // unchanged.
            if (m_Options == ExecutionOptions.REMOVE) {
                txtStatus.Text = "Removing Tracer database...";
                txtStatus.Refresh();

                if (MessageBox.Show("Are you sure you want to the delete the Tracer database? All data will be lost!",
                                    "Delete Database?", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    progressBar.Value = 40;
                    progressBar.Value = 80;
                    txtStatus.Text     = "Removing database...";
                    txtStatus.Refresh();
                    // The connection is closed before deletion so the file can be removed. A
                    // failed delete is only reported in the status text, and "done" is still
                    // appended.
                    if (sqlCon != null)
                     sqlCon.Close();

                    SqlCeEngine engine = new SqlCeEngine(connectionString);
                    engine.Dispose();
                    try {
                        File.Delete(DatabasePath);
                    }

                    catch {
                        txtStatus.Text += "Impossible to remove databasefile\n";
                    }
                    txtStatus.Text += "done";
                    txtStatus.Refresh();
                }
                else {
                    txtStatus.Text = "No action performed";
                    txtStatus.Refresh();
                }
            }
            return rc;
        }


        /// <summary>
        /// Stops at the first failing command and shows its native error number and message.
        /// Commands that already ran are not rolled back by this method.
        /// </summary>
        private bool RunScript(string strFile) {
            string[] commands = ParseScriptToCommands(strFile);

            try {
                if (sqlCon.State != ConnectionState.Open)
                 sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                foreach (string sqlCommand in commands) {
                    // Empty pieces are skipped. These include the one after a trailing "GO\r\n"
                    // that ParseScriptToCommands leaves at the end.
                    if (sqlCommand.Length > 0) {
                        sqlCmd.CommandText = sqlCommand;
                        sqlCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlCeException sqlEx) {
                MessageBox.Show(sqlEx.NativeError.ToString() + " " + sqlEx.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Works like the single-argument RunScript, but fills in a parameter first and can stay
        /// silent on errors when ShowMessages is false.
        /// </summary>
        private bool RunScript(string strFile, string argument, bool ShowMessages) {
            // Every "[ARGUMENT]" token is replaced before splitting, so a GO line inside the
            // argument would also split the script.
            string[] commands = ParseScriptToCommands(strFile.Replace("[ARGUMENT]", argument));

            try {
                if (sqlCon.State != ConnectionState.Open)
                 sqlCon.Open();
                sqlCmd.Connection = sqlCon;
                foreach (string sqlCommand in commands) {
                    if (sqlCommand.Length > 0) {
                        sqlCmd.CommandText = sqlCommand;
                        sqlCmd.ExecuteNonQuery();
                    }
                }
            }
            catch (SqlCeException sqlEx) {
                if (ShowMessages) {
                    MessageBox.Show(sqlEx.NativeError.ToString() + " " + sqlEx.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the schema version from the AppInfo_db table and compares it with v. Any read or
        /// parse problem becomes Failed.
        /// </summary>
        private int CheckVersion(Version v) {
            this.txtStatus.Text = "Check database version...";
            this.txtStatus.Refresh();

            try {
                // Runs on the shared connection. If SetupDatabase left it unopened, or the table
                // is missing, the query throws and the general catch below returns Failed.
                this.sqlCmd      = new SqlCeCommand("SELECT value from AppInfo_db where property='version'", this.sqlCon);
                string dbVersion = (string) this.sqlCmd.ExecuteScalar();
                // A missing 'version' row makes ExecuteScalar return null, which counts as Failed
                // rather than as a missing database.
                if (dbVersion == null)
                    //no version available
                    return (int) VersionCheck.Failed;
                // A value that is not a dotted version string makes this constructor throw, and
                // the general catch turns that into Failed.
                Version dbv = new Version(dbVersion);
                // The connection is closed once the version has been read, so callers that need it
                // again must reopen it, as RunScript does.
                this.sqlCon.Close();

                if (dbv == v)
                    //Versions are equal
                    return (int) VersionCheck.Equal;

                if (dbv > v) //Database version is more new then running version
                    return (int) VersionCheck.DatabaseIsMoreNew;

                if (dbv < v) //Datababase version is older then running version, 
                    return (int) VersionCheck.DatabaseIsOlder;

            }
            catch (System.Data.SqlClient.SqlException sqlEx) {
                MessageBox.Show(sqlEx.Number.ToString() + " " + sqlEx.Message);
                return (int) VersionCheck.Failed;
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message);
                return (int) VersionCheck.Failed;
            }

            return (int) VersionCheck.Failed; //Should never get here
        }

        /// <summary>
        /// Splits a script into batches at "GO" followed by CRLF, ignoring case. For example,
        /// "CREATE TABLE a (x int)\r\nGO\r\nINSERT ...\r\nGO\r\n" gives "CREATE TABLE a (x
        /// int)\r\n", "INSERT ...\r\n" and a final empty string.
        /// </summary>
        private static string[] ParseScriptToCommands(string strScript) {
            string[] arrScript = System.Text.RegularExpressions.Regex.Split(strScript, "GO\r\n",
                                                                            System.Text.RegularExpressions.
                                                                                RegexOptions.
                                                                                IgnoreCase); // Split executing scripts
            return arrScript;
        }




        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a progress bar, a read-only multiline status box and one button. The
        /// wiring of the Shown event here is what starts all the work.
        /// </summary>
        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 12);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(447, 23);
            this.progressBar.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(384, 91);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(12, 41);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(366, 73);
            this.txtStatus.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this.ClientSize = new System.Drawing.Size(471, 126);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Manage Tracer Database";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
