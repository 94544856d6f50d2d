/*
 * Checks the report screens against data written straight into the databases: two keys, a user
 * with one credential, and four events, one of them twenty days old. Seed starts the app on a
 * fresh data folder before writing, so each test sees only its own rows. Lists and exports finish
 * on pool threads, so Until keeps polling the console and gathers every screen it sees. Tests that
 * need key positions swap ControllerStates' slot and key-user lists, which the bus loop shares
 * across tests, and restore them in a finally.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Runtime;
using keydepositor.Config;
using Xunit;

namespace keydepositor.Tests
{
    public class ReportScreensTests
    {
        /// <summary>
        /// Times are relative to now, so the seeded events keep their place in the screens' default
        /// ranges on whatever day the tests run.
        /// </summary>
        static string Day(int days) => DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>Two keys, a user with a credential, and events logged through the event database.</summary>
        static string Seed()
        {
            string data = Device.Start();
            var db = LoginActivity._database;
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(1, 0, "Key 1", "42", 0, 101, 0, 0, false, false, 0, "", 0, 0, "", 0));
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(2, 0, "Key 2", "43", 0, 102, 0, 0, false, false, 0, "", 0, 0, "", 0));
            db.DBAddUser(1, "Anna", "False", "", false, -1, 0, 0, "");
            db.DBAddCredential(new RACSCredential(1, 1, false, "Anna card", 0, false, "", "", false, 0, 0));
            // The fourth argument is the credential and the fifth the key. Key 1 goes out and back
            // with credential 1, key 2 has one event with credential 0, and the type 5 event from
            // 900 lies twenty days back.
            RACSEventDataBase.Instance.EDBAddEventWithFob(8, Day(-2), "101", 1, 1, "", 0);
            RACSEventDataBase.Instance.EDBAddEventWithFob(9, Day(-1), "101", 1, 1, "", 0);
            RACSEventDataBase.Instance.EDBAddEventWithFob(8, Day(-1), "3", 0, 2, "", 0);
            RACSEventDataBase.Instance.EDBAddEvent(5, Day(-20), "900", 0, "", 0);
            return data;
        }

        /// <summary>Runs the command, then waits until the screens since show the text (lists and
        /// exports finish on a pool thread; a toast shows once); returns the last screen.</summary>
        static string Until(string command, string text)
        {
            string screen = Device.Run(command), seen = screen;
            // Up to 100 more polls at 50 ms, about 5 s. An empty command only returns the current
            // screen.
            for (int i = 0; i < 100 && !seen.Contains(text); i++)
            {
                Thread.Sleep(50);
                seen += screen = Device.Run("");
            }
            // Asserting on every screen seen, not only the last one, lets a toast that has already
            // gone still count.
            Assert.Contains(text, seen);
            return screen;
        }

        [Fact]
        public void TheEventsLogListsTheRangeRefusesABadDateOrAnEndBeforeItsStartAndExportsAPdf()
        {
            string data = Seed();
            Device.Run("start ReportActivity");
            string screen = Until("tap linearLayoutReportEvent", "Event type 9");
            Assert.StartsWith("== EventsLogActivity", screen);
            Assert.Contains("Key table header name keyKey 2 | Event type 8", screen);
            // The twenty-day-old event lies outside the range the log opens with.
            Assert.DoesNotContain("Event type 5", screen);

            // A start date of tomorrow is after the end date. It is refused with a toast, and the
            // list keeps the events it had.
            Device.Run("type editTextFrom " + DateTime.Now.AddDays(1).ToString("yyyy.MM.dd"));
            screen = Device.Run("tap buttonFilter");
            Assert.Contains("toast: Rangefrom bigger than rangeto", screen);
            Assert.Contains("Event type 9", screen);
            // 14.12 is not a full date, so the filter gives the format toast.
            Device.Run("type editTextTo 14.12");
            Assert.Contains("toast: Value format error", Device.Run("tap buttonFilter"));

            Device.Run("tap ReportPdfChoose");
            Until("tap buttonr", "toast: Export report to sd succesfull EventReport");
            // The export lands in the sdcard folder under the test's data folder, and a PDF file
            // begins with %PDF.
            string pdf = Directory.GetFiles(Path.Combine(data, "sdcard", "KeyReport"), "EventReport *.pdf").Single();
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }

        [Fact]
        public void TheKeyReportListsTheChosenKeyAndExportsExcelToTheUsbDiskOnlyWhenOneIsThere()
        {
            string data = Seed();
            Until("start KeyReportActivity", "Event type 9");
            // Spinner item 1 is Key 2, and after the filter only its event is listed.
            Device.Run("pick KeySpinner 1");
            string screen = Until("tap buttonFilter", "keyKey 2");
            Assert.DoesNotContain("keyKey 1", screen);

            Device.Run("tap ReportPdfChoose");
            Device.Run("check radiorExcel");
            Device.Run("check radioUsb");
            // With no storage/usbdisk folder, the USB export fails with a toast. Once that folder
            // exists, the same steps write a KeyReport .xlsx there. An xlsx is a zip archive, so
            // it begins with PK.
            Until("tap buttonr", "toast: Export report USB error");

            Directory.CreateDirectory(Path.Combine(data, "storage", "usbdisk"));
            Device.Run("tap ReportPdfChoose");
            Device.Run("check radiorExcel");
            Device.Run("check radioUsb");
            Until("tap buttonr", "toast: Export report to USB succesfull KeyReport");
            string xlsx = Directory.GetFiles(Path.Combine(data, "storage", "usbdisk"), "KeyReport *.xlsx").Single();
            Assert.StartsWith("PK", File.ReadAllText(xlsx));
        }

        [Fact]
        public void TheUserReportListsTheEventsOfTheUsersCredentialsOnly()
        {
            Seed();
            string screen = Until("start UserReportActivity", "Event type 9");
            // The spinner opens on the seeded user. Key 2's only event has no credential, so it is
            // left out.
            Assert.Contains("KeySpinner Spinner \"Anna\"", screen);
            Assert.DoesNotContain("keyKey 2", screen);
        }

        [Fact]
        public void TheBoxReportListsTheEventsAtTheChosenBox()
        {
            Seed();
            LoginActivity._database.DBAddBoxName(1, "Box A");
            LoginActivity._database.DBAddBoxName(2, "Box B");
            // The box report opens on Box A with no events listed. Box B, spinner item 1, shows
            // Key 2's event.
            Assert.DoesNotContain("Event type", Until("start BoxReportActivity", "KeySpinner Spinner \"Box A\""));
            Device.Run("pick KeySpinner 1");
            Assert.Contains("keyKey 2 | Event type 8", Until("tap buttonFilter", "Event type 8"));
        }

        [Fact]
        public void TheKeyStatusDialogShowsTheChosenKeysPlaceHolderAndReservations()
        {
            Seed();
            LoginActivity._database.DBAddReservation(new RACSReservationKey(1, 1, DateTime.Now.AddDays(1).ToString("yyyy.MM.dd 09:00"), DateTime.Now.AddDays(1).ToString("yyyy.MM.dd 12:00"), 1, 0));
            var states = ControllerStates.Instance;
            var (slots, keyUsers) = (states._slots, states._KeyUser);
            // One slot at module 101 and key 2 held by user 1 replace the live lists. The dialog
            // then shows key 1 in its slot and key 2 out with its holder.
            states._slots = new List<KeySlot> { new KeySlot(1, 101, false, false, "0123456789012" + "00042" + "XY", false, false, false, false, true, false, 0) };
            states._KeyUser = new List<KeyUser> { new KeyUser { KeyId = 2, UserId = 1, Present = false } };
            try
            {
                Device.Run("start EventsReportsGeneralActivity");
                string screen = Device.Run("tap mKeyStatusContainer");
                Assert.Contains("editTextDialogKeyStatusStatusResult TextView \"Text isinslot", screen);
                // Key 1 has tomorrow's reservation. Key 2, spinner item 1, has none and shows the
                // reservation text instead.
                Assert.Contains("editTextDialogKeyStatusKeyReservation TextView \"" + DateTime.Now.AddDays(1).ToString("yyyy.MM.dd 09:00") + " - ", screen);
                screen = Device.Run("pick spinnerDialogKeyStatusKey 1");
                Assert.Contains("editTextDialogKeyStatusStatusResult TextView \"Text isnotinslot: Anna", screen);
                Assert.Contains("editTextDialogKeyStatusKeyReservation TextView \"Text reservation", screen);
                Assert.StartsWith("== EventsReportsGeneralActivity", Device.Run("tap buttonDialogKeyReservationOk"));
            }
            finally
            {
                (states._slots, states._KeyUser) = (slots, keyUsers);
            }
        }

        [Fact]
        public void TheUsersBaseReportShowsTheRightsOfTheUsersCredentials()
        {
            Seed();
            var db = LoginActivity._database;
            db.DBAddRight(1, "doors", true, "", "", false, false);
            db.DBAddRight(2, "safe", true, "", "", false, false);
            db.DBAddSchedule(new RACSSchedule(3, "day", false, "", "", false));
            db.DBAddSchedule(new RACSSchedule(4, "night", false, "", "", false));
            db.DBAddEditRule(new RACSRules(1, "r1", true, 3, 1, false));
            db.DBAddEditRule(new RACSRules(2, "r2", true, 4, 2, false));
            // Right 1 (doors) links to rule 1, which has location key 1 and schedule 3 (day).
            // Right 2 links to rule 2 with schedule 4. Only right 1 is given to credential 1.
            db.DBAddRight2Rule(1, 1);
            db.DBAddRight2Rule(2, 2);
            db.DBAddCredential2Right(1, 1);
            Device.Run("start BaseReportActivity");
            // Tapping the user's row shows the report text. The asserts match its literal
            // backslash-n sequences and its tab characters.
            string report = Device.Run("row myListView 0");
            Assert.Contains("Anna:\\n\\n\t\tRight: doors", report);
            // Only the rules of the credential's own right, each with its own schedule.
            Assert.Contains("Location: Key 1, \\n\t\t\tSchedule: day", report);
        }

        [Fact]
        public void TheStatisticListsEveryKey()
        {
            Seed();
            // Key 1: out a day, then out since yesterday; Key 2 has no event with a credential.
            string screen = Until("start StatisticActivity", "Key 2");
            Assert.Contains("0: Key 1 | 2d 00:0", screen);
            Assert.Contains("1: Key 2 | 7d 00:00:00", screen);

            // Key 2, out before the range and returned three days ago, then out since: 7 days and today.
            RACSEventDataBase.Instance.EDBAddEventWithFob(9, Day(-3), "102", 1, 2, "", 0);
            // Save recomputes the list with the new return event for Key 2. The wait covers the
            // screen coming back after the recount.
            Device.Run("tap saveBtn");
            Device.WaitFor(() => (screen = HostShell.Screen()).StartsWith("== StatisticActivity"));
            Assert.Contains("1: Key 2 | 7d", screen);
        }

        [Fact]
        public void TheAlarmCenterConfirmsOneAlarmThenAllAndThenListsNoneUnconfirmed()
        {
            Seed();
            AlarmDataBase.Instance.AddAlarm(AlarmCodeEnum.DoorCabinetOpen, "900", 0);
            AlarmDataBase.Instance.AddAlarm(AlarmCodeEnum.CabinetTamper, "901", 0);
            // Waits until the second alarm row, dated today, is listed.
            Until("start AlarmCenter", "1: " + DateTime.Now.ToString("yyyy-MM-dd"));
            // Tapping row 0 confirms the door alarm from 900, shown as event type 46. The tamper
            // alarm from 901 stays unconfirmed, so the unconfirmed query still returns one alarm.
            string screen = Device.Run("row listView1 0");
            Assert.Contains("900: Event type 46 | Alarm confirmed", screen);
            Assert.DoesNotContain("901: Event type 4 | Alarm confirmed", screen);
            Assert.Single(AlarmDataBase.Instance.GetAllEvents("", "", false));

            // Confirm all confirms the rest, leaving no unconfirmed alarm.
            Until("tap btnConfirmAll", "901: Event type 4 | Alarm confirmed");
            Assert.Empty(AlarmDataBase.Instance.GetAllEvents("", "", false));
            Device.Run("tap btnFilter");
            // The filter gets 300 ms to relist before the screen is checked for an empty list.
            Thread.Sleep(300);
            Assert.DoesNotContain("0: ", Device.Run(""));
        }

        [Fact]
        public void AllKeysStatusShowsAKeyInItsSlotAKeyHeldAndAReservationWithinTwoDays()
        {
            Seed();
            var db = LoginActivity._database;
            // Key 1's reservation starts tomorrow, within two days, so it is listed. Key 2's
            // starts in three days, so key 2 shows the no-reservation text.
            db.DBAddReservation(new RACSReservationKey(1, 1, DateTime.Now.AddDays(1).ToString("yyyy.MM.dd HH:mm"), DateTime.Now.AddDays(1).AddHours(2).ToString("yyyy.MM.dd HH:mm"), 1, 0));
            db.DBAddReservation(new RACSReservationKey(2, 1, DateTime.Now.AddDays(3).ToString("yyyy.MM.dd HH:mm"), DateTime.Now.AddDays(3).AddHours(2).ToString("yyyy.MM.dd HH:mm"), 2, 0));
            var states = ControllerStates.Instance;
            var (slots, keyUsers) = (states._slots, states._KeyUser);
            // The same swap as in the key status test: key 1 in slot 101 and key 2 held by user 1.
            // The lists are restored in the finally.
            states._slots = new List<KeySlot> { new KeySlot(1, 101, false, false, "0123456789012" + "00042" + "XY", false, false, false, false, true, false, 0) };
            states._KeyUser = new List<KeyUser> { new KeyUser { KeyId = 2, UserId = 1, Present = false } };
            try
            {
                string screen = Until("start AllKeysStatusActivity", "Key 2");
                Assert.Contains("0: Key 1 | Helpstatus\\n\tHelpstatusinslot\\n | Helpkeyreservationlist\\n\t" + DateTime.Now.AddDays(1).ToString("yyyy.MM.dd"), screen);
                Assert.Contains("1: Key 2 | Helpstatus\\n\tHelpstatusoutsideabs: Anna\\n | Helpkeyreservationlist\\n\tHelp1keyisnothere", screen);
            }
            finally
            {
                (states._slots, states._KeyUser) = (slots, keyUsers);
            }
        }
    }
}
