using System;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using EnvDTE80;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace Quest.ProjectLucy.Plugin.v2008
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[Guid("F5066FCB-69C8-43A1-9EEB-1406C82B691E")]
	[ComVisible(true)]
	public class Connect : IDTExtensibility2, IDTCommandTarget
	{
		ObjectExplorerManager _objectExplorerManager;
		DTE2 _applicationObject;
		AddIn _addInInstance;

		// support of commands and keybindings
		Quest.ProjectLucy.Plugin.Common.CommandBarHelper _commandBarHelper;

		public Connect()
		{
		}

		#region Implementation of IDTExtensibility2

		public virtual void OnAddInsUpdate(ref Array custom)
		{
		}

		public virtual void OnBeginShutdown(ref Array custom)
		{
		}

		public virtual void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
		{
			_addInInstance = (AddIn)AddInInst;
			_applicationObject = (DTE2)_addInInstance.DTE;

			// Setup runs only on startup connect; other connect modes leave _commandBarHelper
			// null, so Exec, QueryStatus and OnDisconnection do nothing.
			if (ConnectMode == ext_ConnectMode.ext_cm_Startup)
			{
				// Instantiate the menu items

				try
				{
					// define the commands programmatically so that keybindings can be added
					_commandBarHelper = new Common.CommandBarHelper(_applicationObject, _addInInstance);

					_objectExplorerManager = new ObjectExplorerManager();
					// The manager must exist before the menu item is assigned, since its selection
					// handler writes the item's Parent on every server node selection.
					_objectExplorerManager.ContextMenuItem = new ObjectExplorerContextMenuItem("Project Lucy", ContextMenuClickAction);
				}
				catch (Exception ex)
				{
					// A failure here is shown in a dialog instead of thrown, so the host keeps
					// running without the context menu item.
					using (var dlg = new ThreadExceptionDialog(ex))
					{
						dlg.ShowDialog();
					}
				}
			}
		}

		/// <summary>
		/// Handles the click of the context menu we are handling in <see cref="ObjectExplorerContextMenuItem"/>.
		/// </summary>
		/// <param name="menuItemText">The text of the menu item that was clicked. This may be used in future implementations.</param>
		void ContextMenuClickAction(string menuItemText)
		{
			// get the connection string for the selected connection, if one exists
			string connectionString = _objectExplorerManager.GetSelectedNodeConnectionString();

			// An empty string means no server node has been selected yet or the node has no
			// connection.
			if (string.IsNullOrEmpty(connectionString))
			{
				MessageBox.Show("No valid connection found. Project Lucy cannot be started.");
				return;
			}

			Quest.ProjectLucy.Plugin.Common.MainAppLauncher.Launch(connectionString);
		}

		public virtual void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			// Commands are removed only when the user unloads the add-in or the host shuts down.
			if (disconnectMode == ext_DisconnectMode.ext_dm_UserClosed ||
					disconnectMode == ext_DisconnectMode.ext_dm_HostShutdown)
			{
				// remove commands on disconnection
				if (_commandBarHelper == null)
					return;

				_commandBarHelper.RemoveAllAddInCommands();
			}
		}

		public virtual void OnStartupComplete(ref Array custom)
		{
		}

		#endregion

		#region Implementation of IDTCommandTarget

		public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
		{
			// Without the helper, Handled stays as the host passed it.
			if (_commandBarHelper == null)
				return;

			Handled = _commandBarHelper.RunCommand(CmdName);
		}

		public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
		{
			if (_commandBarHelper == null)
				return;

			// When the helper is null, StatusOption is left unchanged.
			StatusOption = _commandBarHelper.EnableCommand(CmdName);
		}

		#endregion
	}
}
