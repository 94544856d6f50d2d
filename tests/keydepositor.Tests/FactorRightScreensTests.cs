/*
 * Drives the factor and right settings screens through console commands, then checks both the
 * screen text and the rows the database holds afterwards. Each test starts the app on a fresh data
 * folder and opens its screen directly. Saves finish on a pool thread, so Settle polls until the
 * activity is back on top before any database read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;
using Xunit;

namespace keydepositor.Tests
{
    public class FactorRightScreensTests
    {
        /// <summary>A save runs on a pool thread behind a progress dialog: waits until the screen is back on top.</summary>
        static string Settle(string screen)
        {
            string s = "";
            // Polls up to 600 times at 25 ms, about 15 s. If the screen never comes back, the last
            // screen seen is returned and the asserts that follow fail on it.
            for (int i = 0; i < 600 && !(s = HostShell.Screen()).StartsWith("== " + screen); i++) Thread.Sleep(25);
            return s;
        }

        /// <summary>
        /// Returns the database that the start left in LoginActivity._database, which the asserts
        /// read after each save.
        /// </summary>
        static RACSDataBase StartOn(string activity)
        {
            Device.Start();
            Device.Run("start " + activity);
            return LoginActivity._database;
        }

        [Fact]
        public void FactorsScreenAddsACardAsHexAndAPinEditsAndDeletes()
        {
            var db = StartOn("FactorSettingsActivity");
            Device.Run("menu menu_addcardFactor");
            Device.Run("type et_factor_add_value 2587");
            Device.Run("tap btn_positive");
            Settle("FactorSettingsActivity");
            Device.Run("menu menu_addpinFactor");
            Device.Run("type et_factor_add_value 1234");
            Device.Run("tap btn_positive");
            var screen = Settle("FactorSettingsActivity");
            Assert.Contains("0: [1] Factor 1", screen);
            Assert.Contains("1: [2] Factor 2", screen);
            // The card number is typed in decimal. 2587 is 10·256 + 1·16 + 11, so it is stored as
            // hex A1B with type 254. The PIN 1234 is stored as typed, with type 1.
            Assert.Equal(("A1B", 254), (db.DBGetFactor(1).Value, db.DBGetFactor(1).Type));
            Assert.Equal(("1234", 1), (db.DBGetFactor(2).Value, db.DBGetFactor(2).Type));

            // Row 1 is factor 2, the PIN, and context item 0 opens its edit dialog.
            Device.Run("longrow flist 1");
            Device.Run("ctx 0");
            Device.Run("type et_factor_value 4321");
            Device.Run("tap btn_positive");
            Settle("FactorSettingsActivity");
            Assert.Equal("4321", db.DBGetFactor(2).Value);
            Device.Run("longrow flist 0");
            Device.Run("ctx 0");
            // Typing with no value empties the field. The save that follows leaves factor 1's
            // stored value A1B as it was.
            Device.Run("type et_factor_value");
            Device.Run("tap btn_positive");
            Settle("FactorSettingsActivity");
            Assert.Equal("A1B", db.DBGetFactor(1).Value);

            // Context item 1 deletes after the confirm dialog. The row stays in the database,
            // marked deleted and with its value emptied.
            Device.Run("longrow flist 0");
            Device.Run("ctx 1");
            Device.Run("dialog positive");
            screen = Settle("FactorSettingsActivity");
            Assert.DoesNotContain("Factor 1", screen);
            Assert.Equal((true, ""), (db.DBGetFactor(1).Deleted, db.DBGetFactor(1).Value));
        }

        [Fact]
        public void FactorsScreenRefusesAnEmptyCardAndACardAnotherFactorHolds()
        {
            var db = StartOn("FactorSettingsActivity");
            Device.Run("menu menu_addcardFactor");
            // Saving with the field still empty gives the blank-value toast.
            Assert.Contains("toast: Toast message invalid factorvalue blank", Device.Run("tap btn_positive"));
            // Text that is no decimal number is refused too, and the dialog stays open.
            Device.Run("type et_factor_add_value 12ab");
            Assert.StartsWith("== dialog FactorSettingsAddCardDialog", Device.Run("tap btn_positive"));
            Assert.Null(db.DBGetFactor(1));
            Device.Run("type et_factor_add_value 2587");
            Device.Run("tap btn_positive");
            Settle("FactorSettingsActivity");
            Device.Run("menu menu_addcardFactor");
            // 100 is stored as hex 64, and it becomes factor 2.
            Device.Run("type et_factor_add_value 100");
            Device.Run("tap btn_positive");
            Settle("FactorSettingsActivity");

            Device.Run("longrow flist 1");
            Device.Run("ctx 0");
            // 2587 is the card that factor 1 already holds. The edit is refused with a toast, the
            // edit dialog stays open, and factor 2 keeps 64.
            Device.Run("type et_factor_value 2587");
            var screen = Device.Run("tap btn_positive");
            Assert.Contains("toast: Toast message invalid factor assigned to Factor 1", screen);
            Assert.StartsWith("== dialog FactorSettingsEditDialog", screen);
            Assert.Equal("64", db.DBGetFactor(2).Value);
        }

        [Fact]
        public void RightsScreenWritesTheRightItsFunctionsRulesAndLinksAndRemovesThem()
        {
            var db = StartOn("RightAccessRuleSettingsActivity");
            // Key fobs 1 and 2 are the locations the rule dialog offers, by name.
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(1, 0, "Key A", "", 0, 0, 0, 0, false, false, 0, "", 0, 0, "", 0));
            db.DBAddAccessDoorKeyFob(new RACSAccessDoorKeyFob(2, 0, "Key B", "", 0, 0, 0, 0, false, false, 0, "", 0, 0, "", 0));
            Device.Run("menu ListSetAdd");
            Device.Run("check RightCheckSett");
            Device.Run("check RightCheckAudit");
            Device.Run("tap RightSetRules");
            Device.Run("row mListView 0");
            Device.Run("row mListView 1");
            // Tapping both rows writes both key names into the rules field.
            Assert.Contains("RightSetRules TextView \"Key A; Key B\"", Device.Run("tap mListDialogButton"));
            Device.Run("pick RightSetSchedule 1");
            Device.Run("tap Save");
            Assert.Contains("0: [1] Right 1", Settle("RightAccessRuleSettingsActivity"));
            // The two checkboxes give functions 1 and 2. One rule is made per chosen location, and
            // each gets schedule id 2 from spinner item 1.
            Assert.Equal(new List<long> { 1, 2 }, db.DBGetFunctionbyRight(1));
            var rules = db.DBGetRulesIdsByRight(1).Select(db.DBGetRule).ToList();
            Assert.Equal(new[] { (1L, 2L), (2L, 2L) }, rules.Select(r => (r.Location, r.Schedule)));

            Device.Run("longrow mRightsListView 0");
            Device.Run("ctx 0");
            // Checking the master function gives all five functions. Tapping row 0 again takes Key
            // A out of the locations, and schedule item 0 is id 1.
            Device.Run("check rightFunMaster");
            Device.Run("tap rightLocationList");
            Device.Run("row mListView 0");
            Device.Run("tap mListDialogButton");
            Device.Run("pick rightScheduleSpinner 0");
            Device.Run("tap buttonOK");
            Settle("RightAccessRuleSettingsActivity");
            Assert.Equal(new List<long> { 1, 2, 3, 4, 5 }, db.DBGetFunctionbyRight(1).OrderBy(f => f));
            Assert.Equal(new[] { (2L, 1L) }, db.DBGetRulesIdsByRight(1).Select(db.DBGetRule).Select(r => (r.Location, r.Schedule)));
            // The rule for Key A is removed from the rules table, not only unlinked, so a single
            // rule remains.
            Assert.Single(db.DBGetRules());

            Device.Run("longrow mRightsListView 0");
            // Context item 1 asks for confirmation, with the right's id and name in the message.
            Assert.Contains("message: [1] Right 1", Device.Run("ctx 1"));
            Device.Run("dialog positive");
            Assert.DoesNotContain("Right 1", Settle("RightAccessRuleSettingsActivity"));
            // Deleting the right also removes its function links and its rules.
            Assert.Empty(db.DBGetRightsIdsNoDel());
            Assert.Empty(db.DBGetRulesIdsByRight(1));
            Assert.Empty(db.DBGetFunctionbyRight(1));
            Assert.Empty(db.DBGetRules());
        }
    }
}
