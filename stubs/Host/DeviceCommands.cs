// Host example: the device stand-in (stubs/Devices) for a run with --devices, and its console
// commands: put a key fob in a slot, take it out, open or close a cabinet door or a deposit's box,
// raise a tamper, silence a module, connect a new module at 912, present a card, show each module's state.
using System;
using System.Linq;
using Android.App;
using Android.Runtime;
using Dratara.Ma.Core.Preferences;
using keydepositor.Devices;

namespace keydepositor.Host
{
    public static class DeviceCommands
    {
        public const string Help = "device commands: fob SLOT HEX | take SLOT | door N open|close | box N open|close | tamper N on|off | silence ADDR on|off | newmodule | card NUMBER | devices";

        /// <summary>
        /// Before the launcher starts: the modules at the stored slotsids addresses and the cabinet
        /// controllers 900-905 on a pseudo-terminal, which KEYDEPOSITOR_TTY hands to the app.
        /// </summary>
        public static void Start()
        {
            var prefs = new SharedPreferencesHelper(Application.Context);
            string slots = new CustomPreferences(prefs).SlotList;
            int[] modules = slots.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).Where(a => a / 100 != 9).ToArray();
            var devices = new DeviceBus(modules, 6);
            // A personal deposit's boxes (box N is the Nth module, as the box list counts) start closed.
            devices.Deposit = prefs.GetBooleanPreference("PrefPersonalDeposit", false);
            if (devices.Deposit)
                foreach (int a in modules)
                    devices.Box(a, false);
            Environment.SetEnvironmentVariable("KEYDEPOSITOR_TTY", devices.Terminal);
            Console.WriteLine("devices on " + devices.Terminal + ": slots " + slots + ", cabinets 900-905");
            Console.WriteLine(Help);
            HostShell.Commands["fob"] = w => Done(w, devices.PutFob(Number(w, 1), w.Length > 2 ? w[2] : throw new ArgumentException(Help)));
            HostShell.Commands["take"] = w => Done(w, devices.TakeFob(Number(w, 1)));
            HostShell.Commands["door"] = w => Done(w, devices.Door(Number(w, 1), Switch(w, "open", "close")));
            HostShell.Commands["box"] = w => Done(w, Number(w, 1) >= 1 && Number(w, 1) <= modules.Length && devices.Box(modules[Number(w, 1) - 1], Switch(w, "open", "close")));
            HostShell.Commands["tamper"] = w => Done(w, devices.Tamper(Number(w, 1), Switch(w, "on", "off")));
            HostShell.Commands["silence"] = w => Done(w, devices.Silence(Number(w, 1), Switch(w, "on", "off")));
            HostShell.Commands["newmodule"] = w => Done(w, devices.ConnectNew());
            HostShell.Commands["devices"] = w => Console.WriteLine(devices.Status());
            HostShell.Commands["card"] = w => { Number(w, 1); DeviceBus.PresentCard(w[1]); Done(w, true); };
        }

        private static int Number(string[] words, int i)
        {
            if (words.Length <= i || !int.TryParse(words[i], out int n))
                throw new ArgumentException(Help);
            return n;
        }

        private static bool Switch(string[] words, string on, string off)
        {
            if (words.Length > 2 && (words[2] == on || words[2] == off))
                return words[2] == on;
            throw new ArgumentException(Help);
        }

        private static void Done(string[] words, bool done)
        {
            Console.WriteLine("device: " + string.Join(" ", words) + (done ? "" : ": refused (no such module, or not in that state)"));
        }
    }
}
