// Stand-in for the installer program (the host) that loads the silent user interface: it reads the command line
// into options, logs to the console, joins SilentInstall to the stand-in install manager, calls Start() and exits
// with its result.
using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.CommonTools.CSI;
using IXVEVO.UserInterface_Silent.CSI;

namespace IXVEVO.InstallerHost.CSI
{
    public class CommandLineOptions : IInstallOptions
    {
        private Dictionary<string, string> m_options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // "/Name" sets option Name, "/Name=Value" gives it a value
        public CommandLineOptions(string[] args)
        {
            foreach (string arg in args)
            {
                string[] parts = arg.TrimStart('/').Split('=', 2);
                m_options[parts[0]] = parts.Length > 1 ? parts[1] : string.Empty;
            }
        }

        public bool CheckOption(string name)
        {
            return m_options.ContainsKey(name);
        }

        public string GetOption(string name)
        {
            string value;
            return m_options.TryGetValue(name, out value) ? value : string.Empty;
        }
    }

    public class ConsoleLogger : ILogger
    {
        public void LogInfo(string message, LogCat category)
        {
            Console.WriteLine("info  [" + category + "] " + message);
        }

        public void LogError(string message, LogCat category)
        {
            Console.WriteLine("error [" + category + "] " + message);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            ILogger logger = new ConsoleLogger();
            StandInInstallManager installManager = new StandInInstallManager(logger,
                Path.Combine(AppContext.BaseDirectory, "printers.txt"),
                Path.Combine(AppContext.BaseDirectory, "installed.txt"));
            IUserInterface userInterface = new SilentInstall(installManager, logger, new CommandLineOptions(args));
            logger.LogInfo("Starting user interface " + userInterface.Name, LogCat.Install);
            return userInterface.Start();
        }
    }
}
