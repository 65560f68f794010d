// Stands in for SQL Server Management Studio for the Project Lucy add-in: an Object Explorer window
// with the server of the connection string given as the argument and a folder under it. It serves
// the Object Explorer service beside a ContextService, as SSMS 2008 R2 and later do, loads the
// add-in at startup as SSMS does, raises the selection event, shows each node's context menu from
// its menu handler and the handler's children, and unloads the add-in when it closes.
// Usage: SsmsStandIn.exe "<connection string>"
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Quest.ProjectLucy.Plugin.v2008;

namespace SsmsStandIn
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new ObjectExplorerForm(args[0]));
        }
    }

    public class ObjectExplorerForm : Form
    {
        public readonly Host Host = new Host(typeof(Connect).FullName);
        public readonly Connect AddIn = new Connect();
        public readonly TreeView Tree = new TreeView { Dock = DockStyle.Fill };

        public ObjectExplorerForm(string connectionString)
        {
            Text = "Object Explorer";
            ClientSize = new Size(300, 400);
            Controls.Add(Tree);
            var server = new Node("Server", new SqlConnectionStringBuilder(connectionString).DataSource, new ConnectionInfo(connectionString));
            var folder = new Node("Server/DatabasesFolder", "Databases", null);
            Tree.Nodes.Add(server.TreeNode);
            server.TreeNode.Nodes.Add(folder.TreeNode);
            server.TreeNode.Expand();

            var explorer = new ObjectExplorerService(Tree);
            var container = new Container();
            container.Add(explorer);
            container.Add(new ContextService(explorer));
            LoadAddIn(explorer, Host, AddIn);

            Tree.NodeMouseClick += Tree_NodeMouseClick;
        }

        /// <summary>
        /// Serves the Object Explorer, then connects the add-in at startup as SSMS does.
        /// </summary>
        public static void LoadAddIn(ObjectExplorerService explorer, Host host, Connect addIn)
        {
            var services = new ServiceContainer();
            services.AddService(typeof(IObjectExplorerService), explorer);
            ServiceCache.ServiceProvider = services;
            Array custom = new object[0];
            addIn.OnConnection(host.Application, ext_ConnectMode.ext_cm_Startup, host.AddIn, ref custom);
            addIn.OnStartupComplete(ref custom);
        }

        /// <summary>
        /// The node's context menu: its menu handler's items, then those of the handler's children.
        /// </summary>
        public static ContextMenuStrip ContextMenuFor(TreeNode treeNode)
        {
            var menu = (NodeMenu)((Node)treeNode.Tag).GetService(typeof(IMenuHandler));
            var strip = new ContextMenuStrip();
            strip.Items.AddRange(menu.GetMenuItems());
            foreach (IWinformsMenuHandler child in menu.Children.OfType<IWinformsMenuHandler>())
                strip.Items.AddRange(child.GetMenuItems());
            return strip;
        }

        void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            Tree.SelectedNode = e.Node;
            ContextMenuFor(e.Node).Show(Tree, e.Location);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Array custom = new object[0];
            AddIn.OnBeginShutdown(ref custom);
            AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            base.OnFormClosed(e);
        }
    }

    /// <summary>
    /// The Object Explorer service: gives the selected node.
    /// </summary>
    public class ObjectExplorerService : Component, IObjectExplorerService
    {
        readonly TreeView _tree;

        public ObjectExplorerService(TreeView tree)
        {
            _tree = tree;
        }

        public TreeView Tree
        {
            get { return _tree; }
        }

        public void GetSelectedNodes(out int count, out INodeInformation[] nodes)
        {
            nodes = _tree.SelectedNode == null ? new INodeInformation[0] : new[] { (INodeInformation)_tree.SelectedNode.Tag };
            count = nodes.Length;
        }
    }

    /// <summary>
    /// Raises CurrentContextChanged with each node selected in the tree.
    /// </summary>
    public class ContextService : Component
    {
        public ContextService(ObjectExplorerService explorer)
        {
            ObjectExplorerContext = new ObjectExplorerContext();
            explorer.Tree.AfterSelect += (sender, e) => ObjectExplorerContext.Select((INodeInformation)e.Node.Tag);
        }

        public ObjectExplorerContext ObjectExplorerContext { get; private set; }
    }

    public class ObjectExplorerContext
    {
        public event NodesChangedEventHandler CurrentContextChanged;

        public void Select(INodeInformation node)
        {
            if (CurrentContextChanged != null)
                CurrentContextChanged(this, new NodesChangedEventArgs(new[] { node }));
        }
    }

    public class Node : INodeInformation
    {
        readonly NodeMenu _menu;

        public Node(string urnPath, string name, SqlOlapConnectionInfoBase connection)
        {
            UrnPath = urnPath;
            Context = urnPath == "Server" ? string.Format("Server[@Name='{0}']", name) : string.Format("Server/Folder[@Name='{0}']", name);
            Connection = connection;
            TreeNode = new TreeNode(name) { Tag = this };
            _menu = new NodeMenu(name);
        }

        public string UrnPath { get; private set; }
        public string Context { get; private set; }
        public SqlOlapConnectionInfoBase Connection { get; private set; }
        public TreeNode TreeNode { get; private set; }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IMenuHandler) ? _menu : null;
        }
    }

    /// <summary>
    /// A node's menu handler; its own item is the node's name as a title.
    /// </summary>
    public class NodeMenu : HierarchyObject, IMenuHandler, IWinformsMenuHandler
    {
        public NodeMenu(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public CommandID ContextMenuID
        {
            get { return null; }
        }

        public ToolStripItem[] GetMenuItems()
        {
            return new ToolStripItem[] { new ToolStripMenuItem(Text) { Enabled = false } };
        }

        public void DoDefaultAction()
        { }

        public void FillMenuCommands(IMenuCommandService menuCommands)
        { }

        public void InvokeProperties()
        { }

        public event EventHandler OnRefresh
        {
            add { }
            remove { }
        }

        public void UpdateMenuCommandsStatus(MenuCommand menuCommand)
        { }
    }

    /// <summary>
    /// The node's connection, giving the connection string as it was given.
    /// </summary>
    public class ConnectionInfo : SqlOlapConnectionInfoBase
    {
        readonly string _connectionString;

        public ConnectionInfo(string connectionString) : base(ConnectionType.Sql)
        {
            _connectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
        }

        public override IDbConnection CreateConnectionObject()
        {
            return new SqlConnection(_connectionString);
        }

        protected override void ConnectionParmsChanged()
        { }
    }
}
