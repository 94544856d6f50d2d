using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;
using keydepositor.Devices;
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
            // The bus opens its port at its first use: the device stand-in is there before the first start.
            if (_bus == null)
                Bus();
            AndroidHost.StartLauncher();
            if (!wizard && HostShell.Screen().StartsWith("== dialog WizardAdmin"))
                HostShell.Execute("back");
            return data;
        }

        private static DeviceBus _bus;

        /// <summary>The device stand-in (slot modules 100, 101 and 102, cabinet controller 900) and the app's
        /// bus loop over it, set going once for all tests: the bus opens its port once per process.</summary>
        public static DeviceBus Bus()
        {
            var cs = ControllerStates.Instance;
            // A start in between applied the stored slot list; the bus polls these modules.
            cs.SlotList = new List<int> { 100, 101, 102, 900 };
            cs.NumberOfCabinet = 1;
            if (_bus == null)
            {
                _bus = new DeviceBus(new[] { 100, 101, 102 }, 1);
                Utils.ttydevice = _bus.Terminal;
                KeySlotBus.Instance.mKeySlotChange += cs.HandleOnKeySlotChange;
                // The modules answer once the stand-in's line is up: read until all three are there.
                WaitFor(() => new[] { 100, 101, 102 }.All(h => (cs._slots = cs.ReadSlots(new List<int>())).Any(k => k.HumanId == h)));
                new Thread(KeySlotBus.Instance.Loop) { IsBackground = true }.Start();
                // The loop polls the list it finds at its start: wait until it holds this one.
                var polled = typeof(KeySlotBus).GetField("DeviceList", BindingFlags.NonPublic | BindingFlags.Instance);
                WaitFor(() => polled.GetValue(KeySlotBus.Instance) == cs.SlotList);
            }
            return _bus;
        }

        public static void WaitFor(Func<bool> done)
        {
            bool ok = done();
            for (int i = 0; i < 750 && !ok; i++, ok = done())
                Thread.Sleep(20);
            Assert.True(ok);
        }

        public static string Run(string command)
        {
            HostShell.Execute(command);
            return HostShell.Screen();
        }
    }
}
