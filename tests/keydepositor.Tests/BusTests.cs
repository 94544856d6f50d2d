/*
 * Exercises the bus frames and the controller's reaction to changes on the bus. BusTests call the
 * frame factory directly: question frames built by VALNERIOQuestionFrame decode back into their
 * fields, null, truncated or checksum-broken frames decode to null, and rs485comm reaches a
 * DeviceBus through its Terminal. BusChangeTests first call Device.Start, which resets the shared
 * singletons (ControllerStates, the databases, the card reader). They then drive the DeviceBus by
 * putting and taking fobs, opening doors, tampering and silencing modules. After each action they
 * poll with WaitFor until ControllerStates, the event database and the alarm database show the
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EPSOcomm;
using keydepositor.Config;
using keydepositor.Devices;
using VALNERIO485;
using Xunit;

namespace keydepositor.Tests
{
    public class BusTests
    {
        [Fact]
        public void QuestionFramesDecodeToTheirAddressFunctionOptionAndPayload()
        {
            // hexstringToASCII turns each pair of hex digits into one character, so "0010" becomes
            // the two characters 0x00 and 0x10.
            Assert.Equal("\u0000\u0010", EPSOframefactory.hexstringToASCII("0010"));
            // A question frame is fed to the answer decoder, so the test checks the encoder and
            // decoder against each other.
            var frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(
                EPSOframefactory.VALNERIOQuestionFrame(101, "3", EPSOframefactory.hexstringToASCII("10"), "09:SV"));
            // IdHuman is the number passed in and Id the address byte the frame carries for it,
            // Fun comes from the text "3", Opt is the option character's code and Par is the
            // payload text.
            Assert.Equal((0x11, 101, 3, 0x10, "09:SV"), (frame.Id, frame.IdHuman, frame.Fun, frame.Opt, frame.Par));
            // A null payload decodes to an empty Par, not null.
            frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(EPSOframefactory.VALNERIOQuestionFrame(1315, "1", "\u0000", null));
            Assert.Equal((0xDF, 1315, 1, 0, ""), (frame.Id, frame.IdHuman, frame.Fun, frame.Opt, frame.Par));
            // The FF question carries the address byte 0xFF.
            Assert.Equal(0xFF, EPSOframefactory.Instance.VALNERIODecodeAnswer(EPSOframefactory.VALNERIOQuestionFF()).Id);
        }

        [Fact]
        public void DecodeAnswerGivesNullAndDecodeAnythingChangeNoObjectsForNullOrBrokenFrames()
        {
            var factory = EPSOframefactory.Instance;
            byte[] good = EPSOframefactory.VALNERIOQuestionFrame(100, "3", "\u0000", "2:SV");
            // Cloned so that the untouched frame is still there for the later checks.
            byte[] badSum = (byte[])good.Clone();
            // Flipping the lowest bit of one byte makes the frame disagree with its check sum.
            badSum[5] ^= 1;
            Assert.Null(factory.VALNERIODecodeAnswer(null));
            Assert.Null(factory.VALNERIODecodeAnswer(badSum));
            // Dropping the last byte gives a truncated frame, which is also rejected.
            Assert.Null(factory.VALNERIODecodeAnswer(good[..^1]));
            Assert.Null(factory.VALNERIODecodeAnythingChange(null).Obj);
            Assert.Null(factory.VALNERIODecodeAnythingChange(badSum).Obj);
            // A frame that is intact but whose payload "2:SV" is not a change list still gives no
            // objects.
            Assert.Null(factory.VALNERIODecodeAnythingChange(good).Obj);
        }

        [Fact]
        public void AnythingChangeAnswersListTheChangedObjectsOrNone()
        {
            var factory = EPSOframefactory.Instance;
            // The payload "020A" is read as hex pairs, giving the changed objects 2 and 10.
            var any = factory.VALNERIODecodeAnythingChange(EPSOframefactory.VALNERIOQuestionFrame(102, "5", "\u0000", "020A"));
            Assert.Equal(102, any.IdHuman);
            Assert.Equal(new[] { 2, 10 }, any.Obj);
            // A plain anything-change question has no list, so Obj is null while IdHuman is kept.
            any = factory.VALNERIODecodeAnythingChange(EPSOframefactory.VALNERIOQuestionAnythingChange(102));
            Assert.Equal(102, any.IdHuman);
            Assert.Null(any.Obj);
        }

        [Fact]
        public void TheLineGetsTheSlotModulesAnswerThroughThePseudoTerminal()
        {
            // The bus has slot modules 100 and 101.
            var devices = new DeviceBus(new[] { 100, 101 }, 1);
            var line = new rs485comm();
            byte[] answer = null;
            // The handler runs on the receive side and only stores the bytes, and the loop below
            // polls for them.
            line.OnDataReceived += value => answer = value;
            line.Connect(devices.Terminal);
            // The receive state is reset before sending so that bytes left from earlier cannot
            // merge into this answer.
            line.ResetRxstate();
            line.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(101, "3", "\u0000", "1:DE"));
            // Polls at most 50 times at 20 ms, which is about one second, before decoding whatever
            // arrived.
            for (int i = 0; i < 50 && answer == null; i++)
                Thread.Sleep(20);
            var frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(answer);
            Assert.Equal(101, frame.IdHuman);
            Assert.StartsWith("MCT", frame.Par);
        }
    }

    /// <summary>
    /// The change consumer, fed by the real bus loop over the device stand-in (Device.Bus).
    /// </summary>
    public class BusChangeTests
    {
        /// <summary>
        /// Returns the bus from Device.Bus, so the test acts on the same devices that the running
        /// bus loop polls.
        /// </summary>
        internal static DeviceBus Devices()
        {
            return Device.Bus();
        }

        /// <summary>
        /// The condition is a lambda so that it is evaluated again on every poll.
        /// </summary>
        internal static void WaitFor(Func<bool> done)
        {
            Device.WaitFor(done);
        }

        [Fact]
        public void AFobPutInIsAKeyReturnAndTakenFromItsReleasedSlotAKeyTakenWithTheLoggedInCredential()
        {
            Device.Start();
            var devices = Devices();
            var cs = ControllerStates.Instance;
            // Fob record 3 has the value "1A2B" and slot 100, so putting that value into slot 100
            // matches this record.
            LoginActivity._database.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(3, 0, "van", "1A2B", 0, 100, 0, 0, false, false, 0, "", 0, 0, "", 0));
            // The key taken later is charged to this logged-in credential.
            cs.LoginCredentailId = 7;
            // Events are counted first, so that Skip(before) leaves only the events this test
            // causes.
            int before = RACSEventDataBase.Instance.EDBGetAllEvents(false).Count;
            ControllerStatesFobCDIEvent read = null;
            // Subscribed before PutFob so that the read event cannot be missed.
            cs.mControllerStatesFobCDIEvent += (s, e) => read = e;

            Assert.True(devices.PutFob(100, "1A2B"));
            WaitFor(() => read != null);
            // The read event carries the fob value, the slot module's bus address and the slot
            // number.
            Assert.Equal(("1A2B", 0x10, 100), (read.Value, read.id, read.hid));
            Assert.True(cs._KeyUser.Single(k => k.KeyId == 3).Present);
            // A closed slot holds its key until it is released.
            Assert.False(devices.TakeFob(100));
            // The result has one entry per requested slot, in order: 100 is on the bus and gives
            // 0, while 555 is not and gives 1.
            Assert.Equal(new List<int> { 0, 1 }, cs.RemoteReleaseKey(new List<int> { 100, 555 }));
            // TakeFob keeps failing until the release reaches the slot, so the take is retried.
            WaitFor(() => devices.TakeFob(100));
            WaitFor(() => !cs._KeyUser.Single(k => k.KeyId == 3).Present);

            Assert.Equal(7, cs._KeyUser.Single(k => k.KeyId == 3).UserId);
            // The slot's latch stays released after the key is taken.
            Assert.True(cs._slots.Single(k => k.HumanId == 100).LatchState);
            var logged = RACSEventDataBase.Instance.EDBGetAllEvents(false).Skip(before).Select(e => (e.Type, e.Credential, e.FobId, e.Locale, e.Value));
            // The return (type 9) is logged before the take (type 8), both with credential 7, fob
            // 3, slot "100" and the fob value.
            Assert.Equal(new[] { (9, 7L, 3L, "100", "1A2B"), (8, 7L, 3L, "100", "1A2B") }, logged);
        }

        [Fact]
        public void TheGetKeyDialogListsTheKeysOfTheCredentialsRulesOpensTheSlotOfTheKeyChosenAndTheKeyTakenIsLogged()
        {
            Device.Start();
            var devices = Devices();
            var db = LoginActivity._database;
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(5, 0, "car", "5E6F", 0, 100, 0, 0, false, false, 0, "", 0, 0, "", 0));
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(6, 0, "safe", "7A8B", 0, 101, 0, 0, false, false, 0, "", 0, 0, "", 0));
            // Fob 7 has slot 0, meaning no fixed slot, so it can be put into slot 101.
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(7, 0, "van", "9C0D", 0, 0, 0, 0, false, false, 0, "", 0, 0, "", 0));
            // Credential 1 has PIN 4321 and right 1, and right 1 joins rules 1 and 2, which grant
            // fobs 5 (car) and 7 (van). Fob 6 (safe) is in no rule.
            db.DBAddCredential(new RACSCredential(1, 1, false, "Anna", 0, false, "", "", false, 0, 0));
            db.DBAddFactor(1, 1, false, "PIN Anna", "4321", 1, 0);
            db.DBAddRight(1, "staff", true, "", "", false, false);
            db.DBAddEditRule(new RACSRules(1, "car", true, 1, 5, false));
            db.DBAddEditRule(new RACSRules(2, "van", true, 1, 7, false));
            db.DBAddRight2Rule(1, 1);
            db.DBAddRight2Rule(1, 2);
            db.DBAddCredential2Right(1, 1);
            Assert.True(devices.PutFob(100, "5E6F"));
            Assert.True(devices.PutFob(101, "9C0D"));
            // Both permitted keys must be present before the dialog can list them.
            WaitFor(() => ControllerStates.Instance._KeyUser.Count(k => (k.KeyId == 5 || k.KeyId == 7) && k.Present) == 2);
            int before = RACSEventDataBase.Instance.EDBGetAllEvents(false).Count;
            // Device.Run drives the screens with text commands (type, tap, row) and returns the
            // current screen text.
            Device.Run("type PinEditText 4321");
            Device.Run("tap buttonOK");

            string screen = Device.Run("tap laygetkey");
            // The dialog lists the permitted keys numbered from 0, in the order car, van.
            Assert.Contains("0: car\n  1: van", screen);
            Assert.DoesNotContain("safe", screen);
            // The van, in slot 101: that slot opens, 100 stays closed.
            Device.Run("row DialogList 1");
            WaitFor(() => devices.TakeFob(101));
            // Slot 100 stays locked, so taking from it fails.
            Assert.False(devices.TakeFob(100));
            WaitFor(() => RACSEventDataBase.Instance.EDBGetAllEvents(false).Count > before);
            var taken = RACSEventDataBase.Instance.EDBGetAllEvents(false).Skip(before).Single();
            // Only the take is logged: type 8, credential 1, fob 7 and slot "101".
            Assert.Equal((8, 1L, 7L, "101"), (taken.Type, taken.Credential, taken.FobId, taken.Locale));
            Device.Run("row DialogList 0");
            WaitFor(() => devices.TakeFob(100));
            // The dialog's button closes both slots again.
            Device.Run("tap GetKeyPositive");
            // Both slots read "NO:" again on object 2 after the dialog's button.
            WaitFor(() => devices.Value(100, 2) == "NO:" && devices.Value(101, 2) == "NO:");
        }

        [Fact]
        public void ADoorOpenedATamperAndASilentModuleRaiseTheirEventsAndTheAlarms()
        {
            Device.Start();
            var devices = Devices();
            var cs = ControllerStates.Instance;
            // Logged out, so the first door opening counts as forced.
            cs.LoginCredentailId = 0;
            cs.LoginState = false;
            var doors = new List<bool>();
            var tampers = new List<bool>();
            var modules = new List<string>();
            cs.mCabinetDoorChange += (s, e) => doors.Add(e.DoorState);
            cs.mCabinetTamperChange += (s, e) => tampers.Add(e.TamperState);
            cs.mControllerStatesGeneralEvent += (s, e) => modules.Add(e.ValueCode + " " + e.Memo);
            // Alarms are counted over a wide date range so that only the new ones are compared
            // below.
            int before = AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true).Count;

            // Opened with nobody logged in it is forced; after a login it is only open.
            devices.Door(0, true);
            WaitFor(() => cs._dooropen0);
            devices.Door(0, false);
            WaitFor(() => !cs._dooropen0);
            cs.LoginState = true;
            devices.Door(0, true);
            // The third door event is the opening made while logged in.
            WaitFor(() => doors.Count == 3);
            devices.Tamper(0, true);
            WaitFor(() => tampers.Count == 1);
            // Silence stops module 101 from answering, and its Communication flag drops and comes
            // back.
            devices.Silence(101, true);
            WaitFor(() => !cs._slots.Single(k => k.HumanId == 101).Communication);
            devices.Silence(101, false);
            WaitFor(() => cs._slots.Single(k => k.HumanId == 101).Communication);
            devices.Door(0, false);
            WaitFor(() => doors.Count == 4);
            cs.LoginState = false;
            // The door lock follows SetDoor.
            cs.SetDoor(true);
            // The door-lock object of module 900 reads "NO:AL" while the door is set and "NO:"
            // after it is cleared.
            WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:AL");
            cs.SetDoor(false);
            WaitFor(() => devices.Value(900, Const485.MCX_doorlock) == "NO:");

            Assert.Equal(new[] { true, false, true, false }, doors);
            Assert.Equal(new[] { true }, tampers);
            // Losing the module gives general event code 10 and getting it back gives 11, each
            // with the slot number as memo.
            Assert.Equal(new[] { "10 101", "11 101" }, modules);
            var alarms = AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true).OrderBy(a => a.ID).Skip(before);
            // The closing of the doors raises no alarm. Only the forced opening, the opening while
            // logged in and the tamper do, each with source "900".
            Assert.Equal(new[] { ((int)AlarmCodeEnum.DoorForceOpen, "900"), ((int)AlarmCodeEnum.DoorCabinetOpen, "900"), ((int)AlarmCodeEnum.CabinetTamper, "900") },
                alarms.Select(a => (a.Code, a.Source)));
            Assert.True(cs.AlertListPending);
        }

        [Fact]
        public void ACardOnTheReaderComesWithoutLeadingZerosAndHaltsTheReader()
        {
            Device.Start();
            string card = null;
            MD70CardReader.Instance.mMD70CardReaderComplete += (s, e) => card = e.Value;
            // Cleared first, so the assertion below shows that the read set it.
            MD70CardReader.Instance.halt = false;
            // The assertions follow directly with no WaitFor, so the card value must be delivered
            // before PresentCard returns.
            DeviceBus.PresentCard("0001234");
            // The leading zeros of "0001234" are stripped.
            Assert.Equal("1234", card);
            Assert.True(MD70CardReader.Instance.halt);
        }

        /// <summary>Puts the fob in the slot, releases the slot and takes the key with credential 7; the slot stays open.</summary>
        private static KeyUser Take(long fobId, string fob, int slot)
        {
            var cs = ControllerStates.Instance;
            LoginActivity._database.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(fobId, 0, "key" + fobId, fob, 0, slot, 0, 0, false, false, 0, "", 0, 0, "", 0));
            cs.LoginCredentailId = 7;
            Assert.True(Devices().PutFob(slot, fob));
            // The key must be seen as present before the release, or there would be no key to
            // take.
            WaitFor(() => cs._KeyUser.Any(k => k.KeyId == fobId && k.Present));
            cs.RemoteReleaseKey(new List<int> { slot });
            WaitFor(() => Devices().TakeFob(slot));
            WaitFor(() => !cs._KeyUser.Single(k => k.KeyId == fobId).Present);
            // Returns the live KeyUser, so a test can move its Taken time back.
            return cs._KeyUser.Single(k => k.KeyId == fobId);
        }

        [Fact]
        public void AKeyStillOutAtItsReturnHourRaisesNoReturnFobOnTimeOncePerTaking()
        {
            Device.Start();
            var cs = ControllerStates.Instance;
            // Due back half an hour ago: taken now, it is due tomorrow.
            LoginActivity._database.DBAddFobTime(8, DateTime.Now.AddMinutes(-30).ToString("HH:mm"));
            // Asks CheckKeysOut to reload the return hours, and the flag is cleared by that call.
            cs.UpdateFobTime = true;
            KeyUser taking = Take(8, "3C4D", 101);
            // Just taken, with its return hour already past today, so no alarm yet.
            cs.CheckKeysOut();
            Assert.False(cs.UpdateFobTime);
            Assert.Empty(AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true));

            // Moving Taken back an hour puts the return hour inside the time the key has been out.
            taking.Taken = DateTime.Now.AddHours(-1);
            cs.CheckKeysOut();
            // The second check adds nothing: the alarm is raised once per taking.
            cs.CheckKeysOut();
            var alarm = AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true).Single();
            Assert.Equal(((int)AlarmCodeEnum.NoReturnFobOnTime, "101", 7L), (alarm.Code, alarm.Source, alarm.Credential));
            var logged = RACSEventDataBase.Instance.EDBGetAllEvents(false).Last();
            // The alarm is also logged as an event whose type is the alarm code, with fob 8, slot
            // "101" and the fob value.
            Assert.Equal(((int)AlarmCodeEnum.NoReturnFobOnTime, 7L, 8L, "101", "3C4D"), (logged.Type, logged.Credential, logged.FobId, logged.Locale, logged.Value));
        }

        [Fact]
        public void AKeyOutLongerThanTheAlertTimeRaisesGetFobToLong()
        {
            Device.Start();
            var cs = ControllerStates.Instance;
            KeyUser taking = Take(9, "5A6B", 101);
            // A fresh taking is under the alert time, so no alarm yet.
            cs.CheckKeysOut();
            Assert.Empty(AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true));

            // PrefAlertTime counts hours, and Taken is set one minute beyond it.
            taking.Taken = DateTime.Now.AddHours(-cs.PrefAlertTime).AddMinutes(-1);
            cs.CheckKeysOut();
            var alarm = AlarmDataBase.Instance.GetAllEvents("2000-01-01", "2999-12-31", true).Single();
            Assert.Equal(((int)AlarmCodeEnum.GetFobToLong, "101", 7L), (alarm.Code, alarm.Source, alarm.Credential));
            Assert.True(cs.AlertListPending);
        }
    }
}
