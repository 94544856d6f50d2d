/*
 * Builds the device's settings hub. OnCreate picks one of two layouts depending on whether
 * ControllerStates reports personal-deposit mode, then wires each row to a sub-activity. When the
 * RACS5 preference is on, several rows are guarded by a check for a service file on USB or
 * /sdcard. Values edited here live in CustomPreferences and reach the shared ControllerStates
 * singleton only when OnBackPressed copies them across, after which the activity either closes or
 * shows a restart prompt. The options menu launches system screens and external apps, shows text
 * dialogs built from assets or licence counters, and exports or imports the database file through
 * shell commands.
 */
namespace keydepositor
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    using System.IO;


    using Dratara.Ma.Core.Preferences;

    using Java.Lang;

    using keydepositor.Activities;


    using Exception = Java.Lang.Exception;

    [Activity(Label = "SettingsActivity", Theme = "@style/MainTheme")]
    public class SettingsActivity : Activity
    {
        /// <summary>
        /// Created in OnCreate before any click handler is attached. The gated handlers,
        /// ToggleOfice, RefreshOffice and OnBackPressed all read it, so it has to exist before any
        /// of them run.
        /// </summary>
        CustomPreferences _customPreferences;

        /// <summary>
        /// Assigned only in the non-personal branch of OnCreate. RefreshOffice, which sets its
        /// image, is reached only from that branch and from the office row's handler.
        /// </summary>
        ImageView _officeImage;

        /// <summary>
        /// Looked up only with the non-personal layout and GeneralPurpose set, where the row label
        /// is replaced with txt_access_point.
        /// </summary>
        TextView _textViewAccessPointKeyFob;

        /// <summary>
        /// Root of removable media for the service-file checks, ExportDatabase and ImportDatabase.
        /// OnCreate may replace this default before any of those can run.
        /// </summary>
        string usbpath = "/storage/usbdisk";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When Utils.ismd70 is false the other mount point is used. This runs before handlers
            // are attached, and every reader of usbpath runs later on user action, so they all see
            // the final value.
            if (Utils.ismd70 == false)
                usbpath = "/mnt/usb_storage/USB_DISK0/udisk0";
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            ControllerStates.Instance.AddLog("Settings Activity on create");

            // The two layouts carry different rows, so later lookups are split by the same flag.
            // Personal-only ids such as layoutCBoxServicePersonal are searched only under
            // SettingsPersonal. The office, schedule, access-rule and key-fob rows are searched
            // only under Settings. Rows found in both, such as general settings, report and about,
            // are wired unconditionally.
            if (!ControllerStates.Instance.PersonalDeposit)
                SetContentView(Resource.Layout.Settings);
            else
                SetContentView(Resource.Layout.SettingsPersonal);
            Title = GetString(Resource.String.settings_activity_title);

            // Marks the machine as being in settings in the shared state; OnBackPressed resets it
            // to an empty string.
            ControllerStates.Instance.CurrentMachineState = "settings";

            // Wraps SharedPreferences for this activity, so toggles made here are stored before
            // OnBackPressed pushes them into ControllerStates.
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));

            // General settings open in both layouts with no gate and no request code.
            FindViewById<LinearLayout>(Resource.Id.layoutGeneralSettings).Click += delegate
                {
                    StartActivity(new Intent(this.ApplicationContext, typeof(GeneralSettingsActivity)));
                };

            if (!ControllerStates.Instance.PersonalDeposit)
            {
                if (ControllerStates.Instance.GeneralPurpose)
                {
                    // Only the label text is changed; the row keeps the same handler as in the
                    // other mode.
                    _textViewAccessPointKeyFob = FindViewById<TextView>(Resource.Id.textViewAccessPointKeyFob);
                    _textViewAccessPointKeyFob.Text = GetString(Resource.String.txt_access_point);
                }
                FindViewById<LinearLayout>(Resource.Id.layoutCredentialUserSettings).Click += delegate
                    {
                        // With PrefRACS5Enable off, the sub-screen opens directly. With it on, the
                        // screen opens only if a file named service.txt exists under usbpath or
                        // under /sdcard. For example, with no USB stick but /sdcard/service.txt
                        // present, the second File.Exists is true and the activity starts.
                        // Otherwise a red toast with msg_error_access_rights is shown and nothing
                        // is launched. The factory, access-rule, schedule and key-fob handlers
                        // repeat this check.
                        if (!_customPreferences.PrefRACS5Enable)
                        {
                            StartActivityForResult(new Intent(this.ApplicationContext, typeof(CredentialUserSettingsActivity)), 1003);
                        }
                        else
                        {

                            string pathsd1 = System.IO.Path.Combine(usbpath, "service.txt");
                            string pathsd3 = System.IO.Path.Combine("/sdcard", "service.txt");

                            if (File.Exists(pathsd1) || File.Exists(pathsd3))
                            {
                                StartActivityForResult(new Intent(this.ApplicationContext, typeof(CredentialUserSettingsActivity)), 1003);
                            }
                            else
                            {
                                Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_access_rights), ToastLength.Long);
                                errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                                errorMessage.Show();
                            }

                        }

                    };
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.layoutCredentialUserSettings).Click += delegate
                    {
                        // In personal mode the same row opens a different user screen, with no
                        // service-file check.
                        StartActivityForResult(new Intent(this.ApplicationContext, typeof(UserRCCSettingsActivity)), 1003);
                    };
            }
            if (ControllerStates.Instance.PersonalDeposit)
            {
                // Box service and box groups both use request code 1013.
                FindViewById<LinearLayout>(Resource.Id.layoutCBoxServicePersonal).Click += delegate
                    {
                        StartActivityForResult(new Intent(this.ApplicationContext, typeof(keydepositor.Activities.BoxServiceActivity)), 1013);
                    };
                var boxgroups = FindViewById<LinearLayout>(Resource.Id.layoutBoxGroupsPersonal);

                // RCC512mode 1 hides the box-groups row. Invisible keeps its space in the layout,
                // so the remaining rows do not shift. The click handler below is attached either
                // way.
                if (keydepositor.Controller.BoxControllerStates.Instance.RCC512mode == 1)
                {
                    boxgroups.Visibility = ViewStates.Invisible;
                }
                boxgroups.Click += delegate
                {
                    StartActivityForResult(new Intent(this.ApplicationContext, typeof(BoxGroupActivity)), 1013);
                };
            }
            // Factory settings use the same service-file gate as the credential row, and this row
            // is wired in both layouts.
            FindViewById<LinearLayout>(Resource.Id.layoutFoctorySettings).Click += delegate
                {
                    if (!_customPreferences.PrefRACS5Enable)
                    {
                        StartActivityForResult(new Intent(this.ApplicationContext, typeof(FactorSettingsActivity)), 1003);
                    }
                    else
                    {

                        string pathusb = System.IO.Path.Combine(usbpath, "service.txt");
                        string pathsdcard = System.IO.Path.Combine("/sdcard", "service.txt");

                        if (File.Exists(pathusb) || File.Exists(pathsdcard))
                        {
                            StartActivityForResult(new Intent(this.ApplicationContext, typeof(FactorSettingsActivity)), 1003);
                        }
                        else
                        {
                            Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_access_rights), ToastLength.Long);
                            errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                            errorMessage.Show();
                        }

                    }


                };



            // Looked up in both layouts, but given a handler only in the non-personal one.
            var rightAccessRule = FindViewById<LinearLayout>(Resource.Id.layoutRightAccessRuleSettings);
            if (!ControllerStates.Instance.PersonalDeposit)
            {
                rightAccessRule.Click += delegate
                    {
                        if (!_customPreferences.PrefRACS5Enable)
                        {
                            StartActivityForResult(new Intent(this.ApplicationContext, typeof(RightAccessRuleSettingsActivity)), 1003);
                        }
                        else
                        {

                            string pathusb = System.IO.Path.Combine(usbpath, "service.txt");
                            string pathsdcard = System.IO.Path.Combine("/sdcard", "service.txt");

                            if (File.Exists(pathusb) || File.Exists(pathsdcard))
                            {
                                StartActivityForResult(new Intent(this.ApplicationContext, typeof(RightAccessRuleSettingsActivity)), 1003);
                            }
                            else
                            {
                                Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_access_rights), ToastLength.Long);
                                errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                                errorMessage.Show();
                            }

                        }

                    };

                var schedule = FindViewById<LinearLayout>(Resource.Id.layoutScheduleSettings);

                // Same gate as the other rows, but launched with request code 1006 instead of
                // 1003.
                schedule.Click += delegate
                {
                    if (!_customPreferences.PrefRACS5Enable)
                    {
                        StartActivityForResult(new Intent(this.ApplicationContext, typeof(ScheduleSettingsActivity)), 1006);
                    }
                    else
                    {

                        string pathusb = System.IO.Path.Combine(usbpath, "service.txt");
                        string pathsdcard = System.IO.Path.Combine("/sdcard", "service.txt");

                        if (File.Exists(pathusb) || File.Exists(pathsdcard))
                        {
                            StartActivityForResult(new Intent(this.ApplicationContext, typeof(ScheduleSettingsActivity)), 1006);
                        }

                        else
                        {
                            Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_access_rights), ToastLength.Long);
                            errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                            errorMessage.Show();
                        }

                    }


                };


            }

            if (!ControllerStates.Instance.PersonalDeposit)
            {
                FindViewById<LinearLayout>(Resource.Id.layoutAccessDoorKeyFobSettings).Click += delegate
                    {
                        // Two conditions apply in order. The administrator login (LoginState) is
                        // checked first, and only if it holds does the service-file gate run.
                        // Without a login the user gets msg_error_login_administartor and the
                        // service file is never looked at.
                        if (ControllerStates.Instance.LoginState)
                        {
                            if (!_customPreferences.PrefRACS5Enable)
                            {
                                StartActivityForResult(new Intent(this.ApplicationContext, typeof(AcessDoorKeyFobActivity)), 1008);
                            }
                            else
                            {

                                string pathusb = System.IO.Path.Combine(usbpath, "service.txt");
                                string pathsdcard = System.IO.Path.Combine("/sdcard", "service.txt");

                                if (File.Exists(pathusb) || File.Exists(pathsdcard))
                                {
                                    StartActivityForResult(new Intent(this.ApplicationContext, typeof(AcessDoorKeyFobActivity)), 1008);
                                }
                                else
                                {
                                    Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_access_rights), ToastLength.Long);
                                    errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                                    errorMessage.Show();
                                }

                            }

                        }
                        else
                        {


                            Toast errorMessage = Toast.MakeText(this, GetString(Resource.String.msg_error_login_administartor), ToastLength.Long);
                            errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                            errorMessage.Show();
                        }
                    };
            }

            FindViewById<LinearLayout>(Resource.Id.layoutReport).Click += delegate
                {
                    // Opened through the Type overload, so no result comes back to this activity.
                    this.StartActivity(typeof(ReportActivity));
                };

            if (!ControllerStates.Instance.PersonalDeposit)
            {
                // Must be assigned before the RefreshOffice call below, which sets its image.
                _officeImage = FindViewById<ImageView>(Resource.Id.imageOfficeMode);
                FindViewById<LinearLayout>(Resource.Id.layoutOfficeMode).Click += delegate
                    {
                        ToggleOfice();
                    };
                // Called once here so the icon shows the stored office-mode value as soon as the
                // screen opens.
                RefreshOffice();
            }

            // The about row opens PDFActivity in both layouts.
            FindViewById<LinearLayout>(Resource.Id.layoutAbout).Click += delegate
                {
                    this.StartActivity(typeof(PDFActivity));
                };

        }


        /// <summary>
        /// Copies office mode, fast return and fob identification from preferences into
        /// ControllerStates and sets MainActivity._backfromsettings, so changes made here and in
        /// sub-screens take effect on leaving. This state update happens before the language check,
        /// so it applies even when the restart dialog is shown instead of closing.
        /// </summary>
        public override void OnBackPressed()
        {
            // Utils.connact is reset to 0 on every exit from settings, including the path that
            // ends in the restart prompt.
            Utils.connact = 0;
            ControllerStates.Instance.LoginWithOffice = _customPreferences.PrefOfficeMode;
            ControllerStates.Instance.CurrentMachineState = "";
            ControllerStates.Instance.FastReturnMode = _customPreferences.PrefFastReturn;
            ControllerStates.Instance.FobIdentification = _customPreferences.PrefFobIdentification;
            MainActivity._backfromsettings = true;

            // When ControllerStates.Instance.lang differs from the ApplicationLanguageEnUS
            // resource string, base.OnBackPressed is not called and the activity stays open behind
            // a restart prompt. Otherwise the normal back behaviour finishes it.
            if (!ControllerStates.Instance.lang.Equals(GetString(Resource.String.ApplicationLanguageEnUS)))
            {
                LangReboot();
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Shows the restart confirmation through a fragment transaction and routes its button
        /// result to LangRebootProceed.
        /// </summary>
        void LangReboot()
        {
            var ft = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog(GetString(Resource.String.msg_restart_confirm_title), GetString(Resource.String.msg_restart_confirm_body), false, false, true);
            dialog.Show(ft, "tad");
            dialog.mGeneralDialogButtonPressed += this.LangRebootProceed;
        }

        /// <summary>
        /// Reboots the device when the restart is confirmed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void LangRebootProceed(object sender, GeneralDialogButtonPressed e)
        {
            // Only the Ok status acts. Any other button leaves the settings screen open with
            // nothing further done.
            if (e.Status == (int)GeneralDialog.MsgBoxDlgButton.Ok)
            {
                try
                {
                    // Runs reboot as a child process and closes its three streams at once without
                    // reading output. The catch clause takes Java.Lang.Exception because of the
                    // alias at the top of the file, so a failed Exec leaves the app running with
                    // no message.
                    using (var p = Java.Lang.Runtime.GetRuntime().Exec("reboot\n"))
                    {
                        p.InputStream.Close();
                        p.OutputStream.Close();
                        p.ErrorStream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Inflates SettingsMenu, the source of the item ids handled in OnOptionsItemSelected.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.SettingsMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }



        /// <summary>
        /// Each known id runs its action, then control still falls through to the base
        /// implementation, whose result is returned for every item, known or not.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action-bar up arrow enabled in OnCreate arrives as Android.Resource.Id.Home.
                // It is treated as back, including the preference copy and the possible restart
                // prompt.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.menu_system_settings:
                    StartSystemSettings();
                    break;
                case Resource.Id.menu_exit:
                    StartSystemLauncher();
                    break;
                case Resource.Id.menu_md70_settings:
                    StartMD70Settings();
                    break;
                case Resource.Id.menu_file_explorer:
                    StartFileExplorer();
                    break;
                case Resource.Id.action_about:
                    ShowAbout();
                    break;
                case Resource.Id.action_license:
                    ShowLicense();
                    break;
                case Resource.Id.action_license_file:
                    ShowLicenseFile();
                    break;
                case Resource.Id.menu_export_database:
                    ExportDatabase();
                    break;
                case Resource.Id.menu_import_database:
                    ImportDatabase0();
                    break;
                case Resource.Id.menu_teamviewer:
                    StartTeamViever();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Flips the stored office-mode preference and repaints the icon.
        /// ControllerStates.LoginWithOffice picks up the new value only in OnBackPressed.
        /// </summary>
        void ToggleOfice()
        {
            _customPreferences.PrefOfficeMode = !_customPreferences.PrefOfficeMode;
            RefreshOffice();
        }

        bool fullUI = true;

        /// <summary>
        /// Chooses YesImage or NoImage from PrefOfficeMode. It relies on _officeImage, which is set
        /// only in non-personal mode, the only mode from which this is called.
        /// </summary>
        void RefreshOffice()
        {
            if (_customPreferences.PrefOfficeMode)
            {
                int resID = Resource.Drawable.YesImage;

                _officeImage.SetImageResource(resID);
            }
            else
            {
                int resID1 = Resource.Drawable.NoImage;
                _officeImage.SetImageResource(resID1);

            }
        }

        void Restart()
        {
            Finish();
        }

        void StartSystemSettings()
        {
            // Opens the platform settings screen through the standard Settings action.
            var intent = new Intent(Android.Provider.Settings.ActionSettings);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Launches an external settings activity named by explicit package and class. If that
        /// component is not installed, StartActivity throws ActivityNotFoundException, the empty
        /// catch absorbs it, and the menu item does nothing.
        /// </summary>
        void StartMD70Settings()
        {
            try
            {
                var intent = new Intent(Intent.ActionMain);
                intent.SetComponent(new ComponentName(
                    "pl.dratara.md70.settings",
                    "pl.dratara.md70settings.SettingsActivity"));
                this.StartActivity(intent);
            }
            catch { }
        }

        /// <summary>
        /// Same explicit-component launch for another third-party app, except that a failure is
        /// written to the console instead of being silent.
        /// </summary>
        void StartTeamViever()
        {
            try
            {
                var intent = new Intent(Intent.ActionMain);
                intent.SetComponent(new ComponentName(
                    "com.anydesk.anydeskandroid.custom",
                      "com.anydesk.anydeskandroid.gui.activity.MainActivity"));
                this.StartActivity(intent);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Same explicit-component launch for a file browser; failures are silent.
        /// </summary>
        void StartFileExplorer()
        {
            try
            {
                var intent = new Intent(Intent.ActionMain);
                intent.SetComponent(new ComponentName(
                    "com.dnielfe.manager",
                    "com.dnielfe.manager.BrowserActivity"));
                this.StartActivity(intent);
            }
            catch { }
        }

        /// <summary>
        /// Sends the custom broadcast with extra settime=killRKDs first, then starts the home
        /// screen through ActionMain with CategoryHome. The broadcast is dispatched before the
        /// launcher intent is started.
        /// </summary>
        void StartSystemLauncher()
        {
            Intent intent = new Intent();
            intent.SetAction("pl.dratara.RACS4NET.Broad0");
            intent.PutExtra("settime", "killRKDs");
            SendBroadcast(intent);

            Intent intent1 = new Intent(Intent.ActionMain);
            intent1.AddCategory(Intent.CategoryHome);
            this.StartActivity(intent1);
        }

        /// <summary>
        /// Builds a licence summary and shows it in a GeneralDialog. Each counter above zero
        /// becomes "&lt;n&gt; modules", and zero or less leaves "disable". The cabinet line is
        /// filled only in personal mode and is otherwise empty.
        /// </summary>
        void ShowLicenseFile()
        {
            string sd = "disable";
            string card = "disable";
            string cabinet = "";
            if (ControllerStates.Instance.LicencseRACS > 0)
            {
                // card comes from LicencseRACS and is printed under msg_modules_licence_type. sd
                // comes from LicencseWWW and goes under msg_about_licence_type.
                card = ControllerStates.Instance.LicencseRACS + " modules";
            }
            if (ControllerStates.Instance.LicencseWWW > 0)
            {
                sd = ControllerStates.Instance.LicencseWWW + " modules";

            }
            if (ControllerStates.Instance.PersonalDeposit)
            {
                cabinet = keydepositor.Controller.BoxControllerStates.Instance.LicencseCabinet.ToString() + " cabinets";

            }
            // The mode line reflects FobFixedId in the normal layout and RCC512mode in personal
            // mode.
            string mode = "Mode: \r\n\t";

            if (!ControllerStates.Instance.PersonalDeposit)
            {
                if (ControllerStates.Instance.FobFixedId)
                {
                    mode += "Fixed fob position";

                }
                else
                {
                    mode += "Any fob position";
                }
            }

            else
            {
                // Values 0 to 4 each append one resource string. Value 0 is further split by
                // PoolNegative and value 4 by RCC512Paczkomatmode. Any other value leaves the text
                // as "Mode: " plus the line break and tab.
                int rcc512mode = keydepositor.Controller.BoxControllerStates.Instance.RCC512mode;
                if (rcc512mode == 0)
                {
                    if (!keydepositor.Controller.BoxControllerStates.Instance.PoolNegative)
                    {
                        mode += GetString(Resource.String.msg_pool_mode_RCC512_0);
                    }
                    else
                    {
                        mode += GetString(Resource.String.msg_pool_negative_mode_RCC512_0);
                    }

                }
                if (rcc512mode == 1)
                {
                    mode += GetString(Resource.String.msg_pool_mode_RCC512_1);
                }
                if (rcc512mode == 2)
                {
                    mode += GetString(Resource.String.msg_pool_mode_RCC512_2);
                }
                if (rcc512mode == 3)
                {
                    mode += GetString(Resource.String.msg_pool_mode_RCC512_3);
                }
                if (rcc512mode == 4)
                {
                    if (!keydepositor.Controller.BoxControllerStates.Instance.RCC512Paczkomatmode)
                    {
                        mode += GetString(Resource.String.msg_pool_mode_RCC512_4_0);
                    }
                    else
                    {
                        mode += GetString(Resource.String.msg_pool_mode_RCC512_4_1);
                    }

                }


            }
            // Worked example: LicencseWWW 2, LicencseRACS 0, not personal, FobFixedId true. This
            // gives the licence title, "\r\n\t2 modules", a blank line, the modules title,
            // "\r\n\tdisable", a blank line, the cabinet title, "\r\n\t" with nothing after it, a
            // blank line, then "Mode: \r\n\tFixed fob position".
            string message = GetString(Resource.String.msg_about_licence_type) + "\r\n\t" + sd + "\r\n\r\n" +
                GetString(Resource.String.msg_modules_licence_type) + "\r\n\t" + card + "\r\n\r\n" +
                GetString(Resource.String.msg_fob_cabinet_mode) + "\r\n\t" + cabinet + "\r\n\r\n" + mode;

            FragmentTransaction ft = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog(GetString(Resource.String.msg_licence_file_title), message, false, false, true);
            dialog.Show(ft, "tad");
        }

        /// <summary>
        /// Reads the about text from app assets and shows it in a dialog with an empty title.
        /// </summary>
        void ShowAbout()
        {
            string about;

            Stream aboutStream = null;
            try
            {
                // Tries a language-specific asset first, named "about", plus the
                // ApplicationLanguageEnUS resource value, plus ".txt". If opening throws,
                // aboutStream stays null and the plain about.txt below is opened instead.
                aboutStream = Assets.Open($"about{GetString(Resource.String.ApplicationLanguageEnUS)}.txt");
            }
            catch (System.Exception)
            {

            }

            if (aboutStream == null)
                aboutStream = Assets.Open($"about.txt");
            // Disposing the StreamReader after ReadToEnd also closes the asset stream.
            using (var reader = new StreamReader(aboutStream))
            {
                about = reader.ReadToEnd();
            }
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog(string.Empty, about, false, false, true);
            dialog.Show(ft, "tad");
        }

        /// <summary>
        /// Same two-step asset lookup as ShowAbout, for the license text; here the failed
        /// language-specific open is logged to the console.
        /// </summary>
        void ShowLicense()
        {
            string licencetxt;

            Stream licenceStream = null;
            try
            {
                licenceStream = Assets.Open($"license{GetString(Resource.String.ApplicationLanguageEnUS)}.txt");
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e.ToString());
            }

            if (licenceStream == null)
                licenceStream = Assets.Open($"license.txt");
            using (var reader = new StreamReader(licenceStream))
            {
                licencetxt = reader.ReadToEnd();
            }
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog(string.Empty, licencetxt, false, false, true);
            dialog.Show(ft, "tad");
        }

        /// <summary>
        /// Does nothing unless the database named by RACSDataBaseModifier exists in the app's files
        /// directory. It then tries a copy to USB, falls back to /sdcard, and reports the outcome
        /// through toasts built on LoginActivity.apcontext.
        /// </summary>
        void ExportDatabase()
        {

            string database = RACSDataBaseModifier.GetName(RACSBaseModifierCode.databasename);
            if (File.Exists(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.Path, database)))
            {
                bool exportOK = false;
                bool exportOK0 = false;
                try
                {
                    // The copy goes to usbpath under RKDdb_, a 14-digit local timestamp in
                    // yyyyMMddHHmmss form, and .db. Exports made in different seconds therefore
                    // get distinct names and do not overwrite each other.
                    var p = Java.Lang.Runtime.GetRuntime().Exec("cp /data/data/pl.dratara.keydepositor/files/RACS.db " + usbpath + "/RKDdb_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db\n");

                    using (p)
                    {
                        p.InputStream.Close();
                        p.OutputStream.Close();
                        p.ErrorStream.Close();
                        // The streams are closed first, then WaitFor blocks this thread until cp
                        // exits. Only exit code 0 counts as success, and that result decides
                        // whether the /sdcard fallback runs.
                        exportOK = p.WaitFor() == 0;
                    }
                    // Runs chmod 660 on the app's RACS.db path, giving read and write to owner and
                    // group only.
                    using (var p1 = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACS.db \n"))
                    {
                        p1.InputStream.Close();
                        p1.OutputStream.Close();
                        p1.ErrorStream.Close();
                    }
                    if (exportOK)
                    {
                        Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_export_ok), ToastLength.Long);
                        errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                        errorMessage.Show();
                    }
                }
                catch (System.Exception)
                {
                }
                // Runs when the USB copy returned a non-zero code or threw. The same file is
                // copied to /sdcard with the same timestamped name pattern.
                if (!exportOK)
                {
                    try
                    {
                        using (var p4 = Java.Lang.Runtime.GetRuntime().Exec("cp /data/data/pl.dratara.keydepositor/files/RACS.db /sdcard/RKDdb_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db\n"))
                        {
                            p4.InputStream.Close();
                            p4.OutputStream.Close();
                            p4.ErrorStream.Close();
                        }
                        using (var p2 = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACS.db \n"))
                        {
                            p2.InputStream.Close();
                            p2.OutputStream.Close();
                            p2.ErrorStream.Close();
                        }
                        // On this path success is recorded once both processes have been started
                        // and their streams closed. No exit code is read, so only an exception
                        // from Exec leads to the error toast below.
                        exportOK0 = true;
                        Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_export_ok1), ToastLength.Long);
                        errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                        errorMessage.Show();
                    }
                    catch (System.Exception)
                    {
                    }

                }
                // Reached only when the USB copy did not succeed and the fallback threw before
                // setting exportOK0.
                if (!exportOK && !exportOK0)
                {
                    Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_export_error0), ToastLength.Long);
                    errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                    errorMessage.Show();


                }
            }
        }

        /// <summary>
        /// Asks for confirmation in a dialog that cannot be cancelled with back or an outside
        /// touch. Only the positive button calls ImportDatabase; the negative one does nothing.
        /// </summary>
        void ImportDatabase0()
        {
            AlertDialog.Builder builder1 = new AlertDialog.Builder(this);
            builder1.SetMessage(GetString(Resource.String.msg_database_import_alert));
            builder1.SetCancelable(false);
            builder1.SetPositiveButton(GetString(Resource.String.msg_yes), delegate { ImportDatabase(); });
            builder1.SetNegativeButton(GetString(Resource.String.msg_no), delegate { });
            builder1.Show();
        }

        /// <summary>
        /// Restores the database from a file named RKDdb.db on removable media. The USB file is
        /// used when both exist, and /sdcard only when the USB file is missing. Toasts are posted
        /// through RunOnUiThread.
        /// </summary>
        void ImportDatabase()
        {
            string database = RACSDataBaseModifier.GetName(RACSBaseModifierCode.databasename);
            string path = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.Path, database);
            string usbpath0 = System.IO.Path.Combine(usbpath, "RKDdb.db");
            string sdpath0 = System.IO.Path.Combine("/sdcard", "RKDdb.db");
            bool dbFilesExists = File.Exists(path);
            // With no source file the existing database is left untouched, and the method returns
            // after the error toast.
            if (!File.Exists(usbpath0) && !File.Exists(sdpath0))
            {
                RunOnUiThread(() =>
                {
                    Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_import_error0), ToastLength.Long);
                    errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                    errorMessage.Show();
                });
                return;
            }
            if (File.Exists(usbpath0))
            {

                // The existing file is removed before copying. A failed rm is ignored and the copy
                // still runs.
                if (dbFilesExists)
                {
                    try
                    {
                        using (var remove = Java.Lang.Runtime.GetRuntime().Exec("rm /data/data/pl.dratara.keydepositor/files/RACS.db\n"))
                        {
                            remove.InputStream.Close();
                            remove.OutputStream.Close();
                            remove.ErrorStream.Close();
                        }
                    }
                    catch (System.Exception)
                    {

                    }
                }
                try
                {
                    // Copies RKDdb.db from usbpath over the app's RACS.db, then runs chmod 660 on
                    // it. Unlike the USB export, neither process is waited on, so the success
                    // toast follows as soon as both have been started.
                    using (var process = Java.Lang.Runtime.GetRuntime().Exec("cp " + usbpath + "/RKDdb.db /data/data/pl.dratara.keydepositor/files/RACS.db\n"))
                    {
                        process.InputStream.Close();
                        process.OutputStream.Close();
                        process.ErrorStream.Close();
                    }
                    using (var p1 = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACS.db \n"))
                    {
                        p1.InputStream.Close();
                        p1.OutputStream.Close();
                        p1.ErrorStream.Close();
                    }
                    RunOnUiThread(() =>
                    {
                        Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_import_ok), ToastLength.Long);
                        errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                        errorMessage.Show();
                    });
                }
                catch (System.Exception)
                {
                }
            }
            else if (File.Exists(sdpath0))
            {
                // Same remove-then-copy sequence with /sdcard as the source. Success shows
                // msg_database_import_ok1, a different message resource from the USB path.
                if (dbFilesExists)
                {
                    try
                    {
                        using (var p4 = Java.Lang.Runtime.GetRuntime().Exec("rm /data/data/pl.dratara.keydepositor/files/RACS.db\n"))
                        {
                            p4.InputStream.Close();
                            p4.OutputStream.Close();
                            p4.ErrorStream.Close();
                        }
                    }
                    catch (System.Exception)
                    {

                    }
                }
                try
                {
                    using (var p5 = Java.Lang.Runtime.GetRuntime().Exec("cp /sdcard/RKDdb.db /data/data/pl.dratara.keydepositor/files/RACS.db\n"))
                    {
                        p5.InputStream.Close();
                        p5.OutputStream.Close();
                        p5.ErrorStream.Close();
                    }
                    using (var p2 = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACS.db \n"))
                    {
                        p2.InputStream.Close();
                        p2.OutputStream.Close();
                        p2.ErrorStream.Close();
                    }
                    RunOnUiThread(() =>
                    {
                        Toast errorMessage = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msg_database_import_ok1), ToastLength.Long);
                        errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
                        errorMessage.Show();

                    });
                }
                catch (System.Exception)
                {
                }
            }
        }

    }


}
