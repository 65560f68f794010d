using Microsoft.VisualStudio.CommandBars;
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;

namespace Quest.ProjectLucy.Plugin.Common
{
    /// <summary>
    /// Keeps the commands this add-in created, keyed by the name the host reports for each command,
    /// so later status queries, runs and removal can find them.
    /// </summary>
    public sealed class CommandBarHelper
    {
        private Dictionary<string, CommandControls> _commandControlsDictionary;
        public CommandBar MenuBar { get; private set; }
        private DTE2 _applicationObject;
        private AddIn _addInInstance;

        public CommandBarHelper(DTE2 applicationObject, AddIn addInInstance)
        {
            _applicationObject = applicationObject;
            _addInInstance = addInInstance;
            _commandControlsDictionary = new Dictionary<string, CommandControls>();
            MenuBar = ((CommandBars)_applicationObject.CommandBars)["MenuBar"];
        }

        /// <summary>
        /// Adds a Command with the given parameters and adds the command to command bar dictionary.
        /// If a command with the same name already exists, it is removed and created again.
        /// </summary>
        /// <param name="type">Type of command being added</param>
        /// <param name="name">command name</param>
        /// <param name="caption">command caption. This caption appeares on the menu.</param>
        /// <param name="toolTip">command tootltip. This tooltip appears on the button on the setandard toolbar</param>
        /// <param name="iconId">icon id from stdole.StdPicture. E.g. stdole.StdPicture.sicAdd</param>
        /// <param name="hotKey">Hot key to associate with the command</param>
        /// <param name="style">command style. It can be vsCommandStyleText or vsCommandStyleIcon or a combination of both</param>
        /// <returns>A command created by the function.</returns>
        public CommandControls AddCommand(vsCommandControlType type, string name, string caption, string toolTip, int iconId, string hotKey, vsCommandStyle style)
        {
            object[] contextUIGuids = new object[] { };
            // Commands are registered under the add-in's ProgID plus the short name, so the lookup
            // has to use this full name, not the short one.
            string commandFullName = _addInInstance.ProgID + "." + name;
            Commands2 commands = (Commands2)_applicationObject.DTE.Commands;
            Command command = null;

            // If the command with the given name is in the commands collection, remove the command.
            try
            {
                // Item throws when no such command exists; the empty catch turns that into
                // "nothing to delete". A leftover registration from an earlier load is deleted
                // here so AddNamedCommand2 does not fail on a duplicate name.
                command = commands.Item(commandFullName, -1);
                command.Delete();
                // Reset so the add branch below always runs, even after a successful delete.
                command = null;
            }
            catch
            {

            }

            // If the command doesn't exists, add it
            if (command == null)
            {
                // The command is created already marked supported and enabled; its contextUIGuids
                // array stays empty.
                command = commands.AddNamedCommand2(_addInInstance, name, caption, toolTip, true, iconId, ref contextUIGuids, (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled), (int)style, type);

                // An empty hotKey means "no binding". A null hotKey is not equal to the empty
                // string, so it still reaches the binding code.
                if (hotKey != string.Empty)
                {
                    object[] bindings = (object[])command.Bindings;
                    // The existing bindings are only checked for null, then replaced entirely by
                    // the single hotKey, so any binding the command already had is dropped.
                    if (bindings != null)
                    {
                        bindings = new object[] { hotKey };
                        command.Bindings = bindings;
                    }
                }
            }

            CommandControls result = new CommandControls(command);
            // Keyed by command.Name, which is the host's full name, not the short name passed in;
            // lookups in EnableCommand and RunCommand must use that same full name. Re-adding the
            // same name replaces the earlier entry.
            _commandControlsDictionary[command.Name] = result;
            return result;
        }

        /// <summary>
        /// Adds a command with text and picture style and adds it to the command dictionary.
        /// </summary>
        /// <param name="type">Type of the command being added (e.g. vsCommandControlTypeButton</param>
        /// <param name="name">command name</param>
        /// <param name="caption">command caption</param>
        /// <param name="toolTip">command tootltip</param>
        /// <param name="iconId">icon id from stdole.StdPicture</param>
        /// <param name="hotKey">Hot key to associate with the command</param>
        /// <returns>A command created by the caller. The caller should call AddControlToCommandBar 
        /// to give the command visual representation (e.g. add the command to a menu item or a 
        /// button on a commandbar).
        /// </returns>
        public CommandControls AddCommand(vsCommandControlType type, string name, string caption, string toolTip, int iconId, string hotKey)
        {
            // Default style shows both caption text and icon.
            return AddCommand(type, name, caption, toolTip, iconId, hotKey, vsCommandStyle.vsCommandStyleText | vsCommandStyle.vsCommandStylePict);
        }

        /// <summary>
        /// Adds a command without icon and hot key and adds it to the command dictionary.
        /// </summary>
        /// <param name="type">Type of the command being added (e.g. vsCommandControlTypeButton</param>
        /// <param name="name">command name</param>
        /// <param name="caption">command caption</param>
        /// <param name="toolTip">command tootltip</param>
        /// <returns>A command created by the caller. The caller should call AddControlToCommandBar 
        /// to give the command visual representation (e.g. add the command to a menu item or a 
        /// button on a commandbar).
        /// </returns>
        public CommandControls AddCommand(vsCommandControlType type, string name, string caption, string toolTip)
        {
            // Icon id 0 and an empty hot key give a command with no picture and no binding.
            return AddCommand(type, name, caption, toolTip, 0, "");
        }

        /// <summary>
        /// Adds a command without tooltip, icon and hot key and adds it to the command dictionary.
        /// </summary>
        /// <param name="type">Type of the command being added (e.g. vsCommandControlTypeButton</param>
        /// <param name="name">command name</param>
        /// <param name="caption">command caption</param>
        /// <returns>A command created by the caller. The caller should call AddControlToCommandBar 
        /// to give the command visual representation (e.g. add the command to a menu item or a 
        /// button on a commandbar).
        /// </returns>
        public CommandControls AddCommand(vsCommandControlType type, string name, string caption)
        {
            return AddCommand(type, name, caption, "", 0, "");
        }

        /// <summary>
        /// This method determines whether a command is enabled or disabled based on if it has 
        ///  a command in the ccommandCollection of this class or not
        /// </summary>
        /// <param name="commandName">Name of the command whose availibility is to be determined</param>
        /// <returns>vsCommandStatusUnsupported if the command doesn't exist in the 
        /// commandControlsDictionary, vsCommandStatusEnabled|vsCommandStatusSupported if 
        /// present.</returns>
        public vsCommandStatus EnableCommand(string commandName)
        {
            // Returning Unsupported for unknown names lets the host try other handlers for
            // commands this add-in did not create.
            if (_commandControlsDictionary.ContainsKey(commandName))
                return vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported;
            return vsCommandStatus.vsCommandStatusUnsupported;
        }

        /// <summary>
        /// This funciton calls the command in the command collection having the given name.
        /// If it is not in the collection, it simply returns false.
        /// </summary>
        /// <param name="commandName">The command name of the command to be run.</param>
        /// <returns>True if the command is present in the commandCollectionDictionary
        /// and its function reports success, false otherwise.
        /// </returns>
        public bool RunCommand(string commandName)
        {
            // Short-circuit avoids a KeyNotFoundException for unknown names. A known command with
            // no registered function throws from Execute instead of returning false.
            return _commandControlsDictionary.ContainsKey(commandName) && _commandControlsDictionary[commandName].Execute();
        }

        /// <summary>
        /// Removes all the commands this add-in has added
        /// </summary>
        public void RemoveAllAddInCommands()
        {
            // RemoveCommand does not touch this dictionary, so iterating Values while it runs is
            // allowed; the dictionary is cleared only after the loop.
            foreach (CommandControls commandControls in _commandControlsDictionary.Values)
            {
                // If command is added from the add-in
                commandControls.RemoveCommand();
            }
            _commandControlsDictionary.Clear();
        }

        /// <summary>
        /// adds a new command bar popup to a commandbar at a given position
        /// </summary>
        /// <param name="parentBar">the command bar to which the commandbar control</param>
        /// is added
        /// <param name="caption">caption of the control</param>
        /// <param name="insertAt">the position in the command bar's control collection</param>
        /// at which the control is to be inserted
        /// <param name="beginGroup">Whether to begin a group (separator)</param>
        /// <returns>The command bar control created by the function</returns>
        public CommandBarPopup AddCommandBarPopup(CommandBar parentBar, string caption, int insertAt, bool beginGroup)
        {
            // Passing true as the last argument makes the popup temporary, so it is not persisted
            // with the host's command bars.
            CommandBarPopup popUp = (CommandBarPopup)parentBar.Controls.Add(MsoControlType.msoControlPopup, Type.Missing, Type.Missing, insertAt, true);
            popUp.Caption = caption;
            popUp.BeginGroup = beginGroup;
            return popUp;
        }

        /// <summary>
        /// adds a new command bar popup to a commandbar at a given position
        /// </summary>
        /// <param name="parentBar">the command bar to which the commandbar control</param>
        /// is added
        /// <param name="caption">caption of the control</param>
        /// <param name="insertAt">the position in the command bar's control collection</param>
        /// at which the control is to be inserted
        /// <returns>The command bar control created by the function</returns>
        public CommandBarPopup AddCommandBarPopup(CommandBar parentBar, string caption, int insertAt)
        {
            return AddCommandBarPopup(parentBar, caption, insertAt, false);
        }

        /// <summary>
        /// adds a new command bar popup to the end of a commandbar
        /// </summary>
        /// <param name="parentBar">the command bar to which the commandbar control</param>
        /// is added
        /// <param name="caption">caption of the control</param>
        /// <returns>The command bar control created by the function</returns>
        public CommandBarPopup AddCommandBarPopup(CommandBar parentBar, string caption)
        {
            // Positions are 1-based, so Count + 1 appends after the last existing control.
            return AddCommandBarPopup(parentBar, caption, parentBar.Controls.Count + 1);
        }
    }
}
