using System;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using System.Windows.Forms;
using System.ComponentModel.Design;
using Quest.ProjectLucy.Plugin.Common;

namespace Quest.ProjectLucy.Plugin.v2008
{
	/// <summary>
	/// Implementing IWinformsMenuHandler adds a single menu item to the Object Explorer context menu.
	/// </summary>
	public class ObjectExplorerContextMenuItem : IWinformsMenuHandler, IMenuHandler
	{
		/// <summary>
		/// Callback delegate for when the ObjectExplorer menu item is clicked.
		/// </summary>
		/// <param name="menuText">The text of the selected menu item.</param>
		public delegate void delClickAction(string menuText);
		delClickAction _clickAction;

		public ObjectExplorerContextMenuItem(string menuText, delClickAction clickAction)
		{
			Text = menuText;
			_clickAction = clickAction;
		}

		void Item_Click(object sender, EventArgs e)
		{
			// A null callback makes a click do nothing.
			if(_clickAction != null)
				_clickAction(this.Text);
		}

		#region IWinformsMenuHandler Members

		public ToolStripItem[] GetMenuItems()
		{
			// A new item is built on each call, so every time the host asks for menu items it gets
			// a fresh one with the current text and handler.
			ToolStripMenuItem item = new ToolStripMenuItem(
				this.Text,
				Resources.ImageProjectLucy16,
				new EventHandler(Item_Click));

			return new ToolStripItem[] { item };
		}

		#endregion

		#region IMenuHandler Members

		public string Text { get; private set; }

		public System.ComponentModel.Design.CommandID ContextMenuID
		{
			// Null here, together with the empty members below, means this handler adds no
			// command-based menu entries; only the WinForms item from GetMenuItems is used.
			get { return null; }
		}

		public void DoDefaultAction()
		{ }

		public void FillMenuCommands(System.ComponentModel.Design.IMenuCommandService menuCommands)
		{ }

		public void InvokeProperties()
		{ }

		public event EventHandler OnRefresh
		{
			// Handlers are dropped, so subscribers to OnRefresh are never called.
			add { }
			remove { }
		}

		/// <summary>
		/// Set by the manager to the last selected server node; the connection string is read from
		/// it when the item is clicked.
		/// </summary>
		public INodeInformation Parent { get; set; }

		public void UpdateMenuCommandsStatus(System.ComponentModel.Design.MenuCommand menuCommand)
		{ }

		#endregion
	}
}
