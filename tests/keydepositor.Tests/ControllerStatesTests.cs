/*
 * Checks how ControllerStates numbers slots and formats positions and dates, and how a start shows
 * stored preferences. Device.Start resets the shared state and either creates a data folder or
 * uses one given to it, so a test can write a preferences XML first and start on it.
 * Utils.setDefault restores factory preferences and writes them out, and leave10ReportFiles prunes
 * a reports folder by write time. UnUsedFobIdsList works from SlotList together with the fobs
 * stored in the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using keydepositor.Controller;
using Xunit;

namespace keydepositor.Tests
{
    public class ControllerStatesTests
    {
        [Fact]
        public void FobHumanIdNumbersTheSlotsOfSlotListBothWays()
        {
            Device.Start();
            var cs = ControllerStates.Instance;
            // The default slot list after a fresh start.
            Assert.Equal(new[] { 100, 101, 102, 103, 104 }, cs.SlotList);
            // FobHumanId(int) gives the slot's 1-based position in SlotList as text, and
            // FobHumanId(string) maps the position back to the slot.
            Assert.Equal("1", cs.FobHumanId(100));
            Assert.Equal("5", cs.FobHumanId(104));
            Assert.Equal(104, cs.FobHumanId("5"));
            foreach (int slot in cs.SlotList)
                Assert.Equal(slot, cs.FobHumanId(cs.FobHumanId(slot)));
            // No fixed position, or a slot the device does not have.
            Assert.Equal("", cs.FobHumanId(0));
            // 105 is not in SlotList, so it has no position.
            Assert.Equal("", cs.FobHumanId(105));
            Assert.Equal(0, cs.FobHumanId("0"));
            // Position 6 is past the five slots, so it gives 0.
            Assert.Equal(0, cs.FobHumanId("6"));
            Assert.Equal(0, cs.FobHumanId(""));
        }

        [Fact]
        public void SlotPositionsAndEventDatesHaveTheirShownForms()
        {
            var cs = ControllerStates.Instance;
            // FobSlotXY shows mapped slots as two numbers joined by "-", and other numbers such as
            // 900 or 116 come back as plain digits.
            Assert.Equal("1-1", cs.FobSlotXY(100));
            Assert.Equal("3-2", cs.FobSlotXY(110));
            Assert.Equal("6-3", cs.FobSlotXY(205));
            Assert.Equal("8-18", cs.FobSlotXY(1015));
            Assert.Equal("900", cs.FobSlotXY(900));
            Assert.Equal("116", cs.FobSlotXY(116));
            // DTString writes year-month-day with dashes, then hours, minutes and seconds.
            Assert.Equal("2024-03-05 14:07:09", cs.DTString(new DateTime(2024, 3, 5, 14, 7, 9)));
        }

        /// <summary>
        /// A stored "0" switches logout off with timeout 0, "5" sets timeout 5 with logout on, and
        /// a missing entry gives timeout 2 with logout on.
        /// </summary>
        [Theory]
        [InlineData("0", 0, false)]
        [InlineData("5", 5, true)]
        [InlineData(null, 2, true)]
        public void ARestartShowsTheStoredSettingsInTheState(string wwwLogout, int timeout, bool logout)
        {
            // Each run gets its own folder so that no stored preferences carry over.
            var data = Path.Combine(Path.GetTempPath(), "kd-test-" + Guid.NewGuid().ToString("N"));
            var map = new XElement("map",
                new XElement("string", new XAttribute("name", "slotsids"), "300;301;1000"),
                new XElement("string", new XAttribute("name", "PrefEmailHost"), "127.0.0.1"),
                new XElement("string", new XAttribute("name", "PrefCabinetLockTime"), "2"),
                new XElement("string", new XAttribute("name", "PrefCabinetLockPolar"), "1"),
                new XElement("boolean", new XAttribute("name", "PrefFixedFobPosition"), new XAttribute("value", true)));
            if (wwwLogout != null)
                map.Add(new XElement("string", new XAttribute("name", "PrefWWWLogout"), wwwLogout));
            Directory.CreateDirectory(Path.Combine(data, "shared_prefs"));
            // Device.Start reads the preferences from this file under shared_prefs.
            map.Save(Path.Combine(data, "shared_prefs", "pl.dratara.keydepositor_preferences.xml"));

            Device.Start(data);

            var cs = ControllerStates.Instance;
            Assert.Equal(new[] { 300, 301, 1000 }, cs.SlotList);
            Assert.Equal(5, cs.NumberOfCabinet);
            Assert.Equal(5, cs.CabinetList.Count);
            Assert.Equal(timeout, cs.WWWtimeout);
            Assert.Equal(logout, cs.WWWlogout);
            Assert.True(cs.FobFixedId);
            Assert.Equal("127.0.0.1", cs._customPreferencesPrefEmailHost);
            Assert.Equal("{0}:SV:PT=FF-01-03", Const485.DepositOpen);
            Assert.Equal("NO", BoxControllerStates.Instance.stateClose);
            // 301 is the second entry of the stored slot list, so its position is "2".
            Assert.Equal("2", cs.FobHumanId(301));
            Assert.Equal("keydepositor", Utils.xmlStringResourcesMap["app_name"]);
        }

        [Fact]
        public void FactoryDefaultsAreWrittenAndOnlyTheNewestTenReportsKept()
        {
            // Device.Start returns the data folder it created.
            var data = Device.Start();
            var prefs = LoginActivity._customPreferences;
            prefs.PrefWWWLogout = 7;
            prefs.SlotList = "300";
            // setDefault overwrites the changed values and writes the preferences file with the
            // defaults.
            Utils.setDefault(prefs);
            Assert.Equal(2, prefs.PrefWWWLogout);
            var stored = File.ReadAllText(Path.Combine(data, "shared_prefs", "pl.dratara.keydepositor_preferences.xml"));
            Assert.Contains("100;101;102;103;104", stored);
            Assert.Contains("PrefAdminPass", stored);

            var dir = Directory.CreateDirectory(Path.Combine(data, "KeyReport")).FullName;
            // Twelve files an hour apart by write time, so r0 and r1 are the oldest.
            for (int i = 0; i < 12; i++)
            {
                File.WriteAllText(Path.Combine(dir, "r" + i + ".pdf"), "");
                File.SetLastWriteTime(Path.Combine(dir, "r" + i + ".pdf"), new DateTime(2024, 1, 1).AddHours(i));
            }
            // Keeps the ten newest files by write time and deletes the two oldest.
            Utils.leave10ReportFiles(dir);
            Assert.Equal(10, Directory.GetFiles(dir).Length);
            Assert.False(File.Exists(Path.Combine(dir, "r0.pdf")));
            Assert.False(File.Exists(Path.Combine(dir, "r1.pdf")));
        }

        [Fact]
        public void UnusedFobPositionsAreTheSlotsNoFobHoldsButTheEditedFobsOwn()
        {
            Device.Start();
            var states = ControllerStates.Instance;
            states.SlotList = new List<int> { 100, 101, 102, 103, 104 };
            foreach (var (id, slot) in new[] { (1L, 101), (2L, 103) })
                LoginActivity._database.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(id, 0, "key" + id, "F" + id, 0, slot, 0, 0, false, false, 0, "", 0, 0, "", 0));
            // Fobs hold slots 101 and 103, so positions 2 and 4 are taken and 1, 3 and 5 remain.
            Assert.Equal(new List<string> { "1", "3", "5" }, states.UnUsedFobIdsList());
            // Passing the edited fob's slot 101 counts its position 2 as free again.
            Assert.Equal(new List<string> { "1", "2", "3", "5" }, states.UnUsedFobIdsList(101));
        }
    }
}
