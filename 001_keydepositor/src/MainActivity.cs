using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// The main screen after login. It offers the functions that the logged-in credential's rights
    /// grant and logs the credential out.
    /// </summary>
    [Activity(Label = "MainActivity")]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Set by a screen opened from here when it finishes, so this screen knows it returns
        /// from the settings.
        /// </summary>
        public static bool _backfromsettings;

        /// <summary>
        /// Who caused an event, stored as the event's source type.
        /// </summary>
        public enum USER
        {
            ADMIN
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MainActivityLayout);
            Open(Resource.Id.mainmenu_settings, typeof(SettingsActivity), 1001);
            Open(Resource.Id.eventimage, typeof(EventsReportsGeneralActivity), 1012);
            Open(Resource.Id.AllKeysStatusimage, typeof(EventsReportsGeneralActivity), 1012);
            Open(Resource.Id.imageViewRese, typeof(ReservationActivity), 1011);
            FindViewById<Button>(Resource.Id.laylogout).Click += delegate { OnBackPressed(); };
            FindViewById<Button>(Resource.Id.laygetkey).Click += delegate { GetKey(); };
            ShowFunctions();
        }

        void Open(int id, Type screen, int requestCode)
        {
            FindViewById<Button>(id).Click += delegate { StartActivityForResult(new Intent(this, screen), requestCode); };
        }

        /// <summary>
        /// Shows a function's button only when a right of the credential, its own or its user's
        /// groups', has that function (KeyDepoFunction).
        /// </summary>
        void ShowFunctions()
        {
            RACSDataBase db = LoginActivity._database;
            var functions = new List<long>();
            RACSCredential credential = db.DBGetCredential(ControllerStates.Instance.LoginCredentailId);
            if (credential != null)
                foreach (long right in db.DBGetRightsIdsByCredentialwithGroup(credential.ID, credential.UserID))
                    functions.AddRange(db.DBGetFunctionsIdsByRights(right));
            Show(Resource.Id.mainmenu_settings, functions.Contains((long)KeyDepoFunction.SettingsAccess));
            Show(Resource.Id.eventimage, functions.Contains((long)KeyDepoFunction.EventLogAccess));
            // A personal deposit has no keys: key status, reservations and taking a key are not
            // offered, as the web panel hides them.
            bool keys = !ControllerStates.Instance.PersonalDeposit;
            Show(Resource.Id.AllKeysStatusimage, keys && functions.Contains((long)KeyDepoFunction.KeyStatusAccess));
            Show(Resource.Id.imageViewRese, keys && functions.Contains((long)KeyDepoFunction.KeyReservationAccess));
            Show(Resource.Id.laygetkey, keys);
        }

        /// <summary>
        /// Lists in GetKeyDialog the keys named by the rules of the credential's rights.
        /// </summary>
        void GetKey()
        {
            RACSDataBase db = LoginActivity._database;
            var names = new List<string>();
            var ids = new List<long>();
            RACSCredential credential = db.DBGetCredential(ControllerStates.Instance.LoginCredentailId);
            if (credential != null)
                foreach (long right in db.DBGetRightsIdsByCredentialwithGroup(credential.ID, credential.UserID))
                    foreach (long rule in db.DBGetRulesIdsByRight(right))
                    {
                        RACSAccessDoorKeyFob fob = db.DBGetAccessDoorKeyFob(db.DBGetRule(rule).Location);
                        if (fob != null && !ids.Contains(fob.ID))
                        {
                            names.Add(fob.Name);
                            ids.Add(fob.ID);
                        }
                    }
            new GetKeyDialog(names, ids).Show(FragmentManager, "getkey");
        }

        void Show(int id, bool granted)
        {
            FindViewById(id).Visibility = granted ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The rights may have changed in the settings.
            if (_backfromsettings)
            {
                _backfromsettings = false;
                ShowFunctions();
            }
        }

        /// <summary>
        /// The back key and the logout button end the credential's login.
        /// </summary>
        public override void OnBackPressed()
        {
            ControllerStates.Instance.LoginState = false;
            ControllerStates.Instance.LoginCredentailId = 0;
            base.OnBackPressed();
        }
    }
}
