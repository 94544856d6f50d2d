/*
 * These tests drive login, the main menu, the settings rows and the general preferences through
 * Device.Run. They read the results from LoginActivity._database, ControllerStates, the
 * MainActivity statics and CustomPreferences. The administrator password, 12345 by default, opens
 * SettingsActivity without logging in, while a credential's PIN opens MainActivity with only the
 * functions its rights grant. Static flags such as MainActivity._backfromsettings outlive a test,
 * so the tests that set them clear them at the end. Device.Start returns the data folder used for
 * restarts and file checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Dratara.Ma.Core.Preferences;
using Xunit;

namespace keydepositor.Tests
{
    public class LoginSettingsTests
    {
        /// <summary>
        /// Builds fresh preferences over the app's shared preferences on each call, so a read sees
        /// what the app last wrote.
        /// </summary>
        static CustomPreferences Prefs() => new CustomPreferences(new SharedPreferencesHelper(Android.App.Application.Context));

        /// <summary>Credential 1 with PIN 4321 and single-use PIN 5555, and a right granting the settings and the event log.</summary>
        static void AddCredential()
        {
            var db = LoginActivity._database;
            // User and credential 1 with factor 1, a PIN, and factor 2, a PIN whose last argument
            // marks it single-use.
            db.DBAddUser(1, "Anna", "False", "", false, -1, 0, 0, "");
            db.DBAddCredential(new RACSCredential(1, 1, false, "Anna", 0, false, "", "", false, 0, 0));
            db.DBAddFactor(1, 1, false, "PIN Anna", "4321", 1, 0);
            db.DBAddFactor(2, 1, false, "PIN once", "5555", 1, 0, true);
            // Right 1 grants functions 1 and 2 and is linked to credential 1.
            db.DBAddRight(1, "staff", true, "", "", false, false);
            db.DBAddRight2Function(1, 1); // KeyDepoFunction.SettingsAccess
            db.DBAddRight2Function(1, 2); // EventLogAccess
            db.DBAddCredential2Right(1, 1);
        }

        static string Login(string text)
        {
            // Returns the screen as it is after the OK tap.
            Device.Run("type PinEditText " + text);
            return Device.Run("tap buttonOK");
        }

        [Fact]
        public void LoginRefusesAnEmptyFieldAndAWrongPasswordAndOpensTheSettingsForTheAdministrator()
        {
            Device.Start();
            AddCredential();
            // With nothing typed, OK gives the empty-field toast.
            Assert.Contains("toast: Login alert message empty field", Device.Run("tap buttonOK"));
            Assert.Contains("toast: Login alert message wrong credentials", Login("999"));
            // A card value is no PIN.
            LoginActivity._database.DBAddFactor(3, 1, false, "card", "777", 254, 0);
            Assert.Contains("toast: Login alert message wrong credentials", Login("777"));
            // The administrator password opens the settings with no credential logged in.
            Assert.StartsWith("== SettingsActivity", Login("12345"));
            Assert.False(ControllerStates.Instance.LoginState);
        }

        [Fact]
        public void APinLogsItsCredentialInOnceWhenSingleUse()
        {
            Device.Start();
            AddCredential();
            // The single-use PIN logs credential 1 in once. After logout it is refused, while the
            // ordinary PIN 4321 still works.
            Assert.StartsWith("== MainActivity", Login("5555"));
            Assert.True(ControllerStates.Instance.LoginState);
            Assert.Equal(1, ControllerStates.Instance.LoginCredentailId);
            Assert.StartsWith("== LoginActivity", Device.Run("tap laylogout"));
            Assert.False(ControllerStates.Instance.LoginState);
            Assert.Contains("wrong credentials", Login("5555"));
            Assert.StartsWith("== MainActivity", Login("4321"));
            // Going back from the main screen returns to the login screen for the next test.
            Device.Run("back");
        }

        [Fact]
        public void ACardOnTheReaderLogsItsCredentialInWhileTheLoginScreenIsInFront()
        {
            // The bus raises the reader's card as mControllerStatesCDIEvent; here the test raises it.
            var cs = ControllerStates.Instance;
            // The card event is private, so it is read by reflection and cleared. That way only
            // the handler of this start's login screen is invoked.
            var cardEvent = typeof(ControllerStates).GetField("mControllerStatesCDIEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            cardEvent.SetValue(cs, null);
            // Invokes whatever handler is attached, if any, on the Android host thread.
            void Card(string value) => AndroidHost.Invoke(() =>
                ((EventHandler<ControllerStatesCDIEvent>)cardEvent.GetValue(cs))?.Invoke(cs, new ControllerStatesCDIEvent(value)));
            Device.Start();
            AddCredential();
            LoginActivity._database.DBAddFactor(3, 1, false, "card Anna", "4D2", 254, 0);
            // A PIN value given as a card is refused.
            Card("4321");
            Assert.Contains("wrong credentials", HostShell.Screen());
            // The lower-case "4d2" matches the stored "4D2".
            Card("4d2");
            Assert.StartsWith("== MainActivity", HostShell.Screen());
            // Not while another screen is in front.
            Device.Run("tap laylogout");
            Login("12345");
            Card("4d2");
            // With the settings screen in front, a card read changes nothing and no login happens.
            Assert.StartsWith("== SettingsActivity", HostShell.Screen());
            Assert.False(cs.LoginState);
        }

        [Fact]
        public void MainActivityOffersOnlyTheFunctionsTheRightsGrant()
        {
            Device.Start();
            AddCredential();
            var screen = Login("4321");
            // Functions 1 and 2 show the settings and event buttons and nothing else.
            Assert.Contains("mainmenu_settings Button", screen);
            Assert.Contains("eventimage Button", screen);
            Assert.DoesNotContain("AllKeysStatusimage", screen);
            Assert.DoesNotContain("imageViewRese", screen);
            // Granted in the settings while logged in: shown on the way back.
            LoginActivity._database.DBAddRight2Function(1, 3); // KeyStatusAccess
            Assert.StartsWith("== SettingsActivity", Device.Run("tap mainmenu_settings"));
            // Coming back from the settings re-reads the rights, shows the key status button and
            // clears the back-from-settings flag.
            Assert.Contains("AllKeysStatusimage Button", Device.Run("back"));
            Assert.False(MainActivity._backfromsettings);
            // Going back from the main screen logs out.
            Assert.StartsWith("== LoginActivity", Device.Run("back"));
            Assert.False(ControllerStates.Instance.LoginState);
        }

        [Fact]
        public void SettingsRefuseTheKeyRowWithoutCredentialAndGateRowsWithoutServiceFileAndToggleOfficeMode()
        {
            Device.Start();
            Login("12345");
            // The administrator has no credential, so the key row is refused.
            Assert.Contains("toast: Error login administartor", Device.Run("tap layoutAccessDoorKeyFobSettings"));
            Assert.StartsWith("== CredentialUserSettingsActivity", Device.Run("tap layoutCredentialUserSettings"));
            Device.Run("back");
            // With RACS5 enabled and no service file, the credential and rights rows are refused.
            Prefs().PrefRACS5Enable = true;
            Assert.Contains("toast: Error access rights", Device.Run("tap layoutCredentialUserSettings"));
            Assert.Contains("toast: Error access rights", Device.Run("tap layoutRightAccessRuleSettings"));
            // The office-mode row flips the preference and its icon at once.
            Assert.Contains("imageOfficeMode ImageView \"YesImage\"", Device.Run("tap layoutOfficeMode"));
            Assert.True(Prefs().PrefOfficeMode);
            Device.Run("back");
            // Leaving the settings carries office mode into the login state and sets the
            // back-from-settings flag, which is then cleared.
            Assert.True(ControllerStates.Instance.LoginWithOffice);
            Assert.True(MainActivity._backfromsettings);
            MainActivity._backfromsettings = false;
        }

        [Fact]
        public void AGeneralSettingIsKeptAfterARestartAndFactoryResetRestoresTheDefaults()
        {
            var data = Device.Start();
            Login("12345");
            Assert.StartsWith("== GeneralSettingsActivity", Device.Run("tap layoutGeneralSettings"));
            // The new password is shown masked.
            Assert.Contains("PrefAdminPass EditTextPreference \"Admin pass: ****\"", Device.Run("pref PrefAdminPass 777"));
            Assert.Contains("PrefTextLoginColor ListPreference \"Text login color: Dark", Device.Run("pref PrefTextLoginColor Dark"));
            Device.Run("back");

            Device.Start(data);
            // After a restart on the same folder the old password is refused and 777 opens the
            // settings.
            Assert.Contains("wrong credentials", Login("12345"));
            Assert.StartsWith("== SettingsActivity", Login("777"));
            Device.Run("tap layoutGeneralSettings");
            // Adds a right so that the reset can be seen to clear the database too.
            LoginActivity._database.DBAddRight(1, "staff", true, "", "", false, false);
            // The reset dialog asks for confirmation, and btndialog1 confirms.
            Assert.Contains("btndialog2 Button", Device.Run("menu menu_factory_reset"));
            Device.Run("tap btndialog1");
            // The reset restores the default password and login text color and empties the rights.
            Assert.Equal("12345", Prefs().AdminPassword);
            Assert.Equal("Light", Prefs().LoginTextColor);
            Assert.Empty(LoginActivity._database.DBGetRightsIds());
        }

        [Fact]
        public void ReportRowsSetBackFromSettingsAndHideTheBaseReport()
        {
            Device.Start();
            Login("12345");
            var screen = Device.Run("tap layoutReport");
            Assert.StartsWith("== ReportActivity", screen);
            Assert.Contains("linearLayoutReportStatistic", screen, System.StringComparison.OrdinalIgnoreCase);
            // The statistic report row is shown and the base report row is hidden.
            Assert.DoesNotContain("LinearLayoutReportBase", screen);
            // Home returns to the settings and sets the back-from-settings flag.
            Assert.StartsWith("== SettingsActivity", Device.Run("menu home"));
            Assert.True(MainActivity._backfromsettings);
            MainActivity._backfromsettings = false;
        }

        [Fact]
        public void AboutShowsTheManualAndTheMenuShowsAboutAndTheLicenceFile()
        {
            Device.Start();
            Login("12345");
            // The About row shows the manual as a PDF.
            Assert.Contains("pdfview PDFView \"manual.pdf (", Device.Run("tap layoutAbout"));
            Device.Run("back");
            Assert.Contains("simpledialogtext TextView \"About keydepositor", Device.Run("menu action_about"));
            Device.Run("tap btndialog1");
            // The licence dialog lists the mode and the fob-position setting and has only one
            // button.
            var licence = Device.Run("menu action_license_file");
            Assert.Contains("Mode: ", licence);
            Assert.Contains("Any fob position", licence);
            Assert.DoesNotContain("btndialog2", licence);
        }

        [Fact]
        public void TheDeviceFoldersAreTheLatestStartsAndTheCameraMarkerLetsTheGeneralSettingsClose()
        {
            // Starts twice so that the marker can be shown to land only in the newest data folder.
            var first = Device.Start();
            var data = Device.Start();
            Login("12345");
            Device.Run("tap layoutGeneralSettings");
            Device.Run("pref PrefCamera true");
            Assert.StartsWith("== SettingsActivity", Device.Run("back"));
            // Turning the camera on writes rkdphoto.dat under data/prfs, and the general settings
            // then close normally.
            Assert.True(File.Exists(Path.Combine(data, "data/prfs/rkdphoto.dat")));
            Assert.False(File.Exists(Path.Combine(first, "data/prfs/rkdphoto.dat")));
        }

        [Fact]
        public void ImportingTheExportedSettingsBringsBackTheExportedValue()
        {
            Device.Start();
            Login("12345");
            Device.Run("tap layoutGeneralSettings");
            // The owner is exported while still "none" and only changed afterwards, so the import
            // brings "none" back.
            Device.Run("menu menu_export_settings");
            Assert.Contains("PrefOwner EditTextPreference \"Owner: Ann\"", Device.Run("pref PrefOwner Ann"));
            Assert.Contains("PrefOwner EditTextPreference \"Owner: none\"", Device.Run("menu menu_import_settings"));
        }

        [Fact]
        public void ImportingTheExportedDatabaseDropsACredentialAddedSince()
        {
            var data = Device.Start();
            Login("12345");
            Device.Run("menu menu_export_database");
            // The export writes a file named RKDdb_ with a suffix, while the import reads
            // RKDdb.db, so the test copies one to the other.
            File.Copy(Directory.GetFiles(Path.Combine(data, "sdcard"), "RKDdb_*.db").Single(), Path.Combine(data, "sdcard/RKDdb.db"));
            AddCredential();
            Device.Run("menu menu_import_database");
            Assert.Contains("toast: Database import ok1", Device.Run("dialog positive"));
            // The credential added after the export is gone once the import is confirmed.
            Assert.Empty(LoginActivity._database.DBGetCredentials());
        }

        [Fact]
        public void TheCardsAndPinsOfPrmCsvBecomeCredentials()
        {
            var data = Device.Start();
            // Each row gives an id, a first name, a last name, a flag, a right and a PIN. The
            // first row's PIN is empty and the second's is 4455.
            File.WriteAllText(Path.Combine(data, "sdcard/prm.csv"), "501;Jan;Kowalski;0;R1;\n502;Ewa;Nowak;0;R2;4455\n");
            Login("12345");
            Device.Run("tap layoutGeneralSettings");
            Device.Run("menu menu_csv_prmaster");
            var list = Device.Run("start CredentialSettingsActivity");
            // Each row becomes a credential listed by its id and its first and last name.
            Assert.Contains("0: [501] Jan Kowalski", list);
            Assert.Contains("1: [502] Ewa Nowak", list);
        }

        [Fact]
        public void WithRacs5TheServiceFileOnTheUsbDiskOpensTheGatedRowsAndTheSlotReplacement()
        {
            var data = Device.Start();
            Prefs().PrefRACS5Enable = true;
            // RACS5 plus a service.txt on the USB disk opens the gated rows and adds the
            // slot-replacement menu. The file may be empty.
            Directory.CreateDirectory(Path.Combine(data, "storage/usbdisk"));
            File.WriteAllText(Path.Combine(data, "storage/usbdisk/service.txt"), "");
            Login("12345");
            Assert.StartsWith("== CredentialUserSettingsActivity", Device.Run("tap layoutCredentialUserSettings"));
            Device.Run("back");
            Assert.StartsWith("== RightAccessRuleSettingsActivity", Device.Run("tap layoutRightAccessRuleSettings"));
            Device.Run("back");
            Assert.Contains("menu_edit_localslots \"Replace slot\"", Device.Run("tap layoutGeneralSettings"));
        }

        [Fact]
        public void OnAFreshStartTheLicenceSwitchIsDisabledAndStaysFalse()
        {
            Device.Start();
            Login("12345");
            Assert.Contains("PrefLicenseAccepted SwitchPreference \"License accepted: [ ] \" (disabled)", Device.Run("tap layoutGeneralSettings"));
            // The licence switch is disabled: setting it throws and the preference stays false.
            Assert.ThrowsAny<Exception>(() => Device.Run("pref PrefLicenseAccepted true"));
            Assert.False(Prefs().LicenseAccepted);
        }

        [Fact]
        public void TheAdminPasswordIsDisabledForACredentialWithoutFunctionFiveAndOpenToTheWizardsAdministrator()
        {
            Device.Start();
            AddCredential();
            Login("4321");
            Device.Run("tap mainmenu_settings");
            // A credential whose rights lack function 5 sees the admin password disabled.
            Assert.Contains("PrefAdminPass EditTextPreference \"Admin pass: ****\" (disabled)", Device.Run("tap layoutGeneralSettings"));
            // Three backs lead through the general settings, the settings and the main screen back
            // to the login screen.
            Device.Run("back");
            Device.Run("back");
            Device.Run("back");

            Device.Start(wizard: true);
            // The wizard's administrator, Ann with PIN 1234, is created with the key cabinet mode.
            foreach (var c in new[] { "type AdminNameEditText Ann", "type AdminPinEditText 1234", "tap buttonOK", "dialog 0", "tap buttonOK" })
                Device.Run(c);
            Login("1234");
            Device.Run("tap mainmenu_settings");
            Device.Run("tap layoutGeneralSettings");
            // Logged in through the wizard's administrator, the password can be changed.
            Device.Run("pref PrefAdminPass 777");
            Assert.Equal("777", Prefs().AdminPassword);
            Device.Run("back");
            Device.Run("back");
            Assert.StartsWith("== LoginActivity", Device.Run("back"));
        }
    }
}
