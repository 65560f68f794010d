using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using System.Linq;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.SqlServer.Management.Sdk.Sfc;
using Microsoft.SqlServer.Management.Common;

namespace Quest.ProjectLucy.Plugin.v2008
{
	public class ObjectExplorerManager
	{
		PropertyInfo _piChangedNodes;
		/// <summary>
		/// Holds the hash codes of the menu handlers that already carry the item, so it is added
		/// once per handler rather than on every selection.
		/// </summary>
		HashSet<int> _menusWithProjectLucyItem = new HashSet<int>();

		public ObjectExplorerManager()
		{
			SetObjectExplorerEventProvider();
		}

		public ObjectExplorerContextMenuItem ContextMenuItem { get; set; }

		/// <summary>
		/// Returns the server name of the selected node.
		/// </summary>
		public string GetSelectedNodeServer()
		{
			// This throws if no node has been selected yet, because Parent is still null.
			Urn urn = new Urn(ContextMenuItem.Parent.Context);

			return urn.GetNameForType("Server");
		}

		/// <summary>
		/// Returns the connection string of the selected node.
		/// </summary>
		public string GetSelectedNodeConnectionString()
		{
			// Returns an empty string instead of null, and the caller treats both the same way.
			if (ContextMenuItem.Parent == null || ContextMenuItem.Parent.Connection == null)
				return "";

			return ContextMenuItem.Parent.Connection.ConnectionString;
		}

		/// <summary>
		/// Set the Object Explorer event provider. In 2008R2, we can't use the same
		/// method as we have for a 2005 add-in, so we look for the older event provider
		/// type and otherwise use the new method.
		/// </summary>
		private void SetObjectExplorerEventProvider()
		{
			// Without the Object Explorer service no event is hooked, and the item is never added.
			if (GetObjectExplorerService() == null)
				return;

			Assembly assem = null;

			try
			{
				// If neither assembly can be loaded, the second load throws out of the
				// constructor.
				assem = Assembly.Load("SqlWorkbench.Interfaces");
			}
			catch
			{
				assem = Assembly.Load("Microsoft.SqlServer.Express.SqlWorkbench.Interfaces");
			}

			// The presence of this type decides which way the selection event is hooked.
			Type type = assem.GetType("Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.IObjectExplorerEventProvider");

			// If we found the event provider type then use the 2005-2008 method
			if (type != null)
			{
				SetPre2008R2ObjectExplorerEventProvider(type);
				return;
			}

			// otherwise use the 2008R2 method
			Set2008R2AndAboveObjectExplorerEventProvider();
		}

		private void SetPre2008R2ObjectExplorerEventProvider(Type t)
		{
			// Get our method that will be called when the OE selection changes
			MethodInfo method = GetType().GetMethod("ObjectExplorer_SelectionChanged", BindingFlags.Instance | BindingFlags.NonPublic);

			// now connect it to the Object Explorer selection changed event
			object oe = ((IServiceProvider)GetObjectExplorerService()).GetService(t);

			EventInfo eventInfo = t.GetEvent("SelectionChanged", BindingFlags.Instance | BindingFlags.Public);

			// Both hooks bind to ObjectExplorer_SelectionChanged by name, so renaming that method
			// or changing its signature breaks them at run time.
			Delegate d = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);

			eventInfo.AddEventHandler(oe, d);
		}

		private void Set2008R2AndAboveObjectExplorerEventProvider()
		{
			Type oeContainerType = GetObjectExplorerService().GetType();

			// Get our method that will be called when the OE selection changes
			MethodInfo method = GetType().GetMethod("ObjectExplorer_SelectionChanged", BindingFlags.Instance | BindingFlags.NonPublic);

			// now connect it to the Object Explorer selection changed event
			int count;
			INodeInformation[] nodes;

			IObjectExplorerService oe = GetObjectExplorerService();

			oe.GetSelectedNodes(out count, out nodes);

			// This walks the service's Container, then Components, to a ContextService and its
			// ObjectExplorerContext, all by reflection; any missing member fails with a null
			// reference.
			var containerProperty = oeContainerType.GetProperty("Container", BindingFlags.Instance | BindingFlags.Public);

			object oeContainer = containerProperty.GetValue(oe, null);

			var componentsProperty = oeContainer.GetType().GetProperty("Components", BindingFlags.Instance | BindingFlags.Public);

			ComponentCollection components = componentsProperty.GetValue(oeContainer, null) as ComponentCollection;

			// This is a substring match on the type name, and the first match wins.
			var contextService = (from cmp in components.OfType<Component>()
								  where cmp.GetType().FullName.Contains("ContextService")
								  select cmp).FirstOrDefault();

			if (contextService == null)
				throw new Exception("Can't find ObjectExplorer ContextService.");

			var contextProperty = contextService.GetType().GetProperty("ObjectExplorerContext", BindingFlags.Instance | BindingFlags.Public);

			var oeContext = contextProperty.GetValue(contextService, null);

			EventInfo eventInfo = oeContext.GetType().GetEvent("CurrentContextChanged", BindingFlags.Instance | BindingFlags.Public);

			Delegate d = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);

			eventInfo.AddEventHandler(oeContext, d);

		}

		private static IObjectExplorerService GetObjectExplorerService()
		{
			return ServiceCache.ServiceProvider.GetService(typeof(IObjectExplorerService)) as IObjectExplorerService;
		}

		void ObjectExplorer_SelectionChanged(object sender, NodesChangedEventArgs args)
		{
			// The ChangedNodes property is looked up once from the first event's args and reused
			// for later events.
			if (_piChangedNodes == null)
				_piChangedNodes = args.GetType().GetProperty("ChangedNodes", BindingFlags.Instance | BindingFlags.Public);

			// we have our event info, so get the selected node(s)
			IList nodes = _piChangedNodes.GetValue(args, null) as IList;

			// we only care about one
			if (nodes.Count <= 0)
				return;

			// Only the first changed node is used; a multi-selection is reduced to it.
			var selectedNode = nodes[0] as INodeInformation;

			// early out if there is no selected node
			if (selectedNode == null)
				return;

			// The comparison is case-insensitive, and only the top-level "server" URN path
			// matches.
			string urnPath = selectedNode.UrnPath.ToLower();

			// only handle server nodes
			if (urnPath != "server")
				return;

			// Parent is updated before the menu check, so the item follows the latest server even
			// when it is already in the menu.
			UpdateServer(selectedNode);

			AddObjectExplorerContextMenu(selectedNode);
		}

		/// <summary>
		/// Update the server that the context menu item is using.
		/// </summary>
		/// <param name="selectedNode"></param>
		private void UpdateServer(INodeInformation selectedNode)
		{
			// always update the selected node so we get the correct server
			ContextMenuItem.Parent = selectedNode;
		}

		void AddObjectExplorerContextMenu(INodeInformation selectedNode)
		{
			// The hash code of the menu handler is used as its identity; two handlers with the
			// same hash would share one entry.
			IMenuHandler menuHandler = (IMenuHandler)((IServiceProvider)selectedNode).GetService(typeof(IMenuHandler));

			// Make sure we haven't already added the item to this node type's context menu
			if (_menusWithProjectLucyItem.Contains(menuHandler.GetHashCode()))
				return;

			HierarchyObject ho = menuHandler as HierarchyObject;

			if (ho == null || !(ho is IWinformsMenuHandler))
				return;

			// Add the context menu item for this instance
			ho.AddChild("ProjectLucyContextMenu", ContextMenuItem);

			// The handler is recorded only after AddChild succeeds, so one that is skipped or
			// fails can be tried again.
			_menusWithProjectLucyItem.Add(menuHandler.GetHashCode());
		}
	}
}
