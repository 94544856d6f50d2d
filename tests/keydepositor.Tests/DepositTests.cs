/*
 * These tests drive the app through HostShell console commands such as type, tap, check, dialog,
 * row and menu. They cover the first-run wizard, the choice of work mode, box groups, the box
 * service screen, assigning boxes to users and a tool-box login. After each step they check the
 * database and the ControllerStates and BoxControllerStates singletons. Device.Start returns a
 * data folder, and passing that folder back restarts the app on the same state, which is how
 * persistence is proved. Tests that move the simulated bus end by leaving each module's latch as
 * the other bus tests expect it.
 */
using System.Linq;
using Android.Runtime;
using keydepositor.Config;
using keydepositor.Controller;
using Xunit;

namespace keydepositor.Tests
{
    /// <summary>The first-run wizard and the personal deposit's box screens, through the console.</summary>
    public class DepositTests
    {
        /// <summary>
        /// Executes the commands in order and returns the screen text after the last one. Called
        /// with no commands it only reads the current screen, which the WaitFor polls rely on.
        /// </summary>
        static string Run(params string[] commands)
        {
            foreach (var c in commands)
                HostShell.Execute(c);
            return HostShell.Screen();
        }

        /// <summary>A fresh start through the wizard: administrator Ann, then box mode N (its check box).</summary>
        static string StartDeposit(string mode = null)
        {
            // With wizard: true the app starts in its first-run wizard. The returned data folder
            // lets a caller restart on the same state.
            var data = Device.Start(wizard: true);
            // Work-mode dialog entry 1 is the box deposit and entry 0 is the key cabinet. With no
            // mode checked the deposit stays in the pool mode that the other tests call it.
            Run("type AdminNameEditText Ann", "type AdminPinEditText 1234", "tap buttonOK", "dialog 1");
            if (mode != null)
                Run("check " + mode);
            Run("tap buttonOK");
            return data;
        }

        [Fact]
        public void TheWizardRefusesAnEmptyNameThenMakesTheAdministratorAndABoxDeposit()
        {
            var data = Device.Start(wizard: true);
            // With the name field empty, the PIN alone leaves the administrator dialog up and
            // writes no credential.
            Assert.StartsWith("== dialog WizardAdmin", Run("type AdminPinEditText 1234", "tap buttonOK"));
            Assert.Empty(LoginActivity._database.DBGetCredentials());

            // Once a name is given the administrator is saved and the work-mode dialog follows.
            Assert.Contains("Work mode box deposit", Run("type AdminNameEditText Ann", "tap buttonOK"));
            var cred = LoginActivity._database.DBGetCredentials().Single();
            Assert.True(cred.Master);
            Assert.Equal("Ann", cred.Name);
            // The PIN is stored as a factor assigned to the new master credential, not on the
            // credential itself.
            Assert.Equal("1234", LoginActivity._database.DBGetFactor(LoginActivity._database.DBGetAssignedFactorsids(cred.ID).Single()).Value);

            // Box deposit with the BHP box check gives RCC512mode 1, the personal-deposit flag and
            // five deposit boxes.
            Run("dialog 1", "check BHPBoxModeCheckBox", "tap buttonOK");
            Assert.Equal(1, LoginActivity._customPreferences.RCC512mode);
            Assert.True(ControllerStates.Instance.PersonalDeposit);
            Assert.Equal(5, BoxControllerStates.Instance._DepoBox.Count);

            // The next start finds the administrator and the box mode.
            Device.Start(data, wizard: true);
            // Because the administrator now exists, the wizard is skipped on restart and the login
            // screen comes first.
            Assert.StartsWith("== LoginActivity", HostShell.Screen());
            Assert.True(ControllerStates.Instance.PersonalDeposit);
            Assert.Equal(1, BoxControllerStates.Instance.RCC512mode);
            Assert.Equal(new long[] { 0, 1, 2, 3, 4 }, LoginActivity._database.DBGetBoxIds());
        }

        [Fact]
        public void TheKeyCabinetModeSetsTheDoorOptionsAndNoDeposit()
        {
            Device.Start(wizard: true);
            // The key cabinet entry with RKDnodoor and FixedCheckBox sets the no-door option and
            // the fixed fob position, and it creates no boxes.
            Run("type AdminNameEditText Ann", "tap buttonOK", "dialog 0", "check RKDnodoor", "check FixedCheckBox", "tap buttonOK");
            Assert.True(ControllerStates.Instance.NDoption);
            Assert.True(LoginActivity._customPreferences.PrefFixedFobPosition);
            Assert.False(ControllerStates.Instance.PersonalDeposit);
            Assert.Empty(BoxControllerStates.Instance._DepoBox);
        }

        [Fact]
        public void AFactoryResetWithTheWizardsChoiceOrAnImportOfItsOwnSettingsKeepsTheWorkMode()
        {
            // A key cabinet exports its settings, is reset, and at the next start the wizard's choice is the key cabinet.
            var data = Device.Start(wizard: true);
            // Logs in with the default administrator password 12345. The key cabinet's settings
            // list then shows layoutScheduleSettings.
            Run("type AdminNameEditText Ann", "tap buttonOK", "dialog 0", "tap buttonOK", "type PinEditText 12345", "tap buttonOK");
            // Exports the settings first, then confirms the factory reset with btndialog1, so the
            // export survives the reset.
            Run("tap layoutGeneralSettings", "menu menu_export_settings", "menu menu_factory_reset", "tap btndialog1");
            Device.Start(data, wizard: true);
            // After the reset the wizard runs again, and choosing the key cabinet again brings
            // back its settings rows.
            Assert.Contains("layoutScheduleSettings", Run("type AdminNameEditText Ann", "tap buttonOK", "dialog 0", "tap buttonOK", "type PinEditText 12345", "tap buttonOK"));
            // Importing its own export and restarting still leaves the key cabinet rows in place.
            Run("tap layoutGeneralSettings", "menu menu_import_settings");
            Device.Start(data);
            Assert.Contains("layoutScheduleSettings", Run("type PinEditText 12345", "tap buttonOK"));

            data = StartDeposit();
            // A deposit exports and at once imports its own settings. After a restart its settings
            // still show the personal deposit's service row.
            Run("type PinEditText 12345", "tap buttonOK", "tap layoutGeneralSettings", "menu menu_export_settings", "menu menu_import_settings");
            Device.Start(data);
            Assert.Contains("layoutCBoxServicePersonal", Run("type PinEditText 12345", "tap buttonOK"));
        }

        [Fact]
        public void ABoxGroupTakesTheChosenBoxesAndLetsThemGoWhenDeleted()
        {
            StartDeposit();
            var db = LoginActivity._database;
            // Rows 0 and 1 of the chooser pick boxes 0 and 1 for the new group Small.
            Run("start BoxGroupActivity", "menu btnUsersAdd", "type group_name_edit Small", "tap group_credentials_edit",
                "row mListView 0", "row mListView 1", "tap mListDialogButton", "back");
            // An empty group id is refused: the dialog stays and no group is written.
            Assert.StartsWith("== dialog", Run("type group_id_edit", "tap button1"));
            Assert.Empty(db.DBGetBoxGroups());
            Assert.Contains("[1] Small", Run("type group_id_edit 1", "tap button1"));
            // Boxes 0 and 1 take size 1, the id of the group, while box 2 stays at 0.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { 0, 1, 2 }.Select(b => db.DBGetBoxSize(b)));

            // Context item 1 deletes the group once confirmed, and its boxes drop back to size 0.
            Run("longrow listViewUsers 0", "ctx 1", "dialog positive");
            Assert.Empty(db.DBGetBoxGroups());
            Assert.Equal(0, db.DBGetBoxSize(0));
        }

        [Fact]
        public void TheBoxServiceGivesABoxItsGroupAndUserAndRenamesAllBoxes()
        {
            StartDeposit();
            var db = LoginActivity._database;
            // The group, user and credential are written straight to the database so that the box
            // screen can offer them.
            db.DBAddBoxGroup(new Config.RACSBoxGroup(1, "Small"));
            db.DBAddUser(new RACSUser(2, "Bob", false, -1, 0, 0, ""));
            db.DBAddCredential(new RACSCredential(2, 2, false, "Bob", 0, false, "", "", false, -1, 0));
            // Row 2 is box id 2, listed as [3] because the list counts from 1. Size row 1 gives it
            // group 1.
            Run("start BoxServiceActivity", "row listViewUsers 2", "pick credential_box_spinner 2", "tap credential_box_size",
                "row dialog_listview1 1", "tap dialogListOkBtn", "back");
            // Saving shows Bob on box [3], sets size 1 and records user 2 in the box's BoxUser
            // entry.
            Assert.Contains("[3]  | Bob", Run("tap button1"));
            Assert.Equal(1, db.DBGetBoxSize(2));
            Assert.Equal(2, BoxControllerStates.Instance._BoxUser.Single(b => b.BoxId == 2).UserId);

            // A start that is no number is refused; a number names the boxes in order.
            Assert.Contains("toast: RACS Range Start Wrong", Run("menu boxmenu_renameall", "type group_name_edit B", "type group_id_edit x", "tap button1"));
            // The refused rename leaves all five box names empty.
            Assert.Equal(new[] { "", "", "", "", "" }, db.DBGetBoxNames());
            Assert.Contains("[5] B5", Run("menu boxmenu_renameall", "type group_name_edit B", "type group_id_edit 1", "tap button1"));
            // A start of 1 names the boxes B1 to B5 in id order, and renaming leaves box 2's size
            // as it was.
            Assert.Equal(new[] { "B1", "B2", "B3", "B4", "B5" }, db.DBGetBoxNames());
            Assert.Equal(1, db.DBGetBoxSize(2));
        }

        [Fact]
        public void TheBoxListShowsTheDoorOfTheBoxWhoseModuleTheDeviceOpensAndCloses()
        {
            StartDeposit();
            // Uses the simulated bus devices that BusChangeTests also drives.
            var devices = BusChangeTests.Devices();
            Run("start BoxServiceActivity");
            devices.Box(100, false);
            // Waits until slot 100 reports its latch before the door is opened, so the change of
            // door state is seen as its own step.
            BusChangeTests.WaitFor(() => ControllerStates.Instance._slots.Single(s => s.HumanId == 100).LatchState);
            devices.Box(100, true);
            // Opening module 100 marks box 0's door open, so module 100 stands for box 0.
            BusChangeTests.WaitFor(() => BoxControllerStates.Instance._DepoBox[0].DoorOpen);
            // The open icon is looked for only in the text before "[2]", that is, in the first
            // box's row.
            Assert.Contains("ic_portrait_open", HostShell.Screen().Split("[2]")[0]);
            devices.Box(100, false);
            BusChangeTests.WaitFor(() => !BoxControllerStates.Instance._DepoBox[0].DoorOpen);
            Assert.DoesNotContain("ic_portrait_open", HostShell.Screen());
            devices.Box(100, true); // the module's latch as the other bus tests find it
        }

        [Fact]
        public void UsersGetABoxSizeInPoolModeAndTheirOwnBoxInTheBoxModes()
        {
            StartDeposit();
            var db = LoginActivity._database;
            // In pool mode the create dialog asks for a box size, and 2 is stored on the new
            // credential.
            Run("start UserRCCSettingsActivity", "menu btnUsersAdd", "type users_create_dialog_name Bob", "type edit_credential_size 2");
            Assert.Contains("[2] Bob", Run("tap users_create_dialog_ok"));
            var bob = db.DBGetCredential(2);
            Assert.Equal(2, bob.BoxSize);
            Assert.Equal("Bob", db.DBGetUser(bob.UserID).Name);

            // Restarts in BHP box mode, where the user dialog picks a box instead of a size.
            StartDeposit("BHPBoxModeCheckBox");
            db = LoginActivity._database;
            // Row 0 of the box list is "none", so row n gives box n-1: row 2 saves box id 1.
            Run("start UserRCCSettingsActivity", "menu btnUsersAdd", "type name_edit Eve", "tap box_edit", "row dialog_listview1 2", "tap dialogListOkBtn");
            Assert.Contains("[2] Eve", Run("tap button_save"));
            Assert.Equal(1, db.DBGetUser(db.DBGetCredential(2).UserID).BoxId);

            // The edit dialog gives the box up for "none".
            Assert.Contains("nameEdit EditText \"Eve\"", Run("longrow listViewUsers 1", "ctx 0"));
            // Choosing row 0 ("none") saves BoxId -1.
            Run("tap boxNameEdit", "row dialog_listview1 0", "tap dialogListOkBtn", "tap uperButton");
            Assert.Equal(-1, db.DBGetUser(db.DBGetCredential(2).UserID).BoxId);
        }

        [Fact]
        public void APoolModeUserKeepsTheBoxSizeWhenRenamed()
        {
            StartDeposit();
            Run("start UserRCCSettingsActivity", "menu btnUsersAdd", "type users_create_dialog_name Bob", "type edit_credential_size 2",
                "tap users_create_dialog_ok", "longrow listViewUsers 1", "ctx 0", "type nameEdit Robert");
            Assert.Contains("[2] Robert", Run("tap uperButton"));
            Assert.Equal(2, LoginActivity._database.DBGetCredential(2).BoxSize);
        }

        [Fact]
        public void ALoginInToolBoxModeOpensTheUsersBoxesLogsThemAtTheBoxesAndOffersNoKey()
        {
            // Tool box mode, where a login opens the user's own boxes instead of offering keys.
            StartDeposit("ToolBoxModeCheckBox");
            var db = LoginActivity._database;
            var devices = Device.Bus();
            // The open outputs that DetectDevices finds on the modules of a personal deposit.
            BoxControllerStates.Instance.ExternalObjects.AddRange(new[] { 100, 101, 102 }.Select(a => new RKDobject(a, 7, "OPEN")));
            // Turns on deposit behaviour in the simulated modules so that they take the open
            // outputs.
            devices.Deposit = true;
            // Bob, with PIN 4321, owns boxes 0 and 1 under the names Locker1 and Locker2. Box 2
            // has no owner.
            db.DBAddUser(new RACSUser(2, "Bob", false, -1, 0, 0, ""));
            db.DBAddCredential(new RACSCredential(2, 2, false, "Bob", 0, false, "", "", false, -1, 0));
            db.DBAddFactor(2, 2, false, "PIN Bob", "4321", 1, 0);
            db.DBAddUser2Box(2, 0);
            db.DBAddUser2Box(2, 1);
            db.DBAddEditBoxName(0, "Locker1");
            db.DBAddEditBoxName(1, "Locker2");
            // Counts the events now so that Ann's login can be shown to add none.
            int before = RACSEventDataBase.Instance.EDBGetAllEvents(false).Count;

            // Ann has no box: her login opens none.
            Run("type PinEditText 1234", "tap buttonOK", "tap laylogout");
            Assert.Equal(before, RACSEventDataBase.Instance.EDBGetAllEvents(false).Count);
            // Bob's login hides the get-key row.
            Assert.DoesNotContain("laygetkey", Run("type PinEditText 4321", "tap buttonOK"));
            // Only the modules of Bob's boxes, 100 and 101, receive the value, while module 102 of
            // box 2 does not.
            Device.WaitFor(() => devices.Value(100, 7) == "PT=FF-01-01" && devices.Value(101, 7) == "PT=FF-01-01");
            Assert.NotEqual("PT=FF-01-01", devices.Value(102, 7));
            Run("tap laylogout", "start EventsLogActivity");
            // Events are written asynchronously, so the log is re-read until the second box's
            // entry appears.
            Device.WaitFor(() => Run().Contains("Locker2"));
            // Each opened box logs event type 45 with its box name and Bob's credential.
            Assert.Contains("parametersLocker1\\nCredentialBob | Event type 45", Run());
            Assert.Contains("parametersLocker2\\nCredentialBob | Event type 45", Run());
            devices.Deposit = false;
            BoxControllerStates.Instance.ExternalObjects.Clear();
            // After turning off deposit mode and clearing the outputs, waits until modules 100 and
            // 101 show that value at index 2. Only then are the latches restored.
            Device.WaitFor(() => devices.Value(100, 2) == "NO:AL" && devices.Value(101, 2) == "NO:AL");
            devices.Box(100, true); // the modules' latches as the other bus tests find them
            devices.Box(101, true);
        }
    }
}
