// Uses the common library's command bar calls as an add-in would, on the SSMS stand-in's host
// objects, and prints what the host holds after each step.
using System;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;
using Quest.ProjectLucy.Plugin.Common;
using SsmsStandIn;

namespace CommandBarExample
{
    static class Program
    {
        static void Main()
        {
            // The names probed below are this string followed by "." and a command name.
            var host = new Host("Example.Connect");
            var helper = new CommandBarHelper(host.Application, host.AddIn);

            CommandControls trace = helper.AddCommand(vsCommandControlType.vsCommandControlTypeButton, "Trace", "Start a trace", "Starts a trace", 0, "Global::Ctrl+Shift+L");
            // The same command is placed on the menu bar and in a new popup, so one command
            // appears in two places.
            trace.AddFunctionToRun(() => true);
            trace.AddControlToCommandBar(helper.MenuBar);
            CommandBarPopup popup = helper.AddCommandBarPopup(helper.MenuBar, "Project Lucy");
            trace.AddControlToCommandBar(popup.CommandBar);
            Show(host, "After AddCommand with a hot key, on the menu bar and in a popup");

            // Probes the added command and a name never added, printing EnableCommand's flags and
            // RunCommand's result for each.
            foreach (string name in new[] { "Example.Connect.Trace", "Example.Connect.Unknown" })
                Console.WriteLine("{0}: EnableCommand {1}, RunCommand {2}", name, Status(helper.EnableCommand(name)), helper.RunCommand(name));

            // "Trace" is added a second time without a hot key, so the next listing shows how the
            // helper treats a duplicate.
            helper.AddCommand(vsCommandControlType.vsCommandControlTypeButton, "Trace", "Start a trace");
            Show(host, "After adding the same command again");

            helper.RemoveAllAddInCommands();
            // The popup is deleted here after RemoveAllAddInCommands, and the last listing is
            // taken only after both steps.
            popup.Delete(true);
            Show(host, "After RemoveAllAddInCommands and deleting the popup");
        }

        static string Status(vsCommandStatus status)
        {
            // Keeps the Enabled and Supported flags present in status and cuts the 15-character
            // "vsCommandStatus" prefix from each name; both flags give "Enabled|Supported",
            // neither gives "Unsupported".
            var flags = new[] { vsCommandStatus.vsCommandStatusEnabled, vsCommandStatus.vsCommandStatusSupported }.Where(flag => (status & flag) != 0);
            return flags.Any() ? string.Join("|", flags.Select(flag => flag.ToString().Substring(15))) : "Unsupported";
        }

        static void Show(Host host, string step)
        {
            Console.WriteLine(step + ":");
            // "nothing" prints only when the host has no commands and the menu bar no controls;
            // otherwise commands come first, then the menu bar tree.
            if (host.Commands.Count == 0 && host.MenuBar.Controls.Count == 0)
                Console.WriteLine("  nothing");
            foreach (HostCommand command in host.Commands)
                Console.WriteLine("  command {0}, bindings [{1}]", command.Name, string.Join(", ", command.Bindings));
            Show(host.MenuBar, "  MenuBar");
        }

        /// <summary>
        /// Walks the bar depth first, printing each caption after the captions above it, so a
        /// control inside the popup prints as "  MenuBar &gt; Project Lucy &gt; " and its caption.
        /// </summary>
        static void Show(HostBar bar, string path)
        {
            foreach (HostControl control in bar.Controls)
            {
                Console.WriteLine("{0} > {1}", path, control.Caption);
                if (control.PopupBar != null)
                    Show(control.PopupBar, path + " > " + control.Caption);
            }
        }
    }
}
