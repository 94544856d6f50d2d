/*
 * Drives the credentials, users and user groups screens through text commands sent to the
 * simulated device, then checks both the rendered text and the database rows. Each test restarts
 * the device and seeds rights 1 and 2 and factors 1 and 2, so row 0 and row 1 of any picker are
 * the first and second of these. Pick opens a field's list dialog, ticks one row and confirms, and
 * it is how every multi-select field is filled. Run returns only the screen after its last
 * command, so each assertion sees the state at the end of a chain.
 */
using System.Collections.Generic;
using Xunit;

namespace keydepositor.Tests
{
    /// <summary>The users, credentials and user groups screens, driven through the console.</summary>
    public class UserScreensTests
    {
        /// <summary>
        /// The database is the one LoginActivity holds after start, so rows seeded here show on
        /// every screen the test opens later.
        /// </summary>
        static RACSDataBase Start()
        {
            Device.Start();
            var db = LoginActivity._database;
            db.DBAddRight(1, "doors", true, "", "", false, false);
            db.DBAddRight(2, "night", true, "", "", false, false);
            db.DBAddFactor(1, 0, false, "Card 1", "00AB12", 254, 0);
            db.DBAddFactor(2, 0, false, "PIN 2", "1234", 1, 0);
            return db;
        }

        /// <summary>
        /// Commands run in order and each screen overwrites the previous one; with no commands the
        /// result stays null.
        /// </summary>
        static string Run(params string[] commands)
        {
            string screen = null;
            foreach (var c in commands) screen = Device.Run(c);
            return screen;
        }

        static void Pick(string field, int row) => Run("tap " + field, "row mListView " + row, "tap mListDialogButton");

        [Fact]
        public void CredentialUserScreenAddsEditsShowsAndDeletesAUserWithItsCredential()
        {
            var db = Start();
            Run("start CredentialUserSettingsActivity", "menu action_add");
            Pick("credthdialogrightsnumber", 0);
            Pick("credthdialogfactorsnumber", 0);
            Run("type USER_FOB_LIMITe 2", "tap credthdialogbutton", "menu action_add");
            // The first save was stored under the name User 1, so typing that name again is
            // refused with a toast and the same dialog takes the next attempt, which saves Anna as
            // id 2 on row 1.
            Assert.Contains("toast: Strusernameisindb", Run("type credthdialoguser User 1", "tap credthdialogbutton"));
            Assert.Contains("1: [2] Anna", Run("type credthdialoguser Anna", "tap credthdialogbutton"));
            // These groups and the link of user 1 to group 1 are written straight to the database,
            // so the screen's edit below has to keep a membership it never set.
            db.DBAddUserGroups(new RACSUserGroup(1, "staff"));
            db.DBAddUserGroups(new RACSUserGroup(2, "guests"));
            db.DBAddUser2Group(1, 1);

            // A long press on row 0 and context item 0 open the edit dialog; ticking rights row 1
            // adds night to doors, which is why the summary lists both.
            Run("longrow lstView 0", "ctx 0", "type credthdialoguser Jan");
            Pick("credthdialogrightsnumber", 1);
            Assert.Contains("0: [1] Jan", Run("tap credthdialogbutton"));
            var summary = Run("row lstView 0");
            Assert.Contains("Card 1", summary);
            Assert.Contains("doors; night", summary);
            Assert.Equal(1, db.DBGetCredential(1).UserID);
            Assert.Equal("Jan", db.DBGetUser(1).Name);
            Assert.Equal(2, db.DBGetUser(1).FobLimit);
            Assert.Equal(new List<long> { 1 }, db.DBGetUser2GroupAssignedtoUser(1));

            // The first command closes the summary dialog; context item 1 with a positive answer
            // deletes Anna, whose credential is only flagged Deleted and stays readable.
            var list = Run("tap generaldailogbutton", "longrow lstView 1", "ctx 1", "dialog positive");
            Assert.DoesNotContain("Anna", list);
            Assert.True(db.DBGetCredential(2).Deleted);
        }

        [Fact]
        public void CredentialScreenAddsEditsAndDeletesACredentialWithRightsAndFactors()
        {
            var db = Start();
            Run("start CredentialSettingsActivity", "menu menu_addCredential");
            Pick("right", 0);
            // Row 1 of the factors is PIN 2, the only factor the credential ends up with.
            Pick("factors", 1);
            // The edit dialog uses field ids (et_name, et_right) that differ from the add dialog's
            // (right, factors).
            Run("tap btnCommand", "longrow list 0", "ctx 0", "type et_name Spare");
            Pick("et_right", 1);
            Assert.Contains("0: [1] Spare", Run("tap btn_positive"));
            // Right 1 was picked on creation and right 2 on edit, so both ids are linked.
            Assert.Equal(new List<long> { 1, 2 }, db.DBGetRightsIdsByCredential(1));
            Assert.Equal(new List<long> { 2 }, db.DBGetAssignedFactorsids(1));
            Assert.Contains("PIN 2", Run("row list 0"));

            // The first positive answer closes the summary dialog; the second confirms the delete,
            // after which no undeleted credential and no factor link remain.
            Run("dialog positive", "longrow list 0", "ctx 1", "dialog positive");
            Assert.Empty(db.DBGetCredentialsIdsNodel());
            Assert.Empty(db.DBGetAssignedFactorsids(1));
        }

        [Fact]
        public void UserScreenAddsAUserWithACredentialAndGroupRefusesACredentialsNameOnEditAndDeletes()
        {
            var db = Start();
            // Credential 5 is the only credential, so row 0 of the credential picker selects it.
            db.DBAddCredential(new RACSCredential(5, 0, false, "Card holder", 1, false, "", "", false, -1, 0));
            db.DBAddUserGroups(new RACSUserGroup(1, "staff"));
            Run("start UserSettingsActivity", "menu action_user_plus");
            Pick("credential", 0);
            Pick("group", 0);
            Run("check fast_get", "tap btnCommand", "longrow userSettings_listView 0", "ctx 0");
            // The credential's own name is refused as a user name when editing, and the dialog
            // stays open for the retry with Ewa.
            Assert.Contains("toast: Fskd", Run("type tx Card holder", "tap btnCommand"));
            Assert.Contains("0: [1] Ewa", Run("type tx Ewa", "tap btnCommand"));
            Assert.Equal(1, db.DBGetCredential(5).UserID);
            Assert.Equal(new List<long> { 1 }, db.DBGetUser2GroupAssignedtoUser(1));
            Assert.Contains("staff", Run("row userSettings_listView 0"));

            Run("tap generaldailogbutton", "longrow userSettings_listView 0", "ctx 1", "dialog positive");
            // Deleting the user removes it from the undeleted ids and sets its credential's UserID
            // back to 0.
            Assert.Empty(db.DBGetUsersIdsNodel());
            Assert.Equal(0, db.DBGetCredential(5).UserID);
        }

        [Fact]
        public void UserGroupScreenAddsAGroupWithRightsAndEditsAndDeletesIt()
        {
            var db = Start();
            Run("start UserGroupsSettActivity", "menu mAdd");
            Pick("mUGroupRights", 0);
            Run("tap mButton", "longrow base_listView1 0", "ctx 0", "type mUGroupNameEdit Guests");
            Pick("mUGroupRights", 1);
            Assert.Contains("0: [1] Guests", Run("tap mButton"));
            // Rights row 0 was ticked on creation and row 1 on edit, so the group ends up with
            // rights 1 and 2.
            Assert.Equal(new List<long> { 1, 2 }, db.DBGetRightFromUserGroup2Right(1));
            Assert.Contains("doors, night", Run("row base_listView1 0"));

            // The first positive answer closes the summary dialog, the second confirms the delete,
            // and the group's right links go with the group.
            Run("dialog positive", "longrow base_listView1 0", "ctx 1", "dialog positive");
            Assert.Empty(db.DBGetUserGroupsIds());
            Assert.Empty(db.DBGetRightFromUserGroup2Right(1));
        }

        [Fact]
        public void AGroupAddedAfterADeletedOneHasNoMembers()
        {
            var db = Start();
            db.DBAddUser(new RACSUser(1, "Ewa", false, -1, 0, 0, ""));
            db.DBAddUserGroups(new RACSUserGroup(1, "staff"));
            db.DBAddUser2Group(1, 1);
            // Group 1 is deleted through the screen and the new group Guests takes id 1 again, so
            // the membership of user 1 in the old group must not carry over to it.
            Run("start UserGroupsSettActivity", "longrow base_listView1 0", "ctx 1", "dialog positive", "menu mAdd", "type mUGroupNameEdit Guests");
            Assert.Contains("0: [1] Guests", Run("tap mButton"));
            Assert.Empty(db.DBGetUser2GroupAssignedtoUser(1));
        }
    }
}
