using Microsoft.VisualStudio.CommandBars;
using System.Collections.Generic;
using EnvDTE;

namespace Quest.ProjectLucy.Plugin.Common
{
    /// <summary>
    /// Ties one host command to its registered handler and to every command bar control created for
    /// it, so all of them can be removed together.
    /// </summary>
    public sealed class CommandControls
    {
        private Command _command;

        private List<CommandBarControl> _controlsForCommand;
        public delegate bool delCommandExecuter();
        delCommandExecuter _executeCommand;

        public CommandControls(Command cmd)
        {
            _controlsForCommand = new List<CommandBarControl>();
            _command = cmd;
        }

        public Command Command { get { return _command; } }

        /// <summary>
        /// use this funciton to add a function to run whenever the command is fired
        /// the function must return a boolean value indicating whether the function is runned successfullt
        /// </summary>
        /// <param name="funcToRun">The function to run</param>
        public void AddFunctionToRun(delCommandExecuter funcToRun)
        {
            // Replaces any earlier handler; only one function runs per command.
            _executeCommand = funcToRun;
        }

        /// <summary>
        /// runs the function registered for the command
        /// </summary>
        /// <returns>Whether the command is executed successfully.</returns>
        public bool Execute()
        {
            // Throws NullReferenceException if AddFunctionToRun was never called.
            return _executeCommand();
        }

        /// <summary>
        /// Adds a control at the last position of the given commandbar
        /// </summary>
        /// <param name="parentBar">Commandbar to which a control gets added.</param>
        /// <returns>The commandbar controll added.</returns>
        public CommandBarControl AddControlToCommandBar(CommandBar parentBar)
        {
            // Count + 1 is the 1-based position just after the last control.
            return AddControlToCommandBar(parentBar, parentBar.Controls.Count + 1, false);
        }

        /// <summary>
        /// adds the given command to the given commandbar control
        /// </summary>
        /// <param name="parentBar">the command bar to which the commandbar control</param>
        /// is added
        /// <param name="insertAt">the position in the command bar's control collection</param>
        /// at which the control is to be inserted
        /// <param name="beginGroup">whether begin a new group with a separator</param>
        /// <returns>The command bar control created by the function</returns>
        public CommandBarControl AddControlToCommandBar(CommandBar parentBar, int insertAt, bool beginGroup)
        {
            CommandBarControl barControl = (CommandBarControl)_command.AddControl(parentBar, insertAt);
            barControl.BeginGroup = beginGroup;

            // Tracked so RemoveCommand can delete every control this command put on a bar.
            _controlsForCommand.Add(barControl);
            return barControl;
        }

        /// <summary>
        /// Removes the command and all the controls associcated with the command
        /// </summary>
        public void RemoveCommand()
        {
            //Remove all the controls in the opposite order they are added
            for (int controlsIndex = _controlsForCommand.Count - 1; controlsIndex >= 0; controlsIndex--)
            {
                // Walking backwards keeps the indices still to be visited valid while
                // RemoveCommandBarControl removes entries from the list.
                CommandBarControl commandBarControl = _controlsForCommand[controlsIndex];
                RemoveCommandBarControl(commandBarControl);
            }

            //Remove the command from the commands collection
            try
            {
                // Exceptions from deleting the command are swallowed so removal of the other
                // commands continues.
                _command.Delete();
            }
            catch
            {
                // Has been added in the past, but some strange exception can happen when removing
            }
        }

        /// <summary>
        /// Removes the control from the bar where it is added
        /// </summary>
        /// <param name="ctrl">control to remove.</param>
        public void RemoveCommandBarControl(CommandBarControl ctrl)
        {
            try
            {
                // The list entry is removed only when Delete succeeds, so a control that failed to
                // delete stays tracked.
                ctrl.Delete(true);
                _controlsForCommand.Remove(ctrl);
            }
            catch
            {
                
            }
        }
    }
}
