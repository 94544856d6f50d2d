// Host example: the only start. Does the Android host's part and no more: chooses the data folder,
// loads the app, starts its [Activity(MainLauncher = true)] and gives a person the screen as text
// and a way to touch it (commands: see HostShell.Help).
using System;
using System.Reflection;
using Android.Runtime;

namespace keydepositor.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = args.Length > 1 && args[0] == "--data" ? args[1]
                : Environment.GetEnvironmentVariable("KEYDEPOSITOR_DATA") ?? "data";
            AndroidHost.Init(data, Assembly.Load("keydepositor"));
            Console.WriteLine("data folder: " + AndroidHost.DataFolder);
            Console.WriteLine(HostShell.Help);
            if (Array.IndexOf(args, "--devices") >= 0)
                DeviceCommands.Start();
            AndroidHost.StartLauncher();
            Console.Write(HostShell.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!HostShell.Execute(line)) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                Console.Write(HostShell.Screen());
            }
            // The app's own threads (a service screen's test loop runs forever) end with the
            // process, as Android ends an app's process.
            Environment.Exit(0);
            return 0;
        }
    }
}
