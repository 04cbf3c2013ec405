/*
 * Parses the single optional command-line option into ExecutionOptions and runs MainForm with it.
 */
using System;
using System.Windows.Forms;

namespace PrepTracer {
    static class Program {
        /// <summary>
        /// PrepTracer ADD | REMOVE | INSTALLEXTENSION; without an argument the database is added.
        /// </summary>
        [STAThread]
        static int Main(string[] args) {
            ExecutionOptions options = ExecutionOptions.ADD;
            if (args.Length > 0) {
                try {
                    // Leading slashes and dashes are dropped and case is ignored, so /remove,
                    // -Remove and REMOVE all parse.
                    options = (ExecutionOptions) Enum.Parse(typeof(ExecutionOptions), args[0].TrimStart('/', '-'), true);
                }
                catch (ArgumentException) {
                    Console.Error.WriteLine("Usage: PrepTracer [ADD|REMOVE|INSTALLEXTENSION]");
                    // An unknown option exits with code 1 before any window opens.
                    return 1;
                }
            }
            Application.EnableVisualStyles();
            MainForm form = new MainForm();
            form.Options = options;
            Application.Run(form);
            return 0;
        }
    }
}
