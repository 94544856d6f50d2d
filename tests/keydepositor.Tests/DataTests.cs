/*
 * Tests the three databases opened by Device.Start: the access data (RACSDataBase), alarms and
 * events, all stored under files in the data folder. They check that data survives a restart on
 * the same folder, how max ids treat empty tables and the reserved id 65535, and which deletes
 * hide rows rather than remove them. They also check lookups of fobs and rules by value, schedules
 * with their time ranges, and how alarms and events are read by day and confirmed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using keydepositor.Config;
using Xunit;

namespace keydepositor.Tests
{
    public class DataTests
    {
        /// <summary>
        /// Starts on a new data folder and returns the access database, handing the folder path
        /// back through data.
        /// </summary>
        static RACSDataBase Start(out string data)
        {
            data = Device.Start();
            return LoginActivity._database;
        }

        [Fact]
        public void TheStartCreatesTheDatabasesInTheDataFolderAndReopensThem()
        {
            var db = Start(out string data);
            Assert.True(File.Exists(Path.Combine(data, "files", "RACS.db")));
            Assert.True(File.Exists(Path.Combine(data, "files", "RACSAlarm.db")));
            Assert.Equal(33, db.DBversion15());
            // A fresh database already holds schedules 1 (always) and 2 (not always).
            Assert.True(db.DBGetSchedule(1).Always);
            Assert.False(db.DBGetSchedule(2).Always);
            db.DBAddRight(1, "doors", true, "", "", false, false);
            AlarmDataBase.Instance.AddAlarm(AlarmCodeEnum.FireAlarmBegin, "901", 0);

            // Starting on the same folder opens new database objects over the same files, so the
            // right and the alarm added above are read back.
            Device.Start(data);
            Assert.NotSame(db, LoginActivity._database);
            Assert.Equal(33, LoginActivity._database.DBversion15());
            Assert.Equal(new List<string> { "doors" }, LoginActivity._database.DBGetRightsnames());
            Assert.Equal(2, LoginActivity._database.DBGetSchedules().Count);
            // Empty date strings return alarms of every day.
            Assert.Equal("901", AlarmDataBase.Instance.GetAllEvents("", "", true).Single().Source);
        }

        [Fact]
        public void MaxIdOfAnEmptyTableIsZeroAndDeletesTouchOnlyTheirRows()
        {
            var db = Start(out _);
            Assert.Equal(0, db.DBGetRightMaxId());
            Assert.Equal(0, db.DBGetRuleMaxId());
            Assert.Equal(0, db.DBGetAccessDoorKeyFobMaxId());
            Assert.Equal(0, db.DBGetUserGroupMaxId());
            // 2 because of the two schedules a fresh database holds.
            Assert.Equal(2, db.DBGetScheduleMaxId());
            // 65535 is held back: a table holding only it gives 0 too.
            db.DBAddFactor(65535, 0, false, "master", "1", 1, 0);
            db.DBAddCredential(new RACSCredential(65535, 0, false, "master", 0, false, "", "", false, -1, 0));
            db.DBAddUser(new RACSUser(65535, "master", false, -1, 0, 0, ""));
            // Each table holds only id 65535, so each max id is 0.
            Assert.Equal((0L, 0L, 0L), (db.DBGetFactorMaxId(), db.DBGetCredentialMaxId(), db.DBGetUserMaxId()));

            db.DBAddRight(1, "a", true, "", "", false, false);
            db.DBAddRight(2, "b", true, "", "", false, false);
            // Deleting a right hides it: DBGetRightsIds still lists it, the NoDel list does not,
            // and the max id stays 2.
            db.DBDelRight(1);
            Assert.Equal(new List<long> { 1, 2 }, db.DBGetRightsIds());
            Assert.Equal(new List<long> { 2 }, db.DBGetRightsIdsNoDel());
            Assert.Equal(2, db.DBGetRightMaxId());

            db.DBAddUserGroups(new RACSUserGroup(1, "staff"));
            db.DBAddUserGroups(new RACSUserGroup(2, "guests"));
            db.DBAddUserGroup2Right(1, 1);
            db.DBAddUserGroup2Right(2, 2);
            db.DBAddUser2Group(7, 1);
            db.DBAddUser2Group(7, 2);
            // The group and its right links are deleted by separate calls.
            db.DBDelUserGroup(1);
            db.DBDeluserGroup2RightByUserGroup(1);
            Assert.Null(db.DBGetUserGroup(1));
            Assert.Equal("guests", db.DBGetUserGroup(2).Name);
            Assert.Empty(db.DBGetRightFromUserGroup2Right(1));
            Assert.Equal(new List<long> { 2 }, db.DBGetRightFromUserGroup2Right(2));
            // User 7's assignment to the deleted group 1 no longer shows, though
            // DBDelUser2GroupByUser has not run yet.
            Assert.Equal(new List<long> { 2 }, db.DBGetUser2GroupAssignedtoUser(7));
            db.DBDelUser2GroupByUser(7);
            Assert.Empty(db.DBGetUser2GroupAssignedtoUser(7));
        }

        [Fact]
        public void FobsAndRulesAreFoundByValueAndADeletedFobIsNoLongerFound()
        {
            var db = Start(out _);
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(1, 0, "van", "A1B2", 0, 5, 0, 0, false, true, 2, "", 0, 0, "", 1));
            // Adds the fob because id 2 does not exist yet.
            db.DBAddEditAccessDoorKeyFob(new RACSAccessDoorKeyFob(2, 0, "hall", "C3", 0, 6, 0, 1, false, false, 0, "spare", 3, 1, "08:00", 0));
            Assert.Equal(1, db.DBFindKeyFob("A1B2").ID);
            Assert.True(db.DBGetAccessDoorKeyFobId("A1B2").Accompaniment);
            // The value lookup matches case exactly.
            Assert.Null(db.DBFindKeyFob("a1b2"));
            var hall = db.DBGetAccessDoorKeyFob(2);
            Assert.Equal(("spare", 3, 1, "08:00"), (hall.Comment, hall.Group, hall.ZoneId, hall.TimeValue));

            hall.Name = "hall 2";
            db.DBEditAccessDoorKeyFob(hall);
            // After the delete the fob is gone from the value lookup and from the id and name
            // lists, but reading it by id still returns it.
            db.DBDelAccessDoorKeyFob(1);
            Assert.Null(db.DBFindKeyFob("A1B2"));
            Assert.Equal("van", db.DBGetAccessDoorKeyFob(1).Name);
            Assert.Equal(new List<long> { 2 }, db.DBGetAccessDoorKeyFobIds());
            Assert.Equal(new List<string> { "hall 2" }, db.DBGetAccessDoorKeyFobnames());

            db.DBAddRuleMass(new List<RACSRules> { new RACSRules(1, "r1", true, 1, 2, false), new RACSRules(2, "r2", false, 2, 1, true) });
            // Id 2 already exists, so this overwrites rule 2.
            db.DBAddEditRule(new RACSRules(2, "r2b", true, 1, 1, false));
            Assert.Equal((true, 1L, 2L), (db.DBGetRule(1).Positive, db.DBGetRule(1).Schedule, db.DBGetRule(1).Location));
            Assert.Equal("r2b", db.DBGetRule(2).Name);
            db.DBDelRule(1);
            // A deleted rule, unlike a deleted fob, is no longer returned by id.
            Assert.Null(db.DBGetRule(1));
            Assert.Equal(new List<string> { "r2b" }, db.DBGetRulesnames());
        }

        [Fact]
        public void AScheduleHasTheSetOfRangesAddedToItUntilTheyAreDeleted()
        {
            var db = Start(out _);
            db.DBAddEditSchedule(new RACSSchedule(3, "office", false, "", "", false));
            // The same id again updates schedule 3 instead of adding a second row.
            db.DBAddEditSchedule(new RACSSchedule(3, "office hours", false, "2026.01.01", "", true));
            db.DBAddSchedule(new RACSSchedule(4, "night", false, "", "", false));
            db.DBAddScheduleRange(1, 3, true, true, true, true, true, false, false, "08:00", "16:00");
            db.DBAddScheduleRange(new RACSScheduleRange(2, 3, false, false, false, false, false, true, false, "09:00", "12:00"));
            db.DBAddScheduleRange(3, 4, true, false, false, false, false, false, false, "22:00", "06:00");
            Assert.Equal("office hours", db.DBGetSchedule(3).Name);
            Assert.Equal(new List<long> { 1, 2 }, db.DBgetScheduleRangeByScheduleId(3));
            // The max id counts ranges of every schedule, including range 3 of schedule 4.
            Assert.Equal(3, db.DBgetScheduleRangeMaxId());

            // Editing keeps range 2 in schedule 3 and changes its day 7 flag and its end time.
            db.DBEditScheduleRange(2, 3, false, false, false, false, false, true, true, "09:00", "13:00");
            var range = db.DBgetScheduleRange(2);
            Assert.Equal((true, "13:00", 3L), (range.Day7, range.Time2, range.ScheduleID));
            Assert.Equal(new List<long> { 1, 2 }, db.DBgetScheduleRangeByScheduleId(3));

            db.DBDelScheduleRange(1);
            Assert.False(db.rangeExists(1));
            Assert.Equal(new List<long> { 2 }, db.DBgetScheduleRangeByScheduleId(3));
            db.DBDelSchedule(3);
            // The schedule and its ranges are deleted separately, and range 3 of schedule 4
            // remains.
            db.DBDelScheduleRangebyScheduleID(3);
            Assert.Null(db.DBGetSchedule(3));
            Assert.Equal(new List<long> { 3 }, db.DBgetScheduleRanges().Select(r => r.ID).ToList());
        }

        [Fact]
        public void AlarmsAreStoredReadByDayAndConfirmed()
        {
            Start(out _);
            var alarms = AlarmDataBase.Instance;
            // Alarms and events are filtered by day in the form year.month.day with dots.
            string today = DateTime.Now.ToString("yyyy.MM.dd"), tomorrow = DateTime.Now.AddDays(1).ToString("yyyy.MM.dd");
            // AddAlarm returns the new id, and ids follow one another.
            long door = alarms.AddAlarm(AlarmCodeEnum.DoorForceOpen, "905", 0);
            long tamper = alarms.AddAlarm(AlarmCodeEnum.CabinetTamper, "", 12);
            Assert.Equal(door + 1, tamper);
            // With false, only alarms that are not yet confirmed are returned.
            Assert.Equal(2, alarms.GetAllEvents(today, today, false).Count);
            Assert.Empty(alarms.GetAllEvents(tomorrow, tomorrow, true));

            alarms.ClearAlarm(door);
            var open = alarms.GetAllEvents(today, today, false).Single();
            Assert.Equal((tamper, (int)AlarmCodeEnum.CabinetTamper, (int)AlarmStatusEnum.Pending, 12L), (open.ID, open.Code, open.Status, open.Credential));
            // The cleared alarm is still stored and is returned as confirmed when confirmed alarms
            // are included.
            Assert.True(alarms.GetAllEvents(today, today, true).Single(a => a.ID == door).Confirmed);

            alarms.DelAllAlarms();
            Assert.Empty(alarms.GetAllEvents("", "", true));
        }

        [Fact]
        public void EventsAreStoredWithTheirOffsetReadByDayAndConfirmed()
        {
            Start(out string data);
            var events = RACSEventDataBase.Instance;
            Assert.True(File.Exists(Path.Combine(data, "files", "RACSEvent.db")));
            string today = DateTime.Now.ToString("yyyy.MM.dd"), tomorrow = DateTime.Now.AddDays(1).ToString("yyyy.MM.dd");
            events.EDBAddEvent(5, ControllerStates.Instance.DTString(DateTime.Now), "101", 7, "F1", 0);
            var ev = events.EDBGetAllEvents(today, today, false).Single();
            Assert.Equal((5, 7L, "101", "F1"), (ev.Type, ev.Credential, ev.Locale, ev.Value));
            // Read with true, the type comes back with 10000 added, so 5 becomes 10005.
            Assert.Equal(10005, events.EDBGetAllEvents(today, today, true).Single().Type);
            Assert.Empty(events.EDBGetAllEvents(tomorrow, tomorrow, false));

            Assert.Single(events.EDBGetAllEventsUnconfirmed(false));
            // EDBConfirmAll confirms every stored event, so none are left unconfirmed.
            events.EDBConfirmAll();
            Assert.Empty(events.EDBGetAllEventsUnconfirmed(false));
        }
    }
}
