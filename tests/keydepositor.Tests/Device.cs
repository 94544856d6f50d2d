using System;
using System.IO;
using System.Reflection;
using Android.Runtime;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace keydepositor.Tests
{
    /// <summary>Starts the app through the host stand-in, as the host example does, on a fresh data folder, or again on a
    /// given one as a restart does.</summary>
    public static class Device
    {
        /// <param name="wizard">Leaves the first-run wizard open; otherwise back closes it.</param>
        public static string Start(string data = null, bool wizard = false)
        {
            data = data ?? Path.Combine(Path.GetTempPath(), "kd-test-" + Guid.NewGuid().ToString("N"));
            // A start is a new process: the database singletons open the files of this data folder.
            foreach (var t in new[] { typeof(Config.AlarmDataBase), typeof(RACSEventDataBase) })
                t.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            AndroidHost.Init(data, typeof(LoginActivity).Assembly);
            AndroidHost.StartLauncher();
            if (!wizard && HostShell.Screen().StartsWith("== dialog WizardAdmin"))
                HostShell.Execute("back");
            return data;
        }

        public static string Run(string command)
        {
            HostShell.Execute(command);
            return HostShell.Screen();
        }
    }
}
