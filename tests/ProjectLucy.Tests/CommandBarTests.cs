/*
 * Checks CommandBarHelper against a Host named Example.Connect, with a new host, helper and run
 * counter for each test. Commands are registered under the host's name plus their own, their
 * controls go onto the menu bar or a popup's bar, and EnableCommand and RunCommand look a command
 * up by that full name.
 */
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Quest.ProjectLucy.Plugin.Common;
using SsmsStandIn;
using Xunit;

namespace ProjectLucy.Tests
{
    /// <summary>
    /// The common library's command bar calls, as an add-in makes them on the host stand-in.
    /// </summary>
    public class CommandBarTests
    {
        /// <summary>
        /// Full name of the command Add registers; the bare name Trace is not found.
        /// </summary>
        const string Trace = "Example.Connect.Trace";
        readonly Host _host = new Host("Example.Connect");
        readonly CommandBarHelper _helper;
        int _runs;

        public CommandBarTests()
        {
            _helper = new CommandBarHelper(_host.Application, _host.AddIn);
        }

        CommandControls Add(string hotKey)
        {
            CommandControls command = _helper.AddCommand(vsCommandControlType.vsCommandControlTypeButton, "Trace", "Start a trace", "", 0, hotKey);
            // The function adds one to _runs and returns true, which RunCommand passes back.
            command.AddFunctionToRun(() => ++_runs > 0);
            return command;
        }

        [Fact]
        public void AddsACommandWithItsBindingAndControlsAndRunsIt()
        {
            CommandControls trace = Add("Global::Ctrl+Shift+L");
            trace.AddControlToCommandBar(_helper.MenuBar);
            // The assertions below expect this popup first on the menu bar, ahead of the earlier
            // control, and starting a group.
            CommandBarPopup popup = _helper.AddCommandBarPopup(_helper.MenuBar, "Project Lucy", 1, true);
            trace.AddControlToCommandBar(popup.CommandBar);

            Assert.Equal(new object[] { "Global::Ctrl+Shift+L" }, _host.Commands.Single().Bindings);
            Assert.Equal(new[] { "Project Lucy", "Start a trace" }, _host.MenuBar.Controls.Select(control => control.Caption));
            Assert.True(_host.MenuBar.Controls[0].BeginGroup);
            Assert.Equal("Start a trace", _host.MenuBar.Controls[0].PopupBar.Controls.Single().Caption);
            Assert.Equal(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported, _helper.EnableCommand(Trace));
            Assert.True(_helper.RunCommand(Trace));
            Assert.Equal(1, _runs);
        }

        [Fact]
        public void AddingAgainReplacesTheCommand()
        {
            Add("Global::Ctrl+Shift+L");
            // Re-adding the name with no hot key replaces the first command: one command, no
            // bindings, and the new function's false result, with _runs left at 0.
            _helper.AddCommand(vsCommandControlType.vsCommandControlTypeButton, "Trace", "Start a trace").AddFunctionToRun(() => false);

            Assert.Empty(_host.Commands.Single().Bindings);
            Assert.False(_helper.RunCommand(Trace));
            Assert.Equal(0, _runs);
        }

        [Fact]
        public void UnknownNamesAreUnsupportedAndNotRun()
        {
            Add("");

            Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, _helper.EnableCommand("Trace"));
            Assert.False(_helper.RunCommand("Trace"));
            Assert.Equal(0, _runs);
        }

        [Fact]
        public void RemovalTakesTheBarControlsWithTheCommand()
        {
            CommandControls trace = Add("");
            CommandBarPopup popup = _helper.AddCommandBarPopup(_helper.MenuBar, "Project Lucy");
            trace.AddControlToCommandBar(_helper.MenuBar);
            trace.AddControlToCommandBar(popup.CommandBar);
            // Removes the commands and their controls on both bars, but keeps the popup itself,
            // now empty.
            _helper.RemoveAllAddInCommands();

            Assert.Empty(_host.Commands);
            Assert.Equal("Project Lucy", _host.MenuBar.Controls.Single().Caption);
            Assert.Empty(_host.MenuBar.Controls[0].PopupBar.Controls);
            Assert.Equal(vsCommandStatus.vsCommandStatusUnsupported, _helper.EnableCommand(Trace));
        }
    }
}
