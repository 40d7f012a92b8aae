// Stand-in for the host program that loads the plug-ins: the program's start.
// Usage: Host.exe [--plugin TEXT]... [--source TEXT] [--iq FILE]
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SDRSharp.Host
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var plugins = new List<string>();
            string source = null;
            string iqFile = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--plugin":
                        plugins.Add(args[i + 1]);
                        break;
                    case "--source":
                        source = args[i + 1];
                        break;
                    case "--iq":
                        iqFile = args[i + 1];
                        break;
                    default:
                        Console.Error.WriteLine("Usage: Host.exe [--plugin TEXT]... [--source TEXT] [--iq FILE]");
                        return;
                }
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(plugins, source, iqFile));
        }
    }
}
