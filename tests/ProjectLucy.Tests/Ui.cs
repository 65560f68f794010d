using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using System.Windows.Forms;
using Quest.ProjectLucy.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectLucy.Tests
{
    /// <summary>
    /// Drives the program's windows as a person would: finds controls by name, clicks, and pumps
    /// messages until something shows.
    /// </summary>
    static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        public static Page ActivePage(Form mainForm)
        {
            return mainForm.Controls.OfType<Page>().Single(page => page.Visible);
        }

        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Runs the action, which opens a modal window or runs a message loop; once a window of
        /// type T opens, reads it, then closes every window opened since the action began.
        /// </summary>
        public static string WhenOpen<T>(Action action, Func<T, string> read) where T : Form
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            string text = null;
            bool seen = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form[] opened = Application.OpenForms.Cast<Form>().Except(before).ToArray();
                T shown = opened.OfType<T>().FirstOrDefault(form => form.Visible);
                if (!seen && shown == null)
                    return;
                if (!seen)
                    text = read(shown);
                seen = true;
                foreach (Form form in opened.Reverse())
                    form.Close();
            };
            timer.Start();
            action();
            timer.Dispose();
            return text;
        }

        /// <summary>
        /// The texts of a window and all its controls.
        /// </summary>
        public static string AllText(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(AllText));
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Starts the SQL Server stand-in on a free port and waits for its line saying it listens.
        /// </summary>
        public static Process StartSqlServer(int port, string loginsWithoutAlterTrace)
        {
            var process = Process.Start(new ProcessStartInfo("mono", string.Format("SqlServerStandIn.exe {0} {1}", port, loginsWithoutAlterTrace))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            process.StandardOutput.ReadLine();
            return process;
        }
    }
}
