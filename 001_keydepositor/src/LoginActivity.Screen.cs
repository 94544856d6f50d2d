using System.Collections.Generic;
using Android.Content;
using Android.Widget;
using keydepositor.Controller;

namespace keydepositor
{
    /// <summary>
    /// The login screen: the administrator password opens the settings; the PIN of a credential, or
    /// its card on the reader, logs that credential in and opens the main screen.
    /// </summary>
    public partial class LoginActivity
    {
        EditText _pinEdit;

        void SetUpLogin()
        {
            _pinEdit = FindViewById<EditText>(Resource.Id.PinEditText);
            FindViewById<Button>(Resource.Id.buttonOK).Click += delegate { Login(_pinEdit.Text); };
        }

        void Login(string text)
        {
            _pinEdit.Text = "";
            if (string.IsNullOrEmpty(text))
            {
                ShowLoginError(Resource.String.login_alert_message_empty_field);
                return;
            }
            // The administrator password is no credential: LoginState stays false.
            if (text.Equals(_customPreferences.AdminPassword))
            {
                StartActivityForResult(new Intent(this, typeof(SettingsActivity)), 1001);
                return;
            }
            LoginWith(_database.FindFactor(text), 1);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // While the login screen is in front, a card on the reader logs its credential in.
            ControllerStates.Instance.mControllerStatesCDIEvent += HandleOnCard;
        }

        protected override void OnPause()
        {
            base.OnPause();
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCard;
        }

        /// <summary>
        /// The reader gives the card as hex text without leading zeros, the form a card factor
        /// (type 254) is stored in.
        /// </summary>
        void HandleOnCard(object sender, ControllerStatesCDIEvent e)
        {
            RunOnUiThread(() => LoginWith(_database.FindFactor(e.Value.ToUpper()), 254));
        }

        /// <summary>
        /// A factor of the given type (1 PIN, 254 card) of a credential that is not deleted logs that
        /// credential in; a single-use factor logs in once.
        /// </summary>
        void LoginWith(RACSFactor factor, int type)
        {
            RACSCredential credential = factor != null && factor.Type == type && !(factor.OneUse && factor.Used)
                ? _database.DBGetCredential(factor.CredentialID) : null;
            if (credential == null || credential.Deleted)
            {
                ShowLoginError(Resource.String.login_alert_message_wrong_credentials);
                return;
            }
            if (factor.OneUse)
                _database.DBSetFactorUsed(factor.ID, true);
            ControllerStates.Instance.LoginState = true;
            ControllerStates.Instance.LoginCredentailId = credential.ID;
            // In a personal deposit the login opens the user's boxes: in ToolBox mode those of the
            // user-box table, in the others the user's own box (UserRCCSettingsActivity.Save).
            if (ControllerStates.Instance.PersonalDeposit)
                ControllerStates.Instance.OpenBoxes(BoxControllerStates.Instance.RCC512mode == (int)RCC512mode.ToolBox
                    ? _database.DBGetBoxByUser(credential.UserID) ?? new List<long>()
                    : new List<long> { _database.DBGetUser(credential.UserID)?.BoxId ?? -1 });
            StartActivityForResult(new Intent(this, typeof(MainActivity)), 1010);
        }

        void ShowLoginError(int message)
        {
            Toast errorMessage = Toast.MakeText(this, GetString(message), ToastLength.Long);
            errorMessage.View.SetBackgroundResource(Resource.Drawable.ToastDisplayRed);
            errorMessage.Show();
        }
    }
}
