// Stand-in for McNeel's RhinoCommon (host program, not available here): the command line is the console; RunScript runs no command, it only signals its end.
using Rhino.Commands;

namespace Rhino
{
    public static class RhinoApp
    {
        public static string LicenseUserName => Environment.UserName;

        // No Rhino main window exists here.
        public static IntPtr MainWindowHandle()
        {
            return IntPtr.Zero;
        }

        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }

        // Raises Command.EndCommand with the script's command name (leading '_' / '-' removed), as Rhino does when a command ends.
        public static bool RunScript(string script, bool echo)
        {
            var commandName = (script ?? string.Empty).Trim().Split(' ', '\t', '\r', '\n')[0].TrimStart('_', '-');
            if (commandName.Length == 0)
            {
                return false;
            }
            if (echo)
            {
                WriteLine(commandName);
            }
            Command.RaiseEndCommand(new CommandEventArgs(commandName));
            return true;
        }
    }
}

namespace Rhino.Commands
{
    public abstract class Command
    {
        public static event EventHandler<CommandEventArgs> EndCommand;

        internal static void RaiseEndCommand(CommandEventArgs args)
        {
            EndCommand?.Invoke(null, args);
        }
    }

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string commandEnglishName)
        {
            CommandEnglishName = commandEnglishName;
        }

        public string CommandEnglishName { get; }
    }
}
