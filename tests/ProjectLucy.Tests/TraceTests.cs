/*
 * Drives AppController and its pages against a SQL server process started for each test on a free
 * port, with a new temporary folder for trace files. Each test sets the static
 * Configuration.ConnectionString with a chosen login before building the controller, so the login
 * picks the server's behaviour. Dispose closes the main form, kills the server if it is still
 * running and deletes the folder with its contents.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Quest.ProjectLucy;
using Quest.ProjectLucy.Trace;
using Quest.ProjectLucy.UI;
using Quest.ProjectLucy.WinFormsApp;
using Xunit;

namespace ProjectLucy.Tests
{
    /// <summary>
    /// The trace jobs against the SQL Server stand-in, through AppController and its pages.
    /// </summary>
    public class TraceTests : IDisposable
    {
        readonly int _port = Ui.FreePort();
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, a unique folder name for each test.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Process _server;
        AppController _controller;
        Form _main;

        public TraceTests()
        {
            // nopermission is passed as the server's loginsWithoutAlterTrace argument and is the
            // login the permission test uses.
            _server = Ui.StartSqlServer(_port, "nopermission");
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _main.Close();
            // One test kills the server itself, so it may have exited already.
            if (!_server.HasExited)
                _server.Kill();
            Directory.Delete(_folder, true);
        }

        Page Page
        {
            get { return Ui.ActivePage(_main); }
        }

        string Text(string name)
        {
            return Ui.Find<Label>(Page, name).Text;
        }

        void Open(string login)
        {
            // Open can run twice in one test; the previous main form is closed first.
            if (_main != null)
                _main.Close();
            Configuration.ConnectionString = string.Format("Data Source=127.0.0.1,{0};User ID={1};Password=lucy", _port, login);
            _controller = new AppController();
            _main = _controller.Init();
            _main.Show();
        }

        void StartTrace(string login, string folder)
        {
            Open(login);
            Ui.Find<TextBox>(Page, "txtFolder").Text = folder;
            Ui.Click(Page, "btnStart");
        }

        [Fact]
        public void StartsATraceAndCountsDown()
        {
            StartTrace("lucy", _folder);
            Assert.IsType<TraceInProgressPage>(Page);
            Assert.Equal(_folder, Path.GetDirectoryName(Text("lblTraceFilePath")));
            Assert.True(File.Exists(Text("lblTraceFilePath")));
            string remaining = Text("lblTimeRemaining");
            // A new trace's remaining time starts just under one hour and must change within 3
            // seconds.
            Assert.Matches("^00:59:[0-5][0-9]$", remaining);
            Assert.True(Ui.WaitFor(() => Text("lblTimeRemaining") != remaining, 3));
        }

        [Fact]
        public void WithoutPermissionOrServerShowsUnableToConnect()
        {
            StartTrace("nopermission", _folder);
            Assert.IsType<UnableToConnectPage>(Page);
            Assert.Equal("127.0.0.1," + _port, Text("lblServer"));
            Ui.Click(Page, "btnRetry");
            Assert.IsType<UnableToConnectPage>(Page);
            Ui.Click(Page, "btnBack");
            Assert.IsType<TraceConfigurationPage>(Page);

            // With the server gone, even the permitted login ends on the same page.
            _server.Kill();
            _server.WaitForExit();
            StartTrace("lucy", _folder);
            Assert.IsType<UnableToConnectPage>(Page);
        }

        [Fact]
        public void ATraceFileTheServerCannotCreateShowsItsError()
        {
            string missing = Path.Combine(_folder, "missing");
            StartTrace("lucy", missing);
            Assert.IsType<UnableToCreateTraceFilePage>(Page);
            Assert.Equal(missing, Path.GetDirectoryName(Text("lblTraceFilePath")));
            Assert.Equal(string.Format("The folder '{0}' does not exist.", missing), Text("lblErrorDetails"));
            Directory.CreateDirectory(missing);
            Ui.Click(Page, "btnRetry");
            Assert.IsType<TraceInProgressPage>(Page);

            // Empty files named for now and the next two seconds, so the name the next start picks
            // already exists even if the clock moves on meanwhile.
            for (int second = 0; second < 3; second++)
                File.Create(Path.Combine(_folder, "ProjectLucy_" + DateTime.Now.AddSeconds(second).ToString("yyyyMMdd_HHmmss") + ".trc")).Dispose();
            StartTrace("lucy", _folder);
            Assert.IsType<UnableToCreateTraceFilePage>(Page);
            Assert.Equal(string.Format("The file '{0}' already exists.", Text("lblTraceFilePath")), Text("lblErrorDetails"));
            Ui.Click(Page, "btnBack");
            Assert.IsType<TraceConfigurationPage>(Page);
        }

        [Fact]
        public void ATraceWhoseTimeIsUpReachesTheFinishedPage()
        {
            Open("lucy");
            // Starts directly with a zero-minute duration, so time is up and the finished page is
            // expected within 5 seconds, showing the same file path.
            _controller.StartTracing(new TraceConfiguration { DurationInMinutes = 0, MaxSize = 10, FolderPath = _folder });
            string path = Text("lblTraceFilePath");
            Assert.True(Ui.WaitFor(() => Page is TraceFinishedPage, 5));
            Assert.Equal(path, Text("lblTraceFilePath"));
            Ui.Click(Page, "btnNewTrace");
            Assert.IsType<TraceConfigurationPage>(Page);
        }
    }
}
