/*
 * Checks the add-in as the ObjectExplorerForm host loads it: each test gets its own form, shown in
 * the constructor and closed in Dispose, and reads the add-in's private Connect fields by
 * reflection. The tests cover loading at startup and a failed load reported in a
 * ThreadExceptionDialog, the context-menu item on server nodes and which server it follows,
 * starting the executable with the connection string in its environment, and command routing
 * through QueryStatus and Exec until the form closes. Started processes are found through /proc
 * and compared with those running when the test began.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using EnvDTE80;
using Extensibility;
using Quest.ProjectLucy.Plugin.Common;
using Quest.ProjectLucy.Plugin.v2008;
using SsmsStandIn;
using Xunit;

namespace ProjectLucy.Tests
{
    /// <summary>
    /// The add-in as the SSMS stand-in loads it, with a server node and a folder under it.
    /// </summary>
    public class AddInTests : IDisposable
    {
        /// <summary>
        /// The launch test expects this exact text in the started process's environment, and the
        /// server node's menu shows its Data Source part.
        /// </summary>
        const string ConnectionString = "Data Source=127.0.0.1,14330;User ID=lucy;Password=lucy";
        readonly ObjectExplorerForm _host = new ObjectExplorerForm(ConnectionString);

        public AddInTests()
        {
            _host.Show();
        }

        public void Dispose()
        {
            _host.Close();
        }

        TreeNode Server
        {
            get { return _host.Tree.Nodes[0]; }
        }

        ObjectExplorerManager Manager
        {
            get { return (ObjectExplorerManager)Field("_objectExplorerManager"); }
        }

        /// <summary>
        /// Reads a non-public instance field of Connect from the loaded add-in; the name must match
        /// the field exactly, or GetField yields null and the call throws.
        /// </summary>
        object Field(string name)
        {
            return typeof(Connect).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_host.AddIn);
        }

        TreeNode AddServer(string name, string connectionString)
        {
            var node = new Node("Server", name, connectionString == null ? null : new ConnectionInfo(connectionString));
            _host.Tree.Nodes.Add(node.TreeNode);
            return node.TreeNode;
        }

        static string[] Menu(TreeNode node)
        {
            return ObjectExplorerForm.ContextMenuFor(node).Items.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
        }

        /// <summary>
        /// Filled as each test instance is built, before the test body runs, so processes already
        /// running are left out of StartedProjectLucyProcesses.
        /// </summary>
        readonly int[] _runningBefore = ProjectLucyProcesses();

        static int[] ProjectLucyProcesses()
        {
            // Keeps numeric /proc entries whose cmdline contains the executable name; an
            // IOException, as when a process exits between listing and reading, counts as no
            // match.
            return Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(pid => pid.All(char.IsDigit))
                .Where(pid => { try { return File.ReadAllText("/proc/" + pid + "/cmdline").Contains("ProjectLucy.exe"); } catch (IOException) { return false; } })
                .Select(int.Parse).ToArray();
        }

        int[] StartedProjectLucyProcesses()
        {
            return ProjectLucyProcesses().Except(_runningBefore).ToArray();
        }

        [Fact]
        public void LoadsAtStartupAndShowsAFailureThere()
        {
            Assert.NotNull(Field("_commandBarHelper"));
            Assert.Equal("Project Lucy", Manager.ContextMenuItem.Text);

            var explorer = new ObjectExplorerService(new TreeView());
            new Container().Add(explorer);
            // LoadAddIn runs against a bare service on a new TreeView and a host named Other;
            // WhenOpen collects the error dialog's text and closes it.
            string shown = Ui.WhenOpen<ThreadExceptionDialog>(() => ObjectExplorerForm.LoadAddIn(explorer, new Host("Other"), new Connect()), Ui.AllText);
            Assert.Contains("Can't find ObjectExplorer ContextService.", shown);
        }

        [Fact]
        public void AddsTheItemToServerMenusOnceAndFollowsTheLatestServer()
        {
            TreeNode other = AddServer("other", "Data Source=other");
            // Selecting the server, its folder and the server again must leave a single copy of
            // the item on the server's menu.
            _host.Tree.SelectedNode = Server;
            _host.Tree.SelectedNode = Server.Nodes[0];
            _host.Tree.SelectedNode = Server;
            Assert.Equal(new[] { "127.0.0.1,14330", "Project Lucy" }, Menu(Server));
            Assert.Equal(new[] { "Databases" }, Menu(Server.Nodes[0]));
            Assert.Equal("127.0.0.1,14330", Manager.GetSelectedNodeServer());

            // After choosing other and then a folder of the first server, the manager still
            // reports other, so it follows the last server node selected rather than the current
            // node.
            _host.Tree.SelectedNode = other;
            _host.Tree.SelectedNode = Server.Nodes[0];
            Assert.Equal("other", Manager.GetSelectedNodeServer());
            Assert.Equal("Data Source=other", Manager.GetSelectedNodeConnectionString());
        }

        [Fact]
        public void TheItemStartsProjectLucyOnTheServer()
        {
            _host.Tree.SelectedNode = AddServer("offline", null);
            // Index 1 is the add-in item, after the server caption that comes first on server
            // menus.
            Func<ToolStripItem> item = () => ObjectExplorerForm.ContextMenuFor(_host.Tree.SelectedNode).Items[1];
            Assert.NotNull(Ui.WhenOpen<Form>(() => item().PerformClick(), form => form.Text));
            Assert.Empty(StartedProjectLucyProcesses());

            _host.Tree.SelectedNode = Server;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectLucy.exe");
            // With the executable renamed, the click must show a window and start nothing; it is
            // moved back before the next click.
            File.Move(exe, exe + ".away");
            Assert.NotNull(Ui.WhenOpen<Form>(() => item().PerformClick(), form => form.Text));
            File.Move(exe + ".away", exe);
            Assert.Empty(StartedProjectLucyProcesses());

            item().PerformClick();
            Assert.True(Ui.WaitFor(() => StartedProjectLucyProcesses().Length == 1));
            int pid = StartedProjectLucyProcesses()[0];
            // Read before Kill, since the /proc entry goes with the process; environ entries are
            // NUL-separated, so the NUL on each side matches the whole entry.
            string environment = File.ReadAllText("/proc/" + pid + "/environ");
            System.Diagnostics.Process.GetProcessById(pid).Kill();
            Assert.Contains("\0ConnectionString=" + ConnectionString + "\0", environment);
        }

        [Fact]
        public void HostCommandsReachTheHelperUntilShutdown()
        {
            bool ran = false;
            ((CommandBarHelper)Field("_commandBarHelper")).AddCommand(vsCommandControlType.vsCommandControlTypeButton, "Trace", "Trace").AddFunctionToRun(() => ran = true);
            // The host knows the command by the add-in's full type name plus the name given to
            // AddCommand.
            string name = typeof(Connect).FullName + ".Trace";
            vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
            object text = null, none = null;
            bool handled = false;
            _host.AddIn.QueryStatus(name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
            _host.AddIn.Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref none, ref none, ref handled);
            Assert.Equal(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported, status);
            Assert.True(handled && ran);

            var late = new Connect();
            Array custom = new object[0];
            late.OnConnection(_host.Host.Application, ext_ConnectMode.ext_cm_AfterStartup, _host.Host.AddIn, ref custom);
            late.Exec(name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref none, ref none, ref handled);
            Assert.True(handled);

            // Closing the form shuts the add-in down, which must remove every command it
            // registered with the host.
            _host.Close();
            Assert.Empty(_host.Host.Commands);
        }
    }
}
