/*
 * Hosts the device's general preference screens, picking the preference XML from the controller
 * mode, and keeps each field's summary current through the shared-preferences listener and
 * UpdatePref. Leaving by the back key or the Home button runs OnBackPressed, which copies saved
 * values from CustomPreferences into the ControllerStates and BoxControllerStates singletons and
 * derives report hours, lock command strings and a camera marker file. Menu actions export and
 * import settings as Key;Value lines, import cards and PINs from a CSV on a pool thread, pick an
 * image, request or install updates and run a factory reset. OnCreate snapshots the connection
 * settings and hides the email password; OnPause puts that password back.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using System;
using Android.Widget;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using keydepositor.Activities;
using keydepositor.Controller;
using Dratara.Ma.Core.Preferences;

namespace keydepositor
{
    /// <summary>
    /// Acts as its own shared-preference change listener. OnCreate registers it and OnPause
    /// unregisters it, and in between each saved key is routed to UpdatePref.
    /// </summary>
    [Android.App.Activity(Label = "GeneralSettingsActivity", Theme = "@style/MainTheme")]
    public class GeneralSettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        /// <summary>
        /// Wrapper over the app's shared preferences, built once in OnCreate. Every read and write
        /// in this class goes through it, including import, export and the back-press propagation.
        /// </summary>
        CustomPreferences _customPreferences;
        /// <summary>
        /// Request codes for StartActivityForResult. OnActivityResult only has a case for
        /// REQUEST_FILE_PICK, so a result returned under REQUEST_DD falls through the switch with
        /// no action.
        /// </summary>
        const int REQUEST_FILE_PICK = 1001;
        const int REQUEST_DD = 1002;

        /// <summary>
        /// Progress dialog shared between ProgressReadPRMasterCSV, which shows it, and
        /// ReadPRMasterCSV on a pool thread, which updates and dismisses it through RunOnUiThread.
        /// FactoryProceed shows its own local dialog instead of this one.
        /// </summary>
        private ProgressDialog progress;

        /// <summary>
        /// Connection settings as they were when the screen opened. OnBackPressed compares each one
        /// with the current stored preference and requests a reconnect if any of them differs.
        /// </summary>
        private string _server;
        private int _port;
        private string _login;
        private string _pass;
        private bool _tls;

        /// <summary>
        /// USB mount point, replaced in OnCreate when Utils.ismd70 is false. OnCreateOptionsMenu
        /// uses it to look for service.txt, while ReadPRMasterCSV uses its own fixed USB path.
        /// </summary>
        private string usbpath = "/storage/usbdisk";
        /// <summary>
        /// Holds the stored email password while the stored value is blanked for the life of the
        /// screen. OnPause writes it back only if the stored value is still empty, so a newly
        /// entered password replaces it and an untouched field keeps the old one.
        /// </summary>
        private string emailpasstemp = "";
        /// <summary>
        /// Location of the update package that InstallUpdate hands to the package installer once
        /// its signatures match this app's.
        /// </summary>
        string installfile = "/sdcard/Download/rkd_update.apk";
        /// <summary>
        /// Setup order matters: the preferences wrapper must exist before the email password is
        /// hidden and the lock polarity is captured, and the connection snapshot is taken last,
        /// after the preference XML has been loaded.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            // When Utils.ismd70 is false the USB path is replaced; only the service.txt lookup in
            // the options menu depends on it.
            if (!Utils.ismd70)
            {
                usbpath = "/mnt/usb_storage/USB_DISK0/udisk0";
            }
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));

            // This runs before the preference XML is loaded, so the XML's preferences are created
            // while the stored email password is already empty.
            emailpasstemp = _customPreferences.PrefEmailPass;
            _customPreferences.PrefEmailPass = "";

            // Captures the lock polarity at open time. OnBackPressed rebuilds the box open and
            // close state strings only when the current value differs from this one.
            PrefCabinetLockPolar0 = _customPreferences.PrefCabinetLockPolar;
            // Registers this activity so OnSharedPreferenceChanged refreshes a preference's
            // summary as soon as its value is saved.
            PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);

            Title = GetString(Resource.String.rs_general_settings);
            // Chooses one of four preference layouts. Without PersonalDeposit it is pref_general,
            // or pref_general_gp when GeneralPurpose is set. With PersonalDeposit it is
            // pref_general_bhp2 when the stored RCC512mode is 0 or 4, and pref_general_bhp for any
            // other mode. For example, RCC512mode 2 loads pref_general_bhp.
            if (!ControllerStates.Instance.PersonalDeposit)
            {
                if (!ControllerStates.Instance.GeneralPurpose)
                    AddPreferencesFromResource(Resource.Xml.pref_general);
                else
                    AddPreferencesFromResource(Resource.Xml.pref_general_gp);
            }
            else
            {
                if (_customPreferences.RCC512mode == 0 || _customPreferences.RCC512mode == 4)
                {
                    AddPreferencesFromResource(Resource.Xml.pref_general_bhp2);
                }
                else
                {
                    AddPreferencesFromResource(Resource.Xml.pref_general_bhp);
                }
            }

            // Snapshot of the server, port, login, password and TLS flag, read back in
            // OnBackPressed to detect connection changes. Edits made while the screen is open do
            // not move this baseline.
            _server = _customPreferences.PrefRACSid;
            _port = _customPreferences.PrefRACS5Port;
            _login = _customPreferences.PrefRACSlogin;
            _pass = _customPreferences.PrefRACS5Password;
            _tls = _customPreferences.PrefRACS5tls;

        }
        /// <summary>
        /// Applies the screen's settings to the running controller. It copies saved preferences
        /// into the ControllerStates and BoxControllerStates singletons, normalises some of them,
        /// and only then finishes through base.OnBackPressed. The Home menu item calls this method
        /// too, while HandleOnCloseEvent finishes without running it.
        /// </summary>
        public override void OnBackPressed()
        {
            // Utils.connact is set to 0 on every exit through this method, whether or not any
            // setting changed.
            Utils.connact = 0;
            // Any difference from the OnCreate snapshot requests a reconnect. For example, port
            // 5000 at open and 5001 now sets MQTTreconnect even if the other four values match.
            // This method only ever sets the flag to true and never clears it, so a later back
            // press with no changes leaves an earlier request in place.
            if (!_server.Equals(_customPreferences.PrefRACSid) || (_port != _customPreferences.PrefRACS5Port) || !_login.Equals(_customPreferences.PrefRACSlogin) || !_pass.Equals(_customPreferences.PrefRACS5Password) || (_tls != _customPreferences.PrefRACS5tls))
            {
                ControllerStates.Instance.MQTTreconnect = true;
            }

            // Plain copies of saved values into the controller singleton. They take effect only
            // when leaving through this method, not at the moment a preference is edited.
            ControllerStates.Instance.WaitLogout = _customPreferences.PrefLogOutDelay;
            ControllerStates.Instance.FireAlarmEnable = _customPreferences.FireAlarmEnable;
            ControllerStates.Instance.OfficeModeDoorOnly = _customPreferences.PrefOfficeDoorOnly;
            ControllerStates.Instance.Camera = _customPreferences.Camera;

            // The email settings for alarm messages are copied field by field. The email password
            // is not in this group, because OnPause copies it after restoring any hidden value.
            ControllerStates.Instance._sendAlarmMessages = _customPreferences.sendAlarmMessages;
            ControllerStates.Instance._customPreferencesPrefEmailHost = _customPreferences.PrefEmailHost;
            ControllerStates.Instance._customPreferencesPrefEmailPort = _customPreferences.PrefEmailPort;
            ControllerStates.Instance._customPreferencesPrefEmailLogin = _customPreferences.PrefEmailLogin;
            ControllerStates.Instance._customPreferencesPrefEmailSSL = _customPreferences.PrefEmailSSL;
            ControllerStates.Instance._customPreferencesPrefEmailAddress = _customPreferences.PrefEmailAddress;
            ControllerStates.Instance._customPreferencesPrefEmailAddressTo1 = _customPreferences.PrefEmailAddressTo1;
            ControllerStates.Instance._customPreferencesPrefEmailAddressTo2 = _customPreferences.PrefEmailAddressTo2;

            ControllerStates.Instance._customPreferencesPrefOwner = _customPreferences.PrefOwner;
            ControllerStates.Instance._SelectiveCabinetOpening = _customPreferences.PrefSelectiveCabinetOpening;
            ControllerStates.Instance.prefRelogin = _customPreferences.PrefRelogin;

            ControllerStates.Instance.AutoReport = _customPreferences.PrefAutoReport;
            // A WWW logout timeout of 0 turns WWW logout off. Any other value, negative ones
            // included, turns it on.
            ControllerStates.Instance.WWWtimeout = _customPreferences.PrefWWWLogout;

            if (ControllerStates.Instance.WWWtimeout == 0)
            {
                ControllerStates.Instance.WWWlogout = false;
            }
            else
            {
                ControllerStates.Instance.WWWlogout = true;
            }

            ControllerStates.Instance.AutoReportTime = _customPreferences.PrefAutoReportTime;
            // Hours above 23 are clamped to 23 in both the singleton and the stored preference, so
            // the next read, export or back press sees 23. Values below 0 pass through unchanged.
            if (ControllerStates.Instance.AutoReportTime > 23)
            {
                ControllerStates.Instance.AutoReportTime = 23;
                _customPreferences.PrefAutoReportTime = 23;
            }

            // With automatic reports on, a second report time can be derived 12 hours from the
            // first. With them off, both times are set to 30, a value outside the 0 to 23 hour
            // range.
            if (ControllerStates.Instance.AutoReport)
            {
                ControllerStates.Instance.AutoReport2 = _customPreferences.PrefAutoReport2;
                // AutoReport2 is refreshed only while AutoReport is on; when AutoReport is off it
                // keeps whatever value it had before.
                if (ControllerStates.Instance.AutoReport2)
                {
                    // Derives the second time as the opposite half of the day: 8 gives 20, 15
                    // gives 3 and 12 gives 0. It reads the stored preference, which already
                    // carries the clamp applied above.
                    if (ControllerStates.Instance.AutoReportTime >= 12)
                    {
                        ControllerStates.Instance.AutoReportTime2 = _customPreferences.PrefAutoReportTime - 12;
                    }
                    else
                    {
                        ControllerStates.Instance.AutoReportTime2 = _customPreferences.PrefAutoReportTime + 12;
                    }
                    // Any result outside 0 to 23 is replaced by 30, the same out-of-range value
                    // used when reports are off. When AutoReport2 is off, AutoReportTime2 is left
                    // unchanged.
                    if ((ControllerStates.Instance.AutoReportTime2 < 0) || (ControllerStates.Instance.AutoReportTime2 > 23))
                    {
                        ControllerStates.Instance.AutoReportTime2 = 30;
                    }
                }
            }
            else
            {
                ControllerStates.Instance.AutoReportTime = 30;
                ControllerStates.Instance.AutoReportTime2 = 30;
            }

            // Voice output follows the preference only when the app's language_code resource is
            // "pl". For every other language it is forced off, whatever the stored setting.
            if (this.GetString(Resource.String.language_code).Equals("pl"))
            {
                ControllerStates.Instance.Voice = _customPreferences.PrefVoice;
            }
            else
            {
                ControllerStates.Instance.Voice = false;
            }

            // Box-controller settings are pushed only in personal-deposit mode; in other modes
            // this method does not touch BoxControllerStates.
            if (ControllerStates.Instance.PersonalDeposit)
            {
                // This test reads the mode from BoxControllerStates, whereas OnCreate chose the
                // layout from the stored RCC512mode. Unless that mode is 4, the three instant
                // options are forced off in storage before they are copied below, so they reach
                // the box controller as false.
                if (BoxControllerStates.Instance.RCC512mode != 4)
                {
                    if (_customPreferences.PrefInstantGroup)
                    {
                        _customPreferences.PrefInstantGroup = false;
                    }

                    if (_customPreferences.PrefAutoOpen)
                    {
                        _customPreferences.PrefAutoOpen = false;
                    }

                    if (_customPreferences.PrefInstantCardNeeded)
                    {
                        _customPreferences.PrefInstantCardNeeded = false;
                    }
                }

                // The copies below read the stored preferences after the reset above. For example,
                // a stored PrefAutoOpen of true under mode 2 arrives as false.
                BoxControllerStates.Instance._anyreader = _customPreferences.PrefBHPAnyReader;
                BoxControllerStates.Instance.PrefAutoOpen = _customPreferences.PrefAutoOpen;
                BoxControllerStates.Instance.PrefInstantCardNeeded = _customPreferences.PrefInstantCardNeeded;
                BoxControllerStates.Instance.PostExpire = _customPreferences.PrefPostPeriod;
                BoxControllerStates.Instance.GracePeriod = _customPreferences.PrefGracePeriod;
                BoxControllerStates.Instance.MultiPrzechowalnia = _customPreferences.PrefInstantMultiStore;
                BoxControllerStates.Instance.PrefInstantFastStore = _customPreferences.PrefInstantFastStore;
                BoxControllerStates.Instance.PrefInstantCardNeededStoreOnly = _customPreferences.PrefInstantCardNeededStoreOnly;
                BoxControllerStates.Instance.PrefInstantShowPIN = _customPreferences.PrefInstantShowPIN;

                BoxControllerStates.Instance.PrefStoreLock = _customPreferences.PrefStoreLock;

                // The open and close state strings and the door flags are rebuilt only when the
                // polarity changed since OnCreate. Leaving without changing it leaves them as they
                // were.
                if (!_customPreferences.PrefCabinetLockPolar.Equals(PrefCabinetLockPolar0))
                {
                    // Polarity "1" swaps the two strings. "0" and any unrecognised value share the
                    // same mapping, so an unexpected stored value behaves like "0".
                    if (_customPreferences.PrefCabinetLockPolar.Equals("0"))
                    {
                        BoxControllerStates.Instance.stateClose = "AL";
                        BoxControllerStates.Instance.stateOpen = "NO";
                    }
                    else if (_customPreferences.PrefCabinetLockPolar.Equals("1"))
                    {
                        BoxControllerStates.Instance.stateClose = "NO";
                        BoxControllerStates.Instance.stateOpen = "AL";
                    }
                    else
                    {
                        BoxControllerStates.Instance.stateClose = "AL";
                        BoxControllerStates.Instance.stateOpen = "NO";
                    }

                    // After a polarity change, every box in _DepoBox gets DoorOpen set to false,
                    // whatever its previous state.
                    foreach (DepoBox depoBox in BoxControllerStates.Instance._DepoBox)
                    {
                        depoBox.DoorOpen = false;
                    }

                }

                BoxControllerStates.Instance.InstantGroup = _customPreferences.PrefInstantGroup;

                if (ControllerStates.Instance.PersonalDeposit)
                {
                    BoxControllerStates.Instance.PoolNegative = _customPreferences.PrefPoolNegative;
                }
                // Lock times "0" to "3" each select a different command template for
                // Const485.DepositOpen, and every template keeps its {0} placeholder. Any other
                // stored value leaves DepositOpen as it was.
                if (_customPreferences.PrefCabinetLockTime.Equals("0"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-01";
                }
                else if (_customPreferences.PrefCabinetLockTime.Equals("1"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-02";
                }
                else if (_customPreferences.PrefCabinetLockTime.Equals("2"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-03";
                }
                else if (_customPreferences.PrefCabinetLockTime.Equals("3"))
                {
                    Const485.DepositOpen = "{0}:SV:PT=FF-01-04";
                }
            }

            // The camera setting is mirrored as the presence of rkdphoto.dat under /data/prfs.
            // When the setting is on, the file is created if absent; when it is off, the file is
            // deleted if present. Nothing is ever written into the file here.
            if (_customPreferences.Camera)
            {
                string path = System.IO.Path.Combine("/data/prfs", "rkdphoto.dat");
                if (!System.IO.File.Exists(path))
                {
                    System.IO.File.Create(path);
                }
            }
            else
            {
                string path = System.IO.Path.Combine("/data/prfs", "rkdphoto.dat");
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            }

            // The base call runs last, so every singleton update above has finished before the
            // activity closes.
            base.OnBackPressed();
        }

        /// <summary>
        /// Inflates the personal-deposit menu or the general one, then decides whether the
        /// local-slots editor is offered.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (ControllerStates.Instance.PersonalDeposit)
            {
                MenuInflater.Inflate(Resource.Menu.generalsettings_bhp, menu);
            }
            else
            {
                MenuInflater.Inflate(Resource.Menu.generalsettings, menu);
            }

            // FindItem returns null when the inflated menu lacks this id, so the visibility logic
            // runs only for a menu that contains it.
            IMenuItem itemEditLocalSlots = menu.FindItem(Resource.Id.menu_edit_localslots);

            if (itemEditLocalSlots != null)
            {
                itemEditLocalSlots.SetVisible(false);
                // The item stays hidden unless a service.txt file exists on /sdcard or at usbpath;
                // the file's content is not read. The check runs each time the options menu is
                // created.
                string filePath1 = System.IO.Path.Combine("/sdcard", "service.txt");
                string filePath2 = System.IO.Path.Combine(usbpath, "service.txt");

                if (System.IO.File.Exists(filePath1) || System.IO.File.Exists(filePath2))
                {
                    itemEditLocalSlots.SetVisible(true);
                }
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Routes each menu id to its action, then always calls the base handler and returns its
        /// result, for handled and unhandled items alike.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The up button runs the same propagation as the back key, so the singletons are
                // updated whichever way the user leaves.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.menu_detect:
                    StartDeviceDetectActivity();
                    break;
                case Resource.Id.menu_file_open:
                    StartFilePickActivity();
                    break;
                case Resource.Id.menu_schedule:
                    StartSchedDialog();
                    break;
                case Resource.Id.menu_edit_local_slot:
                    SlotConfig();
                    break;
                case Resource.Id.menu_edit_localslots:
                    ReplaceSlot();
                    break;
                case Resource.Id.menu_factory_reset:
                    FactoryReset();
                    break;
                case Resource.Id.menu_update:
                    CheckUpdate();
                    break;
                case Resource.Id.menu_install_update:
                    InstallUpdate();
                    break;
                case Resource.Id.menu_csv_prmaster:
                    ProgressReadPRMasterCSV();
                    break;
                case Resource.Id.menu_export_settings:
                    ExportSett();
                    break;
                case Resource.Id.menu_import_settings:
                    ImportSett();
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reads /sdcard/RKDconf.cnf and applies each Key;Value line to the stored preferences.
        /// Nothing happens when the file is missing. The whole file is ignored unless its first
        /// line starts with "RAACA;", and the rest of that header line is not checked. The changes
        /// reach the controller singletons only at the next OnBackPressed.
        /// </summary>
        private void ImportSett()
        {
            string fullPath = "/sdcard/RKDconf.cnf";

            if (System.IO.File.Exists(fullPath))
            {
                var linesFromTextFile2 = System.IO.File.ReadAllLines(fullPath);
                // Lines are matched by prefix, so their order in the file does not matter, and a
                // key that appears twice is applied twice with the later line winning. Unknown
                // keys, blank lines and the header are skipped because no prefix matches them.
                if (linesFromTextFile2.Length > 0 && linesFromTextFile2[0].StartsWith("RAACA;"))
                {
                    foreach (var firstLine65 in linesFromTextFile2)
                    {
                        // The value is field 1 of the split, so text after a second semicolon is
                        // dropped: "PrefOwner;A;B" stores "A". Boolean.Parse accepts the "True"
                        // and "False" that ExportSett writes, in any letter case. A bad boolean or
                        // number throws and ends the import, and the lines already applied stay in
                        // place.
                        if (firstLine65.StartsWith("LicenseAccepted;"))
                        {
                            string[] table1;
                            table1 = firstLine65.Split(';');
                            _customPreferences.LicenseAccepted = Boolean.Parse(table1[1]);
                        }

                        if (firstLine65.StartsWith("PrefFixedFobPosition;"))
                        {
                            string[] table2;
                            table2 = firstLine65.Split(';');
                            _customPreferences.PrefFixedFobPosition = Boolean.Parse(table2[1]);
                        }
                        if (firstLine65.StartsWith("PrefOfficeModeSchedule;"))
                        {
                            string[] table3;
                            table3 = firstLine65.Split(';');
                            // Integer values use int.Parse, which accepts an optional sign and
                            // surrounding whitespace; a value such as "10.5" throws
                            // FormatException.
                            _customPreferences.PrefOfficeModeSchedule = int.Parse(table3[1]);
                        }
                        if (firstLine65.StartsWith("AdminPassword;"))
                        {
                            string[] table4;
                            table4 = firstLine65.Split(';');
                            // String values are stored verbatim, so an empty value after the
                            // semicolon stores an empty string.
                            _customPreferences.AdminPassword = table4[1];
                        }
                        if (firstLine65.StartsWith("PrefAutoLogOff;"))
                        {
                            string[] table5;
                            table5 = firstLine65.Split(';');
                            _customPreferences.PrefAutoLogOff = Boolean.Parse(table5[1]);
                        }
                        if (firstLine65.StartsWith("LogOffTimeout;"))
                        {
                            string[] table6;
                            table6 = firstLine65.Split(';');
                            _customPreferences.LogOffTimeout = int.Parse(table6[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoClose;"))
                        {
                            string[] table7;
                            table7 = firstLine65.Split(';');
                            _customPreferences.PrefAutoClose = Boolean.Parse(table7[1]);
                        }
                        if (firstLine65.StartsWith("PrefFastReturn;"))
                        {
                            string[] table8;
                            table8 = firstLine65.Split(';');
                            _customPreferences.PrefFastReturn = Boolean.Parse(table8[1]);
                        }
                        if (firstLine65.StartsWith("PrefOfficeMode;"))
                        {
                            string[] table9;
                            table9 = firstLine65.Split(';');
                            _customPreferences.PrefOfficeMode = Boolean.Parse(table9[1]);
                        }
                        if (firstLine65.StartsWith("PrefLockBeforeReservation;"))
                        {
                            string[] table10;
                            table10 = firstLine65.Split(';');
                            _customPreferences.PrefLockBeforeReservation = Boolean.Parse(table10[1]);
                        }
                        if (firstLine65.StartsWith("PrefLockBeforeReservationTime;"))
                        {
                            string[] table11;
                            table11 = firstLine65.Split(';');
                            _customPreferences.PrefLockBeforeReservationTime = int.Parse(table11[1]);
                        }
                        if (firstLine65.StartsWith("PrefLockDuringReservation;"))
                        {
                            string[] table12;
                            table12 = firstLine65.Split(';');
                            _customPreferences.PrefLockDuringReservation = Boolean.Parse(table12[1]);
                        }
                        if (firstLine65.StartsWith("MaxReservationTime;"))
                        {
                            string[] table13;
                            table13 = firstLine65.Split(';');
                            _customPreferences.MaxReservationTime = int.Parse(table13[1]);
                        }
                        if (firstLine65.StartsWith("CustomWallpaper;"))
                        {
                            string[] table14;
                            table14 = firstLine65.Split(';');
                            _customPreferences.CustomWallpaper = Boolean.Parse(table14[1]);
                        }
                        if (firstLine65.StartsWith("LoginTextColor;"))
                        {
                            string[] table15;
                            table15 = firstLine65.Split(';');
                            _customPreferences.LoginTextColor = table15[1];
                        }
                        if (firstLine65.StartsWith("PrefOwner;"))
                        {
                            string[] table16;
                            table16 = firstLine65.Split(';');
                            _customPreferences.PrefOwner = table16[1];
                        }
                        if (firstLine65.StartsWith("PrefRACS5Enable;"))
                        {
                            string[] table17;
                            table17 = firstLine65.Split(';');
                            _customPreferences.PrefRACS5Enable = Boolean.Parse(table17[1]);
                        }
                        if (firstLine65.StartsWith("PrefRACS5Port;"))
                        {
                            string[] table18;
                            table18 = firstLine65.Split(';');
                            _customPreferences.PrefRACS5Port = int.Parse(table18[1]);
                        }
                        if (firstLine65.StartsWith("PrefRACS5Password;"))
                        {
                            string[] table19;
                            table19 = firstLine65.Split(';');
                            _customPreferences.PrefRACS5Password = table19[1];
                        }
                        if (firstLine65.StartsWith("PrefRACSid;"))
                        {
                            string[] table20;
                            table20 = firstLine65.Split(';');
                            _customPreferences.PrefRACSid = table20[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailAddress;"))
                        {
                            string[] table21;
                            table21 = firstLine65.Split(';');
                            _customPreferences.PrefEmailAddress = table21[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailLogin;"))
                        {
                            string[] table22;
                            table22 = firstLine65.Split(';');
                            _customPreferences.PrefEmailLogin = table22[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailPass;"))
                        {
                            string[] table23;
                            table23 = firstLine65.Split(';');
                            // A non-empty imported email password is kept by OnPause instead of
                            // the one hidden in emailpasstemp. An empty imported value is replaced
                            // by the hidden one.
                            _customPreferences.PrefEmailPass = table23[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailPort;"))
                        {
                            string[] table24;
                            table24 = firstLine65.Split(';');
                            _customPreferences.PrefEmailPort = int.Parse(table24[1]);
                        }
                        if (firstLine65.StartsWith("PrefEmailHost;"))
                        {
                            string[] table25;
                            table25 = firstLine65.Split(';');
                            _customPreferences.PrefEmailHost = table25[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailSSL;"))
                        {
                            string[] table26;
                            table26 = firstLine65.Split(';');
                            _customPreferences.PrefEmailSSL = Boolean.Parse(table26[1]);
                        }
                        if (firstLine65.StartsWith("PrefEmailAddressTo1;"))
                        {
                            string[] table27;
                            table27 = firstLine65.Split(';');
                            _customPreferences.PrefEmailAddressTo1 = table27[1];
                        }
                        if (firstLine65.StartsWith("PrefEmailAddressTo2;"))
                        {
                            string[] table28;
                            table28 = firstLine65.Split(';');
                            _customPreferences.PrefEmailAddressTo2 = table28[1];
                        }
                        if (firstLine65.StartsWith("FobAbsentTimeout;"))
                        {
                            string[] table29;
                            table29 = firstLine65.Split(';');
                            _customPreferences.FobAbsentTimeout = int.Parse(table29[1]);
                        }
                        if (firstLine65.StartsWith("LedLightLevel;"))
                        {
                            string[] table30;
                            table30 = firstLine65.Split(';');
                            _customPreferences.LedLightLevel = int.Parse(table30[1]);
                        }
                        if (firstLine65.StartsWith("PrefFastGetShowAbsent;"))
                        {
                            string[] table31;
                            table31 = firstLine65.Split(';');
                            _customPreferences.PrefFastGetShowAbsent = Boolean.Parse(table31[1]);
                        }
                        if (firstLine65.StartsWith("PrefGetShowAbsent;"))
                        {
                            string[] table32;
                            table32 = firstLine65.Split(';');
                            _customPreferences.PrefGetShowAbsent = Boolean.Parse(table32[1]);
                        }
                        if (firstLine65.StartsWith("PrefwwwEnable;"))
                        {
                            string[] table33;
                            table33 = firstLine65.Split(';');
                            _customPreferences.PrefwwwEnable = Boolean.Parse(table33[1]);
                        }
                        if (firstLine65.StartsWith("PrefwwwPort;"))
                        {
                            string[] table34;
                            table34 = firstLine65.Split(';');
                            _customPreferences.PrefwwwPort = int.Parse(table34[1]);
                        }
                        if (firstLine65.StartsWith("PrefWWWlogin;"))
                        {
                            string[] table35;
                            table35 = firstLine65.Split(';');
                            _customPreferences.PrefWWWlogin = table35[1];
                        }
                        if (firstLine65.StartsWith("PrefWWWpass;"))
                        {
                            string[] table36;
                            table36 = firstLine65.Split(';');
                            _customPreferences.PrefWWWpass = table36[1];
                        }
                        if (firstLine65.StartsWith("PrefOfficeDoorOnly;"))
                        {
                            string[] table37;
                            table37 = firstLine65.Split(';');
                            _customPreferences.PrefOfficeDoorOnly = Boolean.Parse(table37[1]);
                        }
                        if (firstLine65.StartsWith("Camera;"))
                        {
                            string[] table38;
                            table38 = firstLine65.Split(';');
                            _customPreferences.Camera = Boolean.Parse(table38[1]);
                        }
                        if (firstLine65.StartsWith("PrefVoice;"))
                        {
                            string[] table38a;
                            table38a = firstLine65.Split(';');
                            _customPreferences.PrefVoice = Boolean.Parse(table38a[1]);
                        }

                        if (firstLine65.StartsWith("PrefCabinetLockTime;"))
                        {
                            string[] table39;
                            table39 = firstLine65.Split(';');
                            // Lock time and polarity are stored as strings. OnBackPressed expects
                            // "0" to "3" for the lock time and "0" or "1" for the polarity, and it
                            // rebuilds the box states only if the imported polarity differs from
                            // PrefCabinetLockPolar0.
                            _customPreferences.PrefCabinetLockTime = table39[1];
                        }
                        if (firstLine65.StartsWith("PrefCabinetLockPolar;"))
                        {
                            string[] table40;
                            table40 = firstLine65.Split(';');
                            _customPreferences.PrefCabinetLockPolar = table40[1];
                        }
                        if (firstLine65.StartsWith("PrefDevList;"))
                        {
                            string[] table41;
                            table41 = firstLine65.Split(';');
                            _customPreferences.PrefDevList = int.Parse(table41[1]);
                        }
                        if (firstLine65.StartsWith("PrefFastBHP;"))
                        {
                            string[] table42;
                            table42 = firstLine65.Split(';');
                            _customPreferences.PrefFastBHP = Boolean.Parse(table42[1]);
                        }
                        if (firstLine65.StartsWith("PrefOptionSH;"))
                        {
                            string[] table43;
                            table43 = firstLine65.Split(';');
                            _customPreferences.PrefOptionSH = Boolean.Parse(table43[1]);
                        }
                        if (firstLine65.StartsWith("PrefOptionND;"))
                        {
                            string[] table44;
                            table44 = firstLine65.Split(';');
                            _customPreferences.PrefOptionND = Boolean.Parse(table44[1]);
                        }
                        if (firstLine65.StartsWith("PrefHideReservation;"))
                        {
                            string[] table45;
                            table45 = firstLine65.Split(';');
                            _customPreferences.PrefHideReservation = Boolean.Parse(table45[1]);
                        }
                        if (firstLine65.StartsWith("PrefShortcutGet;"))
                        {
                            string[] table46;
                            table46 = firstLine65.Split(';');
                            _customPreferences.PrefShortcutGet = Boolean.Parse(table46[1]);
                        }
                        if (firstLine65.StartsWith("PrefShortcutSingle;"))
                        {
                            string[] table47;
                            table47 = firstLine65.Split(';');
                            _customPreferences.PrefShortcutSingle = Boolean.Parse(table47[1]);
                        }
                        if (firstLine65.StartsWith("PrefFobComment;"))
                        {
                            string[] table48;
                            table48 = firstLine65.Split(';');
                            _customPreferences.PrefFobComment = Boolean.Parse(table48[1]);
                        }
                        if (firstLine65.StartsWith("sendAlarmMessages;"))
                        {
                            string[] table49;
                            table49 = firstLine65.Split(';');
                            _customPreferences.sendAlarmMessages = Boolean.Parse(table49[1]);
                        }
                        if (firstLine65.StartsWith("DeviceMAC;"))
                        {
                            string[] table50;
                            table50 = firstLine65.Split(';');
                            _customPreferences.DeviceMAC = table50[1];
                        }
                        if (firstLine65.StartsWith("RCC512mode;"))
                        {
                            string[] table51;
                            table51 = firstLine65.Split(';');
                            // RCC512mode picks the preference layout only in OnCreate, so an
                            // imported mode changes the screen the next time this activity is
                            // created.
                            _customPreferences.RCC512mode = int.Parse(table51[1]);
                        }
                        if (firstLine65.StartsWith("PrefPoolNegative;"))
                        {
                            string[] table52;
                            table52 = firstLine65.Split(';');
                            _customPreferences.PrefPoolNegative = Boolean.Parse(table52[1]);
                        }
                        if (firstLine65.StartsWith("PrefGracePeriod;"))
                        {
                            string[] table53;
                            table53 = firstLine65.Split(';');
                            _customPreferences.PrefGracePeriod = int.Parse(table53[1]);
                        }
                        if (firstLine65.StartsWith("PrefGeneralPurpose;"))
                        {
                            string[] table54;
                            table54 = firstLine65.Split(';');
                            _customPreferences.PrefGeneralPurpose = Boolean.Parse(table54[1]);
                        }
                        if (firstLine65.StartsWith("PrefSelectiveCabinetOpening;"))
                        {
                            string[] table55;
                            table55 = firstLine65.Split(';');
                            _customPreferences.PrefSelectiveCabinetOpening = Boolean.Parse(table55[1]);
                        }
                        if (firstLine65.StartsWith("PrefEMlock;"))
                        {
                            string[] table56;
                            table56 = firstLine65.Split(';');
                            _customPreferences.PrefEMlock = Boolean.Parse(table56[1]);
                        }
                        if (firstLine65.StartsWith("PrefRelogin;"))
                        {
                            string[] table57;
                            table57 = firstLine65.Split(';');
                            _customPreferences.PrefRelogin = Boolean.Parse(table57[1]);
                        }
                        if (firstLine65.StartsWith("PrefFobCommentOnDemand;"))
                        {
                            string[] table58;
                            table58 = firstLine65.Split(';');
                            _customPreferences.PrefFobCommentOnDemand = Boolean.Parse(table58[1]);
                        }
                        if (firstLine65.StartsWith("PrefFobCommentFixed1;"))
                        {
                            string[] table59;
                            table59 = firstLine65.Split(';');
                            _customPreferences.PrefFobCommentFixed1 = table59[1];
                        }
                        if (firstLine65.StartsWith("PrefFobCommentFixed2;"))
                        {
                            string[] table60;
                            table60 = firstLine65.Split(';');
                            _customPreferences.PrefFobCommentFixed2 = table60[1];
                        }
                        if (firstLine65.StartsWith("PrefFobCommentFixed3;"))
                        {
                            string[] table61;
                            table61 = firstLine65.Split(';');
                            _customPreferences.PrefFobCommentFixed3 = table61[1];
                        }
                        if (firstLine65.StartsWith("PrefFobIdentification;"))
                        {
                            string[] table62;
                            table62 = firstLine65.Split(';');
                            _customPreferences.PrefFobIdentification = Boolean.Parse(table62[1]);
                        }
                        if (firstLine65.StartsWith("PrefForceFastGet;"))
                        {
                            string[] table63;
                            table63 = firstLine65.Split(';');
                            _customPreferences.PrefForceFastGet = Boolean.Parse(table63[1]);
                        }
                        if (firstLine65.StartsWith("PrefNoSlotLed;"))
                        {
                            string[] table64;
                            table64 = firstLine65.Split(';');
                            _customPreferences.PrefNoSlotLed = Boolean.Parse(table64[1]);
                        }
                        if (firstLine65.StartsWith("PrefNoSlotLock;"))
                        {
                            string[] table65;
                            table65 = firstLine65.Split(';');
                            _customPreferences.PrefNoSlotLock = Boolean.Parse(table65[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantGroup;"))
                        {
                            string[] table66;
                            table66 = firstLine65.Split(';');
                            _customPreferences.PrefInstantGroup = Boolean.Parse(table66[1]);
                        }
                        if (firstLine65.StartsWith("PrefXLcabinet;"))
                        {
                            string[] table67;
                            table67 = firstLine65.Split(';');
                            _customPreferences.PrefXLcabinet = Boolean.Parse(table67[1]);
                        }
                        if (firstLine65.StartsWith("PrefFastMcx;"))
                        {
                            string[] table68;
                            table68 = firstLine65.Split(';');
                            _customPreferences.PrefFastMcx = Boolean.Parse(table68[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoOpen;"))
                        {
                            string[] table69;
                            table69 = firstLine65.Split(';');
                            _customPreferences.PrefAutoOpen = Boolean.Parse(table69[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantCardNeeded;"))
                        {
                            string[] table70;
                            table70 = firstLine65.Split(';');
                            _customPreferences.PrefInstantCardNeeded = Boolean.Parse(table70[1]);
                        }
                        if (firstLine65.StartsWith("PrefBHPAnyReader;"))
                        {
                            string[] table71;
                            table71 = firstLine65.Split(';');
                            _customPreferences.PrefBHPAnyReader = Boolean.Parse(table71[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantMulti;"))
                        {
                            string[] table72;
                            table72 = firstLine65.Split(';');
                            _customPreferences.PrefInstantMulti = Boolean.Parse(table72[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoReport;"))
                        {
                            string[] table73;
                            table73 = firstLine65.Split(';');
                            _customPreferences.PrefAutoReport = Boolean.Parse(table73[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoReportTime;"))
                        {
                            string[] table74;
                            table74 = firstLine65.Split(';');
                            // An imported report hour above 23 is kept as is until the next
                            // OnBackPressed clamps it to 23.
                            _customPreferences.PrefAutoReportTime = int.Parse(table74[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantQR;"))
                        {
                            string[] table75;
                            table75 = firstLine65.Split(';');
                            _customPreferences.PrefInstantQR = Boolean.Parse(table75[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoReport2;"))
                        {
                            string[] table76;
                            table76 = firstLine65.Split(';');
                            _customPreferences.PrefAutoReport2 = Boolean.Parse(table76[1]);
                        }
                        if (firstLine65.StartsWith("PrefLogOutDelay;"))
                        {
                            string[] table77;
                            table77 = firstLine65.Split(';');
                            _customPreferences.PrefLogOutDelay = Boolean.Parse(table77[1]);
                        }
                        if (firstLine65.StartsWith("PrefPostPeriod;"))
                        {
                            string[] table78;
                            table78 = firstLine65.Split(';');
                            _customPreferences.PrefPostPeriod = int.Parse(table78[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantMultiStore;"))
                        {
                            string[] table79;
                            table79 = firstLine65.Split(';');
                            _customPreferences.PrefInstantMultiStore = Boolean.Parse(table79[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantFastStore;"))
                        {
                            string[] table80;
                            table80 = firstLine65.Split(';');
                            _customPreferences.PrefInstantFastStore = Boolean.Parse(table80[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantCardNeededStoreOnly"))
                        {
                            string[] table81;
                            table81 = firstLine65.Split(';');
                            _customPreferences.PrefInstantCardNeededStoreOnly = Boolean.Parse(table81[1]);
                        }
                        if (firstLine65.StartsWith("PrefInstantShowPIN"))
                        {
                            string[] table82;
                            table82 = firstLine65.Split(';');
                            _customPreferences.PrefInstantShowPIN = Boolean.Parse(table82[1]);
                        }
                        if (firstLine65.StartsWith("PrefWWWLogout;"))
                        {
                            string[] table83;
                            table83 = firstLine65.Split(';');
                            _customPreferences.PrefWWWLogout = int.Parse(table83[1]);
                        }
                        if (firstLine65.StartsWith("PrefStoreLock;"))
                        {
                            string[] table84;
                            table84 = firstLine65.Split(';');
                            _customPreferences.PrefStoreLock = Boolean.Parse(table84[1]);
                        }

                        if (firstLine65.StartsWith("PrefAutoReleaseDeposit;"))
                        {
                            string[] table85;
                            table85 = firstLine65.Split(';');
                            _customPreferences.PrefAutoReleaseDeposit = Boolean.Parse(table85[1]);
                        }
                        if (firstLine65.StartsWith("PrefAutoReleaseDepositTime;"))
                        {
                            string[] table85;
                            table85 = firstLine65.Split(';');
                            _customPreferences.PrefAutoReleaseDepositTime = int.Parse(table85[1]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the exported preferences to /sdcard/RKDconf.cnf, one Key;Value line each, in the
        /// format ImportSett reads. Any earlier file is deleted first and replaced completely.
        /// Booleans are written with ToString, which gives "True" or "False" for Boolean.Parse to
        /// read back.
        /// </summary>
        private void ExportSett()
        {
            string fullPath = "/sdcard/RKDconf.cnf";
            if (System.IO.File.Exists(fullPath))
            {
                System.IO.File.Delete(fullPath);
            }

            // The header line satisfies ImportSett's "RAACA;" check, and its version part is never
            // read back. The keys here must be spelled exactly like ImportSett's prefixes for a
            // round trip to work. A string value that contains a semicolon or a newline does not
            // come back intact. The last line has no trailing newline, which ReadAllLines handles.
            string txt1 = "RAACA;1.4.4" + "\n"
            + "LicenseAccepted;" + _customPreferences.LicenseAccepted.ToString() + "\n"
            + "PrefFixedFobPosition;" + _customPreferences.PrefFixedFobPosition.ToString() + "\n"
            + "PrefOfficeModeSchedule;" + _customPreferences.PrefOfficeModeSchedule.ToString() + "\n"
            + "AdminPassword;" + _customPreferences.AdminPassword + "\n"
            + "PrefAutoLogOff;" + _customPreferences.PrefAutoLogOff.ToString() + "\n"
            + "LogOffTimeout;" + _customPreferences.LogOffTimeout.ToString() + "\n"
            + "PrefAutoClose;" + _customPreferences.PrefAutoClose.ToString() + "\n"
            + "PrefFastReturn;" + _customPreferences.PrefFastReturn.ToString() + "\n"
            + "PrefOfficeMode;" + _customPreferences.PrefOfficeMode.ToString() + "\n"
            + "PrefLockBeforeReservation;" + _customPreferences.PrefLockBeforeReservation.ToString() + "\n"
            + "PrefLockBeforeReservationTime;" + _customPreferences.PrefLockBeforeReservationTime.ToString() + "\n"
            + "PrefLockDuringReservation;" + _customPreferences.PrefLockDuringReservation.ToString() + "\n"
            + "MaxReservationTime;" + _customPreferences.MaxReservationTime.ToString() + "\n"
            + "CustomWallpaper;" + _customPreferences.CustomWallpaper.ToString() + "\n"
            + "LoginTextColor;" + _customPreferences.LoginTextColor.ToString() + "\n"
            + "PrefOwner;" + _customPreferences.PrefOwner.ToString() + "\n"
            + "PrefRACS5Enable;" + _customPreferences.PrefRACS5Enable.ToString() + "\n"
            + "PrefRACS5Port;" + _customPreferences.PrefRACS5Port.ToString() + "\n"
            + "PrefRACS5Password;" + _customPreferences.PrefRACS5Password + "\n"
            + "PrefRACSid;" + _customPreferences.PrefRACSid + "\n"
            + "PrefEmailAddress;" + _customPreferences.PrefEmailAddress + "\n"
            + "PrefEmailLogin;" + _customPreferences.PrefEmailLogin + "\n"
            + "PrefEmailPass;" + _customPreferences.PrefEmailPass + "\n"
            + "PrefEmailPort;" + _customPreferences.PrefEmailPort.ToString() + "\n"
            + "PrefEmailHost;" + _customPreferences.PrefEmailHost + "\n"
            + "PrefEmailSSL;" + _customPreferences.PrefEmailSSL.ToString() + "\n"
            + "PrefEmailAddressTo1;" + _customPreferences.PrefEmailAddressTo1 + "\n"
            + "PrefEmailAddressTo2;" + _customPreferences.PrefEmailAddressTo2 + "\n"
            + "FobAbsentTimeout;" + _customPreferences.FobAbsentTimeout.ToString() + "\n"
            + "LedLightLevel;" + _customPreferences.LedLightLevel.ToString() + "\n"
            + "PrefFastGetShowAbsent;" + _customPreferences.PrefFastGetShowAbsent.ToString() + "\n"
            + "PrefGetShowAbsent;" + _customPreferences.PrefGetShowAbsent.ToString() + "\n"
            + "PrefwwwEnable;" + _customPreferences.PrefwwwEnable.ToString() + "\n"
            + "PrefwwwPort;" + _customPreferences.PrefwwwPort.ToString() + "\n"
            + "PrefWWWlogin;" + _customPreferences.PrefWWWlogin + "\n"
            + "PrefWWWpass;" + _customPreferences.PrefWWWpass + "\n"
            + "PrefOfficeDoorOnly;" + _customPreferences.PrefOfficeDoorOnly.ToString() + "\n"
            + "Camera;" + _customPreferences.Camera.ToString() + "\n"
            + "PrefVoice;" + _customPreferences.PrefVoice.ToString() + "\n"
            + "PrefCabinetLockTime;" + _customPreferences.PrefCabinetLockTime.ToString() + "\n"
            + "PrefCabinetLockPolar;" + _customPreferences.PrefCabinetLockPolar.ToString() + "\n"
            + "PrefDevList;" + _customPreferences.PrefDevList.ToString() + "\n"
            + "PrefFastBHP;" + _customPreferences.PrefFastBHP.ToString() + "\n"
            + "PrefOptionSH;" + _customPreferences.PrefOptionSH.ToString() + "\n"
            + "PrefOptionND;" + _customPreferences.PrefOptionND.ToString() + "\n"
            + "PrefHideReservation;" + _customPreferences.PrefHideReservation.ToString() + "\n"
            + "PrefShortcutGet;" + _customPreferences.PrefShortcutGet.ToString() + "\n"
            + "PrefShortcutSingle;" + _customPreferences.PrefShortcutSingle.ToString() + "\n"
            + "PrefFobComment;" + _customPreferences.PrefFobComment.ToString() + "\n"
            + "sendAlarmMessages;" + _customPreferences.sendAlarmMessages.ToString() + "\n"
            + "DeviceMAC;" + _customPreferences.DeviceMAC + "\n"
            + "RCC512mode;" + _customPreferences.RCC512mode.ToString() + "\n"
            + "PrefPoolNegative;" + _customPreferences.PrefPoolNegative.ToString() + "\n"
            + "PrefGracePeriod;" + _customPreferences.PrefGracePeriod.ToString() + "\n"
            + "PrefGeneralPurpose;" + _customPreferences.PrefGeneralPurpose.ToString() + "\n"
            + "PrefSelectiveCabinetOpening;" + _customPreferences.PrefSelectiveCabinetOpening.ToString() + "\n"
            + "PrefEMlock;" + _customPreferences.PrefEMlock.ToString() + "\n"
            + "PrefRelogin;" + _customPreferences.PrefRelogin.ToString() + "\n"
            + "PrefFobCommentOnDemand;" + _customPreferences.PrefFobCommentOnDemand.ToString() + "\n"
            + "PrefFobCommentFixed1;" + _customPreferences.PrefFobCommentFixed1.ToString() + "\n"
            + "PrefFobCommentFixed2;" + _customPreferences.PrefFobCommentFixed2.ToString() + "\n"
            + "PrefFobCommentFixed3;" + _customPreferences.PrefFobCommentFixed3.ToString() + "\n"
            + "PrefFobIdentification;" + _customPreferences.PrefFobIdentification.ToString() + "\n"
            + "PrefForceFastGet;" + _customPreferences.PrefForceFastGet.ToString() + "\n"
            + "PrefNoSlotLed;" + _customPreferences.PrefNoSlotLed.ToString() + "\n"
            + "PrefNoSlotLock;" + _customPreferences.PrefNoSlotLock.ToString() + "\n"
            + "PrefInstantGroup;" + _customPreferences.PrefInstantGroup.ToString() + "\n"
            + "PrefXLcabinet;" + _customPreferences.PrefXLcabinet.ToString() + "\n"
            + "PrefFastMcx;" + _customPreferences.PrefFastMcx.ToString() + "\n"
            + "PrefAutoOpen;" + _customPreferences.PrefAutoOpen.ToString() + "\n"
            + "PrefInstantCardNeeded;" + _customPreferences.PrefInstantCardNeeded.ToString() + "\n"
            + "PrefBHPAnyReader;" + _customPreferences.PrefBHPAnyReader.ToString() + "\n"
            + "PrefInstantMulti;" + _customPreferences.PrefInstantMulti.ToString() + "\n"
            + "PrefAutoReport;" + _customPreferences.PrefAutoReport.ToString() + "\n"
            + "PrefAutoReportTime;" + _customPreferences.PrefAutoReportTime.ToString() + "\n"
            + "PrefInstantQR;" + _customPreferences.PrefInstantQR.ToString() + "\n"
            + "PrefAutoReport2;" + _customPreferences.PrefAutoReport2.ToString() + "\n"
            + "PrefLogOutDelay;" + _customPreferences.PrefLogOutDelay.ToString() + "\n"
            + "PrefPostPeriod;" + _customPreferences.PrefPostPeriod.ToString() + "\n"
            + "PrefInstantMultiStore;" + _customPreferences.PrefInstantMultiStore.ToString() + "\n"
            + "PrefInstantFastStore;" + _customPreferences.PrefInstantFastStore.ToString() + "\n"
            + "PrefInstantCardNeededStoreOnly;" + _customPreferences.PrefInstantCardNeededStoreOnly.ToString() + "\n"
            + "PrefInstantShowPIN;" + _customPreferences.PrefInstantShowPIN.ToString() + "\n"
            + "PrefWWWLogout;" + _customPreferences.PrefWWWLogout.ToString() + "\n"
            + "PrefAutoReleaseDeposit;" + _customPreferences.PrefAutoReleaseDeposit.ToString() + "\n"
            + "PrefAutoReleaseDepositTime;" + _customPreferences.PrefAutoReleaseDepositTime.ToString() + "\n"
            + "PrefStoreLock;" + _customPreferences.PrefStoreLock.ToString();

            // WriteAllText writes the text as UTF-8 and would overwrite the file even if the
            // delete above had not run.
            System.IO.File.WriteAllText(fullPath, txt1);

        }

        /// <summary>
        /// Opens the SlotConfig activity; this screen does not wait for a result.
        /// </summary>
        void SlotConfig()
        {
            StartActivity(typeof(SlotConfig));
        }

        void ReplaceSlot()
        {
            StartActivity(typeof(keydepositor.Activities.ServiceSlotReplaceActivity));
        }

        /// <summary>
        /// Shows OfficeModeScheduleDialog under the tag "tad", the same tag every dialog in this
        /// activity uses.
        /// </summary>
        void StartSchedDialog()
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            OfficeModeScheduleDialog a = new OfficeModeScheduleDialog();
            a.Show(ft, "tad");
        }

        /// <summary>
        /// Requests an update by broadcasting command=rkd_update and returns at once; nothing here
        /// waits for a reply. InstallUpdate is the separate step that installs a package once it is
        /// on disk.
        /// </summary>
        void CheckUpdate()
        {
            this.SendDrataraBroadcast100("command", "rkd_update");
        }

        /// <summary>
        /// Closes the activity with Finish, which skips the propagation done in OnBackPressed.
        /// </summary>
        private void HandleOnCloseEvent(object sender, OnCloseEvent e)
        {
            Finish();
        }

        /// <summary>
        /// Sends an implicit broadcast with a fixed action and one string extra, named par1 and
        /// carrying par2. Any receiver registered for that action gets it.
        /// </summary>
        private void SendDrataraBroadcast100(string par1, string par2)
        {
            var intent = new Intent();
            intent.SetAction("pl.dratara.RACS4NET.Broad100");
            intent.PutExtra(par1, par2);
            this.SendBroadcast(intent);
        }

        /// <summary>
        /// Writes OK or nOK to the console, depending on whether the download event reports the
        /// file as saved; it changes no state.
        /// </summary>
        void OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            var status = e.FileSaved;
            if (status)
            {
                Console.WriteLine("OK");
            }
            else
            {
                Console.WriteLine("nOK");
            }
        }

        /// <summary>
        /// Installs only when three conditions hold: the rkd_ready.ini marker is present in the
        /// Download folder, the package exists at installfile, and IsSignedLikeThisApp confirms
        /// matching signatures. All three failure cases show the same labelrestart toast.
        /// </summary>
        void InstallUpdate()
        {
            if (System.IO.File.Exists("/storage/emulated/0/Download/rkd_ready.ini"))
            {
                var path = installfile;
                Java.IO.File file = new Java.IO.File(path);
                if (file.Exists() && IsSignedLikeThisApp(path))
                {
                    Intent intent = new Intent(Intent.ActionView);
                    // The installer is launched with a file URI and the Android package MIME type.
                    // NewTask is required because the activity is started from ApplicationContext
                    // rather than from this activity.
                    intent.SetDataAndType(Android.Net.Uri.FromFile(file), "application/vnd.android.package-archive");
                    intent.AddFlags(ActivityFlags.NewTask);
                    ApplicationContext.StartActivity(intent);
                }
                else
                {
                    // The toast is built on LoginActivity.apcontext, and its View is recoloured
                    // with the rmblue colour resource.
                    Toast messagex = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.labelrestart), ToastLength.Long);
                    messagex.View.SetBackgroundResource(Resource.Color.rmblue);
                    messagex.Show();
                }
            }
            else
            {
                Toast messagex = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.labelrestart), ToastLength.Long);
                messagex.View.SetBackgroundResource(Resource.Color.rmblue);
                messagex.Show();
            }
        }

        /// <summary>
        /// Returns true only when the package at apkPath and this installed app report the same
        /// number of signatures and every package signature equals one of this app's. For example,
        /// package {A} against app {A} passes, while {A} against {A, B} fails on the count. A
        /// missing package, missing signatures, an empty package list or any exception all give
        /// false.
        /// </summary>
        private bool IsSignedLikeThisApp(string apkPath)
        {
            try
            {
                var archive = PackageManager.GetPackageArchiveInfo(apkPath, Android.Content.PM.PackageInfoFlags.Signatures);
                var own = PackageManager.GetPackageInfo(PackageName, Android.Content.PM.PackageInfoFlags.Signatures);
                if (archive == null || own == null || archive.Signatures == null || own.Signatures == null || archive.Signatures.Count == 0)
                {
                    return false;
                }
                return archive.Signatures.Count == own.Signatures.Count
                    && archive.Signatures.All(s => own.Signatures.Any(o => o.Equals(s)));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the about text for the current language, for example aboutpl.txt when
        /// language_code is "pl", and shows it in a GeneralDialog.
        /// </summary>
        void ShowAbout()
        {
            string text;
            Stream stream = null;
            try
            {
                stream = Assets.Open(string.Format("about{0}.txt", this.GetString(Resource.String.language_code)));
            }
            catch (Exception)
            {

            }

            // A failed open is swallowed above and leaves stream null, so the generic about.txt is
            // used instead.
            if (stream == null)
            {
                stream = Assets.Open("about.txt");
            }

            // The using block disposes the reader, and with it the asset stream, once the text has
            // been read.
            using (StreamReader sr = new StreamReader(stream))
            {
                text = sr.ReadToEnd();
            }

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            GeneralDialog a = new GeneralDialog("", text, false, false, true);
            a.Show(ft, "tad");
        }

        /// <summary>
        /// Runs the factory reset only when the dialog's OK button was pressed; any other status
        /// does nothing. The worker thread queues two actions onto the UI thread, which run in
        /// order: first the 500 ms sleep and SetFactory, both executing on the UI thread, then
        /// hiding the progress dialog.
        /// </summary>
        private void FactoryProceed(object sender, GeneralDialogButtonPressed e)
        {
            if (e.Status == GeneralDialogButtonPressed.ButtonStatus.ok)
            {
                // A local dialog, separate from the progress field that the CSV import uses.
                ProgressDialog progress = ProgressDialog.Show(this, this.GetString(Resource.String.message_wait), this.GetString(Resource.String.message_waitpower), true);
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    RunOnUiThread(() =>
                    {
                        System.Threading.Thread.Sleep(500);
                        SetFactory();

                    });

                    RunOnUiThread(() =>
                    {
                        progress.Hide();

                    });
                });
                thread.Start();
            }
        }

        /// <summary>
        /// Returns its input unchanged, so PINs are compared and stored exactly as they appear in
        /// the CSV. Every PIN use in ReadPRMasterCSV goes through it.
        /// </summary>
        private string decodePIN(string encPin)
        {
            return encPin;
        }

        /// <summary>
        /// Shows the progress dialog on the UI thread first and only then queues the import on the
        /// thread pool, so the field is set before the worker can update or dismiss it.
        /// </summary>
        void ProgressReadPRMasterCSV()
        {
            progress = ProgressDialog.Show(this, this.GetString(Resource.String.message_wait), this.GetString(Resource.String.message_waitpower), false);

            System.Threading.ThreadPool.QueueUserWorkItem(o => ReadPRMasterCSV());
        }
        /// <summary>
        /// Imports users from a semicolon CSV in two passes over the same lines. The first pass
        /// adds card holders. The second adds PINs, either attached to a card holder or as new
        /// PIN-only users. Each new person gets a factor, a credential and a user that share the
        /// CSV id. Rows that cannot be added are collected as 1-based line numbers and shown
        /// together at the end, and the progress dialog is dismissed on every path.
        /// </summary>
        void ReadPRMasterCSV()
        {
            RACSDataBase db = new RACSDataBase(this);

            // Prefers prm.csv on the USB disk and falls back to /sdcard. If neither file exists, a
            // nofile toast is shown.
            string fullPathcsv = "/storage/usbdisk/prm.csv";
            if (!File.Exists(fullPathcsv))
            {
                fullPathcsv = "/sdcard/prm.csv";
            }
            long xNumber = 0;

            if (File.Exists(fullPathcsv))
            {
                // The ids already used by factors, credentials and users are read once, before the
                // first pass. A CSV id found in any of the three lists is rejected.
                List<long> listId = db.DBGetFactorsIds();
                List<long> listIdc = db.DBGetCredentialsIds();
                List<long> listIdu = db.DBGetUsersIds();
                string[] Lines = File.ReadAllLines(fullPathcsv);
                int lineNumber = 0;
                List<int> LineError = new List<int>();

                foreach (string line in Lines)
                {
                    lineNumber++;
                    Android.Util.Log.Debug("#########", "line=" + lineNumber.ToString());
                    // A row needs at least six fields, index 0 to 5. A shorter row is recorded as
                    // an error once, and a row whose id is not a number is skipped without an
                    // error.
                    string[] tabs = line.Split(';');

                    if (tabs.Length > 5)
                    {
                        if (lineNumber % 10 == 0)
                        {
                            this.RunOnUiThread(() => progress.SetMessage("Cards: " + (lineNumber * 100 / Lines.Count<string>()).ToString() + "%"));
                        }

                        // Only rows with a card value in field 4 are handled in this pass.
                        // PIN-only rows, whose field 4 is empty, pass through silently and are
                        // handled in the second pass.
                        if (Int64.TryParse(tabs[0], out xNumber) && (tabs[4].Length > 0))
                        {
                            // A used id marks the line as an error, so importing the same file
                            // again reports every card row that is already present.
                            if (!listId.Contains(xNumber) && !listIdc.Contains(xNumber) && !listIdu.Contains(xNumber))
                            {
                                //tabs[0]			= PR_ID
                                //                  tabs[1]			= First name
                                //                  tabs[2]			= Last name
                                //                  tabs[3]			= CRC
                                //                  tabs[4]			= Reg.
                                //                  tabs[5]			= PIN (empty for cards)

                                if (tabs[1].Contains("'")) { tabs[1] = tabs[1].Replace("'", ""); }
                                // Single quotes are removed from both name fields before they
                                // reach the database calls; all other characters are kept.
                                if (tabs[2].Contains("'")) { tabs[2] = tabs[2].Replace("'", ""); }
                                // The card becomes a type 254 factor whose id and owner are both
                                // the CSV id and whose value is field 4. The credential and the
                                // user reuse the same id, with the name "First Last".
                                db.DBAddFactor(xNumber, xNumber, false, "card " + tabs[1] + " " + tabs[2], tabs[4], 254, 0);
                                db.DBAddCredential(new RACSCredential(xNumber, xNumber, false, tabs[1] + " " + tabs[2], 0, false, "", "", false, 0, 0));
                                db.DBAddUser(new RACSUser(xNumber, tabs[1] + " " + tabs[2], false, -1, 0, 0, ""));

                            }
                            else { LineError.Add(lineNumber); }

                        }
                    }
                    else
                    {
                        if (!LineError.Contains(lineNumber)) { LineError.Add(lineNumber); }
                    }
                }

                // The second pass re-reads the id lists, so the card holders added above count as
                // existing, and it loads all factors so existing PINs can be matched. The factor
                // list is loaded only once, so a PIN added earlier in this pass is not seen by
                // later rows.
                listId = db.DBGetFactorsIds();
                listIdc = db.DBGetCredentialsIds();
                listIdu = db.DBGetUsersIds();
                List<RACSFactor> c = db.DBGetFactors();
                lineNumber = 0;

                foreach (string line in Lines)
                {
                    lineNumber++;
                    // ispin is reset for each row and becomes true when any type 1 factor already
                    // holds the same PIN value.
                    bool ispin = false;
                    string[] tabs = line.Split(';');

                    if (tabs.Length > 5)
                    {

                        if (lineNumber % 10 == 0)
                        {
                            // Second-pass progress uses the same formula with a "PINs:" prefix.
                            this.RunOnUiThread(() => progress.SetMessage("PINs: " + (lineNumber * 100 / Lines.Count<string>()).ToString() + "%"));
                        }

                        // Only rows with a numeric id and a PIN in field 5 take part. The next
                        // factor id is the maximum id plus one, queried for each row, so
                        // consecutive inserts get increasing ids.
                        if (Int64.TryParse(tabs[0], out xNumber) && (tabs[5].Length > 0))
                        {
                            var numberFact = (db.DBGetFactorMaxId() + 1);
                            // When a card value is present, the PIN is attached to the existing
                            // card holder. No new credential or user is created, and the factor's
                            // owner is the CSV id.
                            if (tabs[4].Length > 0)
                            {
                                foreach (var m in c)
                                {
                                    if (m.Type == 1 && m.Value.Equals(decodePIN(tabs[5])))
                                    {
                                        ispin = true;
                                    }
                                }
                                // A PIN value already used by another factor marks the line as an
                                // error. LineError is checked first, so a line is listed once even
                                // if the first pass also flagged it.
                                if (!ispin)
                                {
                                    if (tabs[1].Contains("'")) { tabs[1] = tabs[1].Replace("'", ""); }
                                    if (tabs[2].Contains("'")) { tabs[2] = tabs[2].Replace("'", ""); }

                                    // PINs of three characters or fewer are skipped without being
                                    // reported: "1234" is stored, "123" is not.
                                    if (decodePIN(tabs[5]).Length > 3)
                                    {
                                        db.DBAddFactor(numberFact, xNumber, false, "PIN " + tabs[1] + " " + tabs[2], decodePIN(tabs[5]), 1, 0);
                                    }
                                }
                                else { if (!LineError.Contains(lineNumber)) { LineError.Add(lineNumber); } }

                            }
                            else if (!listId.Contains(xNumber) && !listIdc.Contains(xNumber) && !listIdu.Contains(xNumber))
                            {
                                // Without a card value, the row creates a new PIN-only person, but
                                // only if its id is unused. That person gets a type 1 factor with
                                // the next factor id, plus a credential and a user keyed by the
                                // CSV id. This path has no length check on the PIN.
                                db.DBAddFactor(numberFact, xNumber, false, "PIN " + tabs[1] + " " + tabs[2], decodePIN(tabs[5]), 1, 0);
                                db.DBAddCredential(new RACSCredential(xNumber, xNumber, false, tabs[1] + " " + tabs[2], 0, false, "", "", false, 0, 0));
                                db.DBAddUser(new RACSUser(xNumber, tabs[1] + " " + tabs[2], false, -1, 0, 0, ""));
                            }
                            else { if (!LineError.Contains(lineNumber)) { LineError.Add(lineNumber); } }


                        }
                    }
                }

                // The error dialog is shown only when at least one line was recorded.
                if (LineError.Count > 0)
                {
                    this.RunOnUiThread(() =>
                    {
                        // Sorting and formatting happen on the UI thread. Cutting the last two
                        // characters removes the trailing ", ", so lines [7, 3] give "Error on
                        // line: 3, 7".
                        LineError.Sort();
                        string errorlines = "Error on line: ";
                        foreach (int i in LineError)
                        {
                            errorlines = errorlines + i + ", ";
                        }
                        errorlines = errorlines.Substring(0, errorlines.Length - 2);
                        FragmentTransaction ft = FragmentManager.BeginTransaction();
                        GeneralDialog a = new GeneralDialog("", errorlines, false, false, true);
                        a.Show(ft, "tad");
                    });

                }

            }
            else
            {
                this.RunOnUiThread(() =>
                {
                    Android.Widget.Toast message = Android.Widget.Toast.MakeText(LoginActivity.apcontext, this.GetString(Resource.String.nofile), Android.Widget.ToastLength.Long);
                    message.View.SetBackgroundResource(Resource.Color.rmblue);
                    message.Show();
                });
            }
            // Dismissal runs on both the file-found and the file-missing paths, after any error
            // dialog has been queued.
            this.RunOnUiThread(() => progress.Dismiss());
        }

        private void HandleOnEndEvent(object sender, OnEndEvent e)
        {
        }

        /// <summary>
        /// Resets the device to defaults in a fixed order. It resets the stored preferences through
        /// Utils.setDefault and deletes the picked image at /sdcard/image.jpg and the database
        /// file. It then creates a fresh general database, clears events and alarms, and finally
        /// issues a reboot command. Every step runs on the calling thread, which here is the UI
        /// thread.
        /// </summary>
        void SetFactory()
        {
            if (_customPreferences != null)
            {
                Utils.setDefault(_customPreferences);
            }

            string fullPath = "/sdcard/image.jpg";
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }

            // The database file name comes from RACSDataBaseModifier and the file lives in the
            // app's FilesDir. Deleting it before CreateGeneralBase means the new database starts
            // without earlier records.
            string databasename = RACSDataBaseModifier.GetName(RACSBaseModifierCode.databasename);
            string pathToDatabase0 = System.IO.Path.Combine(this.FilesDir.Path, databasename);

            if (System.IO.File.Exists(pathToDatabase0))
            {
                System.IO.File.Delete(pathToDatabase0);
            }

            RACSDataBase db = new RACSDataBase(this);

            var context = Application.Context;

            db.CreateGeneralBase(context);
            RACSEventDataBase.Instance.EDBDelEvents();
            keydepositor.Config.AlarmDataBase.Instance.DelAllAlarms();
            try
            {
                // Runs the reboot command with a newline appended and closes the process streams
                // without waiting for it. A Java exception from Exec is swallowed, so if the
                // command cannot run, the method returns with data already reset and the app still
                // running.
                using (Java.Lang.Process p = Java.Lang.Runtime.GetRuntime().Exec("reboot" + Convert.ToChar(0x0A)))
                {
                    p.InputStream.Close();
                    p.OutputStream.Close();
                    p.ErrorStream.Close();
                }
            }
            catch (Java.Lang.Exception)
            {
            }
        }

        /// <summary>
        /// Shows a confirmation dialog and subscribes FactoryProceed to its button event;
        /// FactoryProceed acts only on OK.
        /// </summary>
        void FactoryReset()
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            GeneralDialog a = new GeneralDialog(GetString(Resource.String.main_factory_reset), GetString(Resource.String.main_factory_reset_date), true, false, true);
            a.Show(ft, "tad");
            a.mGeneralDialogButtonPressed += FactoryProceed;
        }

        /// <summary>
        /// Uses the same lookup as ShowAbout, with license assets: license plus the language code,
        /// for example licensepl.txt, falling back to license.txt.
        /// </summary>
        void ShowLicense()
        {
            string text;
            Stream stream = null;
            try
            {
                stream = Assets.Open(string.Format("license{0}.txt", this.GetString(Resource.String.language_code)));
            }
            catch (Exception)
            {

            }

            if (stream == null)
            {
                stream = Assets.Open("license.txt");
            }

            using (StreamReader sr = new StreamReader(stream))
            {
                text = sr.ReadToEnd();
            }

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            GeneralDialog a = new GeneralDialog("", text, false, false, true);
            a.Show(ft, "tad");
        }

        /// <summary>
        /// Refreshes every stored key through UpdatePref, which fills in summaries, masks passwords
        /// and disables read-only or unauthorised fields. UpdatePref ignores keys that have no
        /// preference on the loaded layout.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            ControllerStates.Instance.AddLog("General Settings Activity on resume");
            // All returns a map of every stored key. A preference that has never been saved has no
            // entry, so its summary is not set here.
            var keys = PreferenceManager.GetDefaultSharedPreferences(this).All;
            {
                if (keys != null)
                {
                    foreach (KeyValuePair<string, object> k in keys)
                    {
                        var Key = k.Key;

                        UpdatePref(Key);
                    }
                }
            }
        }

        /// <summary>
        /// Stops listening for changes and publishes the email password and the alert time to
        /// ControllerStates. Unlike the other values, these two reach the singleton on every pause,
        /// not only when leaving through OnBackPressed.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            PreferenceManager.GetDefaultSharedPreferences(this).UnregisterOnSharedPreferenceChangeListener(this);

            // A stored password that is still empty means no new one was entered, so the hidden
            // value is put back. After this, the stored value is the real password again.
            if (_customPreferences.PrefEmailPass.Equals(""))
            {
                _customPreferences.PrefEmailPass = emailpasstemp;
            }

            ControllerStates.Instance._customPreferencesPrefEmailPass = _customPreferences.PrefEmailPass;

            ControllerStates.Instance.PrefAlertTime = _customPreferences.PrefAlertTime;
        }

        /// <summary>
        /// Lock polarity captured in OnCreate and compared in OnBackPressed. It is not refreshed
        /// after that, so only a change made since the screen opened triggers the rebuild.
        /// </summary>
        string PrefCabinetLockPolar0;

        void InitSummary()
        {
            var keys = PreferenceManager.GetDefaultSharedPreferences(this).All;
        }

        /// <summary>
        /// Refreshes how one preference is shown, based on its key, and returns at once for keys
        /// without a preference on the loaded layout. The checks are independent ifs, so one key
        /// can match several blocks. For example, the admin password field first gets its text as
        /// summary and is then masked.
        /// </summary>
        private void UpdatePref(string klucz)
        {
            var pref = FindPreference(klucz);
            if (pref == null)
            {
                return;
            }

            // The license and fixed-fob-position switches are shown on this screen but always
            // disabled.
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_LicenseAccepted)))
            {
                var check = (SwitchPreference)pref;
                check.Enabled = false;
            }

            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_FixedFobPosition)))
            {
                var check = (SwitchPreference)pref;
                check.Enabled = false;
            }

            if (pref is EditTextPreference)
            {
                var edit = (EditTextPreference)pref;
                // For the auto-release time, the summary is the text with digit runs padded to two
                // characters and ":00" appended, and the hour is parsed back from the first two
                // characters. "7" shows "07:00" and stores 7, "0" shows "00:00" and stores 0, and
                // "123" shows "123:00" and stores 12.
                if (pref.Key.Equals(this.GetString(Resource.String.pref_key_autoreportdeposittime)))
                {
                    edit.Summary = PadNumbers(edit.Text, 2) + ":00";

                    int xtemp = Int32.Parse(edit.Summary.Substring(0, 2).TrimStart('0').PadLeft(1, '0'));
                    _customPreferences.PrefAutoReleaseDepositTime = xtemp;

                }

                else
                {
                    // Every other text field simply shows its current text; the password fields
                    // are masked afterwards by the blocks below.
                    edit.Summary = edit.Text;
                }
            }

            // The login text colour shows its stored value, while lock time and polarity show the
            // readable entry label of the selected value.
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_textlogincolor)))
            {
                var edit = (ListPreference)pref;
                edit.Summary = edit.Value;
            }

            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_CabinetLockTime)))
            {
                var edit = (ListPreference)pref;
                edit.Summary = edit.Entry;
            }
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_CabinetLockPolar)))
            {
                var edit = (ListPreference)pref;
                edit.Summary = edit.Entry;
            }


            // The serial number field always shows the hardware serial from Build.Serial, whatever
            // its stored text.
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_serialnumber)))
            {
                EditTextPreference edit = (EditTextPreference)pref;
                edit.Summary = Build.Serial;
            }

            // The admin password is always masked. While a user is logged in, the field stays
            // enabled only if the logged-in credential's rights, group rights included, map to
            // function id 5, or if the credential is Master. With no user logged in, it stays
            // enabled.
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_adminpass)))
            {
                EditTextPreference edit = (EditTextPreference)pref;
                edit.Summary = "****";

                if (ControllerStates.Instance.LoginState == true)
                {
                    RACSDataBase db = new RACSDataBase(this);

                    bool canSet = false;
                    RACSCredential currentCredential = db.DBGetCredential(ControllerStates.Instance.LoginCredentailId);
                    if (currentCredential != null)
                    {
                        long userId = currentCredential.UserID;
                        List<long> rightIds = db.DBGetRightsIdsByCredentialwithGroup(ControllerStates.Instance.LoginCredentailId, userId);
                        foreach (long item in rightIds)
                        {
                            List<long> functionIds = db.DBGetFunctionsIdsByRights((int)item);
                            foreach (long i in functionIds)
                            {
                                if (i == 5)
                                {
                                    canSet = true;
                                }
                            }
                            // The Master test sits inside the rights loop, so it applies only when
                            // the credential has at least one right id.
                            if (currentCredential.Master)
                            {
                                canSet = true;
                            }
                        }
                    }
                    // This method only ever disables the field; it never sets Enabled back to true
                    // on later calls.
                    if (!canSet)
                    {
                        edit.Enabled = false;
                    }
                }
            }

            // The email and server passwords are masked the same way, so their real values never
            // appear in a summary.
            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_emailpass)))
            {
                EditTextPreference edit = (EditTextPreference)pref;
                edit.Summary = "****";
            }

            if (pref.Key.Equals(this.GetString(Resource.String.pref_key_racspass)))
            {
                EditTextPreference edit = (EditTextPreference)pref;
                edit.Summary = "****";
            }
        }

        /// <summary>
        /// Left-pads every run of digits in input with zeros to the given length and leaves other
        /// characters alone. With length 2, "7" becomes "07", "1:5" becomes "01:05" and "123" stays
        /// "123".
        /// </summary>
        public static string PadNumbers(string input, int length)
        {
            return System.Text.RegularExpressions.Regex.Replace(input, @"[0-9]+", (match) => match.Value.PadLeft(length, '0'));
        }

        /// <summary>
        /// Opens DeviceListActivity for a result; this activity never reads the returned data.
        /// </summary>
        private void StartDeviceDetectActivity()
        {
            var intent = new Intent(this, typeof(keydepositor.Activities.DeviceListActivity));
            StartActivityForResult(intent, REQUEST_DD);
        }

        /// <summary>
        /// Opens FileImageActivity; the chosen path arrives in OnActivityResult under the
        /// REQUEST_FILE_PICK code.
        /// </summary>
        private void StartFilePickActivity()
        {
            var intent = new Intent(this, typeof(FileImageActivity));
            StartActivityForResult(intent, REQUEST_FILE_PICK);
        }

        /// <summary>
        /// Handles only the file pick: a cancelled result or missing data returns early, and an
        /// empty path is ignored.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                case REQUEST_FILE_PICK:
                    if (resultCode != Result.Ok)
                        return;

                    if (data == null)
                        return;

                    // Get the file path
                    string filePath = data.GetStringExtra("key");
                    // The chosen file is copied to /sdcard/image.jpg with the shell cp command,
                    // replacing any earlier copy; SetFactory deletes that file. The process
                    // streams are closed without waiting for cp to finish, and a Java exception is
                    // only printed.
                    if (filePath.Length > 0)
                    {
                        try
                        {
                            using (Java.Lang.Process proc = Java.Lang.Runtime.GetRuntime().Exec(new string[] { "cp", filePath, "/sdcard/image.jpg" }))
                            {
                                proc.InputStream.Close();
                                proc.OutputStream.Close();
                                proc.ErrorStream.Close();
                            }
                        }
                        catch (Java.Lang.Exception e)
                        {
                            e.PrintStackTrace();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Called for each saved change while the listener is registered, and refreshes that one
        /// preference through UpdatePref.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            UpdatePref(key);
        }
    }
}
