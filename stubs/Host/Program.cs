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
            // The host's list of tuning steps lives in its settings, where plug-ins read it (038).
            if (Radio.Utils.GetStringSetting("stepSizes", null) == null)
            {
                Radio.Utils.SaveSetting("stepSizes", "1 Hz,5 Hz,10 Hz,50 Hz,100 Hz,500 Hz,1 kHz,2.5 kHz,5 kHz,6.25 kHz,8.33 kHz,9 kHz,10 kHz,12.5 kHz,20 kHz,25 kHz,50 kHz,100 kHz,200 kHz,500 kHz,1 MHz");
            }
            // Programs the plug-ins start by name (the file manager stand-in, explorer.exe) are
            // found beside the exe, as the system's own are on Windows.
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(plugins, source, iqFile));
        }
    }
}
