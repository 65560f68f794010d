// Stands in for SQL Server Management Studio's SqlWorkbench.Interfaces assembly: only the Object
// Explorer types and members that the Project Lucy add-in calls or implements, and that the SSMS
// stand-in (stubs/SsmsStandIn) serves. It has no IObjectExplorerEventProvider, as SSMS 2008 R2
// and later, so the add-in hooks selection through the Object Explorer's ContextService.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.UI.VSIntegration
{
    /// <summary>
    /// The host's services, set by the host before it loads add-ins.
    /// </summary>
    public static class ServiceCache
    {
        public static IServiceProvider ServiceProvider { get; set; }
    }
}

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public interface IObjectExplorerService
    {
        void GetSelectedNodes(out int count, out INodeInformation[] nodes);
    }

    /// <summary>
    /// A node of the Object Explorer tree; GetService(typeof(IMenuHandler)) gives its menu handler.
    /// </summary>
    public interface INodeInformation : IServiceProvider
    {
        string UrnPath { get; }
        string Context { get; }
        SqlOlapConnectionInfoBase Connection { get; }
    }

    public delegate void NodesChangedEventHandler(object sender, NodesChangedEventArgs args);

    public class NodesChangedEventArgs : EventArgs
    {
        public NodesChangedEventArgs(IList<INodeInformation> changedNodes)
        {
            ChangedNodes = changedNodes;
        }

        public IList<INodeInformation> ChangedNodes { get; private set; }
    }

    public interface IMenuHandler
    {
        string Text { get; }
        CommandID ContextMenuID { get; }
        void DoDefaultAction();
        void FillMenuCommands(IMenuCommandService menuCommands);
        void InvokeProperties();
        event EventHandler OnRefresh;
        void UpdateMenuCommandsStatus(MenuCommand menuCommand);
    }

    public interface IWinformsMenuHandler
    {
        ToolStripItem[] GetMenuItems();
    }

    /// <summary>
    /// A node type's menu handler, which add-ins extend with children of their own.
    /// </summary>
    public abstract class HierarchyObject
    {
        readonly List<object> _children = new List<object>();

        public void AddChild(string name, object child)
        {
            _children.Add(child);
        }

        public IEnumerable<object> Children
        {
            get { return _children; }
        }
    }
}
