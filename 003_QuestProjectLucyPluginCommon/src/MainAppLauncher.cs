/*
 * Starts ProjectLucy.exe from the folder holding this assembly and hands it the connection string
 * as an environment variable. A missing exe shows a stop message, and start errors appear in a
 * dialog instead of being thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Quest.ProjectLucy.Plugin.Common
{
    public class MainAppLauncher
    {
        private const string ExeFileName = "ProjectLucy.exe";

        public static void Launch(string connectionString)
        {
            string thisAssemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string ProjectLucyExe = Path.Combine(thisAssemblyFolder, ExeFileName);
            if (!File.Exists(ProjectLucyExe))
            {
                MessageBox.Show(string.Format("{0} is not in '{1}' folder. You may need to re-install Project Lucy plug-in.", ExeFileName, thisAssemblyFolder), "Project Lucy", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            try
            {
                // Disposing frees only this handle; the started program keeps running.
                using (Process p = new Process())
                {
                    p.StartInfo.EnvironmentVariables["ConnectionString"] = connectionString;
                    // StartInfo environment variables only reach the child process when shell
                    // execute is off.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.FileName = ProjectLucyExe;
                    p.Start();
                }
            }
            catch (Exception ex)
            {
                using (ThreadExceptionDialog df = new ThreadExceptionDialog(ex))
                {
                    df.ShowDialog();
                }
            }
        }
    }
}
