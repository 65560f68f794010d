using System;
using System.Windows.Forms;
using Quest.ProjectLucy.UI;

namespace Quest.ProjectLucy.WinFormsApp
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Okay, this is a little strange, pay attention:
            // We need SSMS to be started with an environment variable called "ConnectionString"
            // Then we need to immediately clear it before starting a DB session because
            // the ladle will pick it up from the session environment variables and end up
            // copying the user's startup connectionstring
            GlobalExceptionHandler.AddHandlers();
            // Handlers are registered before this block so failures during startup still reach the
            // error form.
            try {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Configuration.ConnectionString = GetConnectionStringFromEnvironmentVariable();
                // The environment variable wins over the first argument; with neither, only the
                // notice form runs.
                if (String.IsNullOrEmpty(Configuration.ConnectionString)) {
                    if (args.Length == 0) {
                        Application.Run(new LaunchedOutsideMgmtStudio());
                        return;
                    }
                    Configuration.ConnectionString = args[0];
                }
                Application.Run(new AppController().Init());
            } catch (Exception ex) {
                GlobalExceptionHandler.ShowErrorForm(ex);
            }
        }

        /// <summary>
        /// Clears the variable only when it held a value, so later child processes do not inherit
        /// the startup connection string.
        /// </summary>
        static string GetConnectionStringFromEnvironmentVariable() {
            string connect = Environment.GetEnvironmentVariable("ConnectionString");
            if(!String.IsNullOrEmpty(connect))
                Environment.SetEnvironmentVariable("ConnectionString", null);
            return connect;
        }
    }
}
