/*
 * Drives the service screens through console commands and checks their effects in three places:
 * the register values and config lines DeviceBus reports, the stored preferences read back through
 * Prefs, and files under the test's data folder. Tests start the app fresh but share one bus, its
 * loop and ControllerStates. A test that changes the bus, such as disabling a slot or adding a
 * module, therefore undoes or silences the change before it ends. The status mail is taken by a
 * minimal SMTP exchange on a loopback port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Dratara.Ma.Core.Preferences;
using keydepositor.Devices;
using Xunit;

namespace keydepositor.Tests
{
    /// <summary>
    /// The service screens through the console, over the device stand-in's modules 100-102 and
    /// cabinet controller 900 (Device.Bus).
    /// </summary>
    public class ServiceScreensTests
    {
        /// <summary>
        /// A new wrapper per call reads the values stored at that moment, including after a
        /// restart.
        /// </summary>
        private static CustomPreferences Prefs() => new CustomPreferences(new SharedPreferencesHelper(Application.Context));

        [Fact]
        public void TheSlotListShowsEachSlotAndADisabledSlotStaysDisabledAfterARestart()
        {
            string data = Device.Start();
            Device.Bus();
            string screen = Device.Run("start ServiceSlotActivity");
            // Each row shows the module number with its connection and enable state.
            Assert.Contains("0: 100 | connected, enabled, ", screen);
            Assert.Contains("2: 102 | connected, enabled", screen);

            screen = Device.Run("longrow serviceslotlist 2");
            // Context item 0 toggles the slot. Once back leaves the screen, the disabled 102 is
            // stored in LockedSlotList.
            screen = Device.Run("ctx 0");
            Assert.Contains("2: 102 | connected, disabled", screen);
            Device.Run("back");
            Assert.Equal("102", Prefs().LockedSlotList);

            // Starting again on the same data folder reads the stored list, as a restart does.
            Device.Start(data);
            Assert.Equal("102", Prefs().LockedSlotList);
            // Enabled again for the other tests; the bus keeps leaving 102 out.
            Device.Run("start ServiceSlotActivity");
            Device.Run("longrow serviceslotlist 2");
            Assert.Contains("2: 102 | connected, enabled", Device.Run("ctx 0"));
        }

        [Fact]
        public void SlotControlDialogOpensAndClosesTheSlot()
        {
            Device.Start();
            DeviceBus devices = Device.Bus();
            Device.Run("start ServiceSlotActivity");
            Device.Run("longrow serviceslotlist 0");
            Assert.Contains("slot_open", Device.Run("ctx 1"));
            Device.Run("tap slot_open");
            // Opening changes register 2 of module 100 to "NO:AL", and closing sets it back to
            // "NO:".
            Device.WaitFor(() => devices.Value(100, 2) == "NO:AL");
            Device.Run("tap slot_close");
            Device.WaitFor(() => devices.Value(100, 2) == "NO:");
            Device.Run("tap slot_control_button_back");
        }

        [Fact]
        public void TheLedLevelAndAConfigLineReachTheModules()
        {
            Device.Start();
            DeviceBus devices = Device.Bus();
            Device.Run("start SlotConfig");
            // The typed 40 ends up as 50, both in the preference and in the 116 entry that each of
            // the three modules receives. The wait also needs 101 reported as MCT82CH.
            Device.Run("type Led 40");
            Device.Run("back");
            Device.WaitFor(() => devices.Status().Contains("101 MCT82CH") && devices.Status().Split('\n').Count(l => l.Contains("config 116=50;")) == 3);
            Assert.Equal(50, Prefs().LedLightLevel);

            Device.Run("start ServiceSlotConfigActivity");
            // The config line is programmed only to list row 1, module 101, after its existing 116
            // entry. Module 100 does not get it.
            Device.Run("type keyvalueedit 117=3;118=1");
            Device.Run("row serviceusertouidlist 1");
            Device.Run("tap programbutton");
            Device.WaitFor(() => devices.Status().Split('\n').Single(l => l.StartsWith("101 ")).Contains("config 116=50;117=3;118=1;"));
            Assert.DoesNotContain("117=3", devices.Status().Split('\n').Single(l => l.StartsWith("100 ")));
        }

        [Fact]
        public void TheStatisticCountsEventsPerSlotBetweenTwoDates()
        {
            Device.Start();
            Device.Bus();
            var events = RACSEventDataBase.Instance;
            // Module 100 has two events in the range (type 9 and type 8 both count), 101 has one,
            // and 102 none. The fourth event falls after the range's end.
            events.EDBAddEvent(9, "2024-03-05 10:00:00", "100", 1, "", 0);
            events.EDBAddEvent(8, "2024-03-06 10:00:00", "100", 1, "", 0);
            events.EDBAddEvent(9, "2024-03-06 11:00:00", "101", 1, "", 0);
            events.EDBAddEvent(9, "2024-04-01 10:00:00", "100", 1, "", 0);
            Device.Run("start ServiceStatisticActivity");
            Device.Run("type EditTextFrom 2024.03.01 00:00");
            Device.Run("type EditTextTo 2024.03.10 00:00");
            string screen = Device.Run("tap ButtonFilter");
            Assert.Contains("0: 100\t\t2\n  1: 101\t\t1\n  2: 102\t\t0", screen);
            // A date that does not parse leaves the list as it was.
            Device.Run("type EditTextTo 10.03.2024");
            Assert.Contains("0: 100\t\t2", Device.Run("tap ButtonFilter"));
        }

        [Fact]
        public void TheSelfTestShowsTheLicenceLinesAsNotLicensed()
        {
            Device.Start();
            // With RACS5 enabled, the self test shows the licence limit line. Disabled, it reports
            // offline mode.
            Prefs().PrefRACS5Enable = true;
            string screen = Device.Run("start SelftTestActivity");
            Assert.Contains("RACS5 License limit: \r\\n\t\t\tNot enought", screen);
            Prefs().PrefRACS5Enable = false;
            Assert.Contains("offline mode", Device.Run("start SelftTestActivity"));
        }

        [Fact]
        public void TheLogsShowWhatHappened()
        {
            Device.Start();
            // The service log shows AddLog lines, and the EPSO protocol log shows
            // StrictValnerioLog entries. Afterwards one EPSOlog_ text file is in external
            // storage's Log folder.
            ControllerStates.Instance.AddLog("slot 100 serviced");
            ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates Q 0");
            Device.Run("start ServiceSlotActivity");
            Assert.Contains("slot 100 serviced", Device.Run("menu servicelog"));
            Device.Run("back");
            Assert.Contains("ReadSlotStates Q 0", Device.Run("menu EPSOprotolog"));
            Assert.Single(Directory.GetFiles(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Log"), "EPSOlog_*.txt"));
        }

        [Fact]
        public void TheStatusReportIsAPdfMailedToTheMailServerAndTheEventDatabaseIsExported()
        {
            string data = Device.Start();
            Device.Bus();
            // Port 0 lets the system pick a free port, which the mail preferences then point at.
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var prefs = Prefs();
            prefs.PrefEmailHost = "127.0.0.1";
            prefs.PrefEmailPort = ((IPEndPoint)server.LocalEndpoint).Port;
            prefs.PrefEmailAddress = "cabinet@example.com";
            prefs.PrefEmailAddressTo1 = "service@example.com";
            // Receive already waits on the listener when the menu sends. The mail gets 10 s to
            // arrive.
            var mail = Task.Run(() => Receive(server));
            Device.Run("start ServiceSlotActivity");
            Device.Run("menu action_sendhtmlServiceSlot");
            Assert.True(mail.Wait(10000));
            server.Stop();
            Assert.Contains("RCPT TO:<service@example.com>", mail.Result);
            Assert.Contains("Subject: Status report", mail.Result);
            // The report is also kept as a status PDF under sdcard/KeyReport.
            Assert.Single(Directory.GetFiles(Path.Combine(data, "sdcard/KeyReport"), "status *.pdf"));

            // No USB disk: the export says it went to the sdcard.
            Assert.DoesNotMatch("toast: Exportedevent\\r?\\n", Device.Run("menu exportevent"));
            // The export is a dated RACSEvent_ copy in the sdcard folder.
            string exported = Directory.GetFiles(Path.Combine(data, "sdcard"), "RACSEvent_*.db").Single();
            // The import takes RACSEvent.db, not the export's dated copy.
            Assert.Contains(Application.Context.GetString(Resource.String.noeventandromeda), Device.Run("menu importevent"));
        }

        /// <summary>
        /// One mail as an SMTP server takes it: the client's lines up to the end of the message.
        /// </summary>
        /// <summary>
        /// One mail as an SMTP server takes it: the client's lines up to the end of the message
        /// (the client keeps its connection open after it).
        /// </summary>
        private static string Receive(TcpListener server)
        {
            using var client = server.AcceptTcpClient();
            using var reader = new StreamReader(client.GetStream());
            using var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
            var text = new StringBuilder();
            writer.WriteLine("220 test");
            bool data = false;
            // For HELO, MAIL, RCPT, DATA, headers, body and ".", the client gets 220 first, then
            // 250 for each command, 354 for DATA, and nothing for the message lines. The lone "."
            // gets the final 250, and every line but the dot is returned. A closed connection ends
            // the loop too.
            for (string line = reader.ReadLine(); line != null && line != "."; line = reader.ReadLine())
            {
                text.AppendLine(line);
                if (line == "DATA")
                    writer.WriteLine("354 go on");
                else if (!data)
                    writer.WriteLine("250 ok");
                // Set after the reply, so the DATA line itself gets 354 and not 250.
                data |= line == "DATA";
            }
            writer.WriteLine("250 ok");
            return text.ToString();
        }

        [Fact]
        public void TheTestPanelAndTheCabinetScreenDriveTheModules()
        {
            Device.Start();
            DeviceBus devices = Device.Bus();
            Device.Run("start ServiceActivity");
            // OpenButton1 opens modules 100 and 101. CloseButton2 closes them, as seen in the
            // latch states the bus reads back.
            Device.Run("tap OpenButton1");
            Device.WaitFor(() => devices.Value(100, 2) == "NO:AL" && devices.Value(101, 2) == "NO:AL");
            Device.Run("tap CloseButton2");
            Device.WaitFor(() => ControllerStates.Instance._slots.Where(s => s.HumanId < 102).All(s => !s.LatchState));
            // StateButton7 lists the module states in a dialog, and positive closes it.
            Assert.Contains("100: Close", Device.Run("tap StateButton7"));
            Device.Run("dialog positive");

            // The second cabinet's row opens its own door (901, not on this bus), not the first's.
            ControllerStates.Instance.CabinetList.Add(new Config.RKDScabinet("Cabinet 2"));
            Device.Run("start ServiceCabinetActivity");
            // Row 1 is the added cabinet. Its open command targets 901, which no module here
            // answers.
            Device.Run("longrow service_cabinetRecyclerView 1");
            Device.Run("ctx 0");
            Device.WaitFor(() => HostShell.Screen().StartsWith("== ServiceCabinetActivity"));
            // The pause and the empty send queue mean any frame from that command has gone out
            // before 900's door lock is checked.
            Thread.Sleep(1000);
            Device.WaitFor(() => KeySlotBus.Instance.mFrameToSendList.Count == 0 && !KeySlotBus.Instance.mFrameSending);
            Assert.NotEqual("NO:AL", devices.Value(900, Const485.MCX_doorlock));
            Device.Run("longrow service_cabinetRecyclerView 0");
            Device.Run("ctx 0");
            Device.WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:AL");
            // SetDoor(false) closes 900's door again for the later tests.
            ControllerStates.Instance.SetDoor(false);
            Device.WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:");
        }

        [Fact]
        public void ServiceSettingsReachTheControllerOnBackAndGeneralSettingsListDevicesAndPickAPicture()
        {
            string data = Device.Start();
            Device.Run("start ServiceSettingsActivity");
            // Leaving with back carries the preference to ControllerStates.
            Device.Run("pref PrefNoSlotLed true");
            Device.Run("back");
            Assert.True(ControllerStates.Instance.NoSlotLed);

            // General settings' device list shows what the start's detection found (the bus loop waits meanwhile),
            // and the picture pick: the path picked comes back in "key" and is copied.
            Device.Bus();
            // The loop is stopped and seen idle before DetectDevices, as at a start, and then
            // enabled again.
            KeySlotBus.Instance.DisableLoop();
            Device.WaitFor(() => !KeySlotBus.Instance.islooping);
            ControllerStates.Instance.DetectDevices();
            KeySlotBus.Instance.EnableLoop();
            Device.Run("start GeneralSettingsActivity");
            string devices = Device.Run("menu menu_detect");
            // Only the three slot modules are listed: 900 is not. The module at 203 is silenced in
            // the test that creates it.
            Assert.Contains("0: 100\t0\tMCT82CH\n  1: 101\t0\tMCT82CH\n  2: 102\t0\tMCT82CH", devices);
            Assert.DoesNotContain("3: ", devices);
            Device.Run("back");
            Directory.CreateDirectory(Path.Combine(data, "sdcard/pictures"));
            File.WriteAllText(Path.Combine(data, "sdcard/pictures/a.jpg"), "picture");
            Device.Run("menu menu_file_open");
            // Row 0 is the parent entry. Row 1 picks a.jpg, which returns to general settings and
            // is copied to sdcard/image.jpg.
            string screen = Device.Run("row lstView 0");
            Assert.Contains("0: ..", screen);
            Assert.Contains("1: a.jpg", screen);
            Assert.Contains("GeneralSettingsActivity", Device.Run("row lstView 1"));
            Assert.Equal("picture", File.ReadAllText(Path.Combine(data, "sdcard/image.jpg")));
        }

        [Fact]
        public void ReplaceSlotGivesTheNewModuleAt912TheAddressOfTheSlotChosen()
        {
            Device.Start();
            DeviceBus devices = Device.Bus();
            // Adds the new module that answers at 912.
            Assert.True(devices.ConnectNew());
            Device.Run("start ServiceSlotReplaceActivity");
            // The scan of the whole bus takes about 40 s.
            Assert.True(SpinWait.SpinUntil(() => { Thread.Sleep(200); return HostShell.Screen().StartsWith("== ServiceSlotReplaceActivity"); }, 90000));
            // Row 3 is the first row of the next module: column 4 there is 203.
            Device.Run("pick service_deviceRowSpinner 2");
            Device.Run("pick service_deviceColSpinner 3");
            string screen = Device.Run("tap saveBtn");
            Device.WaitFor(() => (screen += HostShell.Screen()).Contains("toast: S Complite"));
            // The module now answers at 203 with config 101=203, and nothing answers at 912 any
            // more.
            Assert.Contains("203 MCT82CH config 101=203;", devices.Status());
            Assert.DoesNotContain("912 ", devices.Status());
            // Silent, the new module stays out of the other tests' detection.
            devices.Silence(203, true);
        }
    }
}
