/*
 * Drives the schedule, key, reservation and office-mode screens through Device.Run console
 * commands and checks both the returned screen text and the rows stored through
 * LoginActivity._database. Run sends a sequence of commands and keeps only the last screen.
 * PickTime and PickDateTime expand into the tap, typing and confirming steps a time or
 * date-and-time field needs. Every test starts with Device.Start.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Android.Runtime;
using Xunit;

namespace keydepositor.Tests
{
    public class ScheduleKeyReservationTests
    {
        /// <summary>
        /// Returns an empty string when no command is given.
        /// </summary>
        static string Run(params string[] commands)
        {
            string screen = "";
            foreach (string c in commands) screen = Device.Run(c);
            return screen;
        }

        /// <summary>
        /// Opens the field's picker, types the time and confirms it; the date-time form confirms a
        /// date picker first, then a time picker.
        /// </summary>
        static string[] PickTime(string field, string time) => new[] { "tap " + field, "type picker " + time, "dialog positive" };

        static string[] PickDateTime(string field, string date, string time) =>
            new[] { "tap " + field, "type picker " + date, "dialog positive", "type picker " + time, "dialog positive" };

        [Fact]
        public void SchedulesAreAddedWithTheirRangesAndARangeIsEditedDeletedOrRefusedWithoutDays()
        {
            // Office is stored with id 3 and listed in row 2, after two schedules that already
            // exist.
            Device.Start();
            var db = LoginActivity._database;
            // The first range has Monday and Wednesday from 08:00, the second range has Saturday
            // only, and the third range has no day, so it is refused.
            Run("start ScheduleSettingsActivity", "menu ScheduleListMainAdd", "type ScheduleNameEdit Office",
                "tap ButtonAddRange", "check checkBoxD1", "check checkBoxD3");
            Run(PickTime("editTextFrom", "08:00"));
            Run("tap DialogButtonPositive", "tap ButtonAddRange", "check checkBoxD6", "tap DialogButtonPositive", "tap ButtonAddRange");
            Assert.Contains("toast: Msg Schedule Day Missing", Run("tap DialogButtonPositive"));
            Assert.Contains("2: [3] Office", Run("tap ScheduleSettingsButtonOK"));
            // The refused range is never stored, which leaves two.
            Assert.Equal(2, db.DBgetScheduleRangeByScheduleId(3).Count);

            // Opens Office's edit screen from its context menu, then opens its first range for
            // editing.
            Run("longrow ScheduleList 2", "ctx 0", "row mListView 0");
            Run(PickTime("editTextTo", "16:30"));
            Assert.Contains("0: Mon, Wed, 08:00 - 16:30", Run("tap DialogButtonPositive"));
            // Long-pressing the second range deletes it after confirmation; mButton then saves the
            // schedule.
            Run("longrow mListView 1", "dialog positive", "tap mButton");
            var range = db.DBgetScheduleRange(db.DBgetScheduleRangeByScheduleId(3).Single());
            // The remaining range keeps its days and start time and takes the new end time.
            Assert.Equal(("08:00", "16:30", true, true), (range.Time1, range.Time2, range.Day1, range.Day3));

            // Deleting the schedule also deletes its ranges.
            Run("longrow ScheduleList 2", "ctx 1", "dialog positive");
            Assert.Null(db.DBGetSchedule(3));
            Assert.Empty(db.DBgetScheduleRangeByScheduleId(3));
        }

        [Fact]
        public void KeysAreStoredAsHexWithTheirReturnHourAndADuplicateNameIsRefused()
        {
            Device.Start();
            var db = LoginActivity._database;
            // The first key has no name and login 255; the second, Van, has login 4660 and a 17:15
            // return hour.
            Run("start AcessDoorKeyFobActivity", "menu AccessDoorKeyFobListMainAdd", "type dialog_add_user_login 255", "tap button_dialog_add_user_ok",
                "menu AccessDoorKeyFobListMainAdd", "type dialog_add_user_name Van", "type dialog_add_user_login 4660", "check checkbox_hour",
                "row list_time 0", "type picker 17:15", "dialog positive", "tap button_dialog_add_user_ok");
            // Only the key whose hour box was checked gets a stored time.
            Assert.Equal(new List<string> { "17:15" }, db.DBGetFobTimeByFobId(2));
            Assert.Empty(db.DBGetFobTimeByFobId(1));

            // The back key closes the dialog as Cancel does; the card reader's all-zero card reads as 0.
            Run("menu AccessDoorKeyFobListMainAdd", "back", "menu AccessDoorKeyFobListMainAdd");
            var cs = ControllerStates.Instance;
            // Raises the card-reader event the open dialog listens to, through ControllerStates'
            // private event field, on the Android host's thread.
            var cardEvent = typeof(ControllerStates).GetField("mControllerStatesCDIEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            AndroidHost.Invoke(() => ((EventHandler<ControllerStatesCDIEvent>)cardEvent.GetValue(cs))?.Invoke(cs, new ControllerStatesCDIEvent("0000")));
            Assert.Contains("dialog_add_user_login EditText \"0\"", HostShell.Screen());
            // A second key named Van is refused.
            Assert.Contains("toast: USR SAME NAME", Run("type dialog_add_user_name Van", "type dialog_add_user_login 77", "tap button_dialog_add_user_ok"));
            Run("tap button_dialog_add_user_cancel", "longrow AccessDoorKeyFobList 0", "ctx 0", "type KeyFobNameEdit Garage",
                "type KeyFobValue 256", "tap KeyFobSettingsButtonOK");
            // The value 256 typed on the edit screen is stored as hex 100.
            Assert.Equal(("Garage", "100"), (db.DBGetAccessDoorKeyFob(1).Name, db.DBGetAccessDoorKeyFob(1).FobValue));

            // Deleting Van leaves only Garage and removes Van's return hour.
            Assert.Contains("0: [1] Garage", Run("longrow AccessDoorKeyFobList 1", "ctx 1", "dialog positive"));
            Assert.Equal(new List<string> { "Garage" }, db.DBGetAccessDoorKeyFobnames());
            Assert.Empty(db.DBGetFobTimeByFobId(2));
        }

        [Fact]
        public void AReservationIsAddedAndEditedAndOneOverlappingOrStartingInThePastIsRefused()
        {
            Device.Start();
            var db = LoginActivity._database;
            // Garage is the only key available to reserve.
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(1, 0, "Garage", "FF", 0, 0, 0, 0, false, false, 0, "", 0, 0, "", 0));
            Run("start ReservationActivity", "menu RservationListMainAdd");
            Run(PickDateTime("textViewLoanFrom", "2030-01-10", "10:00"));
            Run(PickDateTime("textViewLoanTo", "2030-01-10", "12:00"));
            // buttonPasteNumber saves the reservation, and the list shows its range in dotted
            // form.
            Assert.Contains("0: [1] Garage: 2030.01.10 10:00 - 2030.01.10 12:00", Run("tap buttonPasteNumber"));

            Run("menu RservationListMainAdd");
            Run(PickDateTime("textViewLoanFrom", "2030-01-10", "11:00"));
            Run(PickDateTime("textViewLoanTo", "2030-01-10", "13:00"));
            // 11:00 to 13:00 overlaps the stored 10:00 to 12:00 on the same key.
            Assert.Contains("toast: RACS Error In Reservation", Run("tap buttonPasteNumber"));
            // A start in the past is refused with this message.
            Run(PickDateTime("textViewLoanFrom", "2020-01-10", "11:00"));
            Assert.Contains("toast: RACS Range Start In Future", Run("tap buttonPasteNumber"));

            // Cancels, then edits the stored reservation to end at 14:00.
            Run("tap buttonPasteNumberCancel", "longrow ReservationList 0", "ctx 0");
            Run(PickDateTime("editTextResRangeTo", "2030-01-10", "14:00"));
            Run("tap buttonResEditOk");
            var reservation = db.DBGetReservations().Single();
            // Editing changes the existing reservation instead of adding one, so Single holds.
            Assert.Equal(("2030.01.10 10:00", "2030.01.10 14:00", 1L), (reservation.RangeFrom, reservation.RangeTo, reservation.FobId));
        }

        [Fact]
        public void TheOfficeModeScheduleIsChosenAmongTheSchedules()
        {
            Device.Start();
            // A fresh start uses office-mode schedule 2.
            Assert.Equal(2, LoginActivity._customPreferences.PrefOfficeModeSchedule);
            // Shows the dialog directly on the login activity's fragment manager.
            AndroidHost.Invoke(() => new OfficeModeScheduleDialog().Show(((Android.App.Activity)LoginActivity.apcontext).FragmentManager, "tad"));
            Assert.Contains("1: Never", Run("pick PrefOfficeModeSchedule 0"));
            // Confirming stores the schedule picked at spinner position 0 as 1.
            Run("tap DialogButtonPositive");
            Assert.Equal(1, LoginActivity._customPreferences.PrefOfficeModeSchedule);
        }
    }
}
