using Android.Content;
using Android.Widget;

namespace keydepositor
{
    /// <summary>
    /// The login screen: the administrator password opens the settings; the PIN of a credential
    /// logs that credential in and opens the main screen.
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
            // A PIN factor (type 1) of a credential that is not deleted; a single-use PIN logs in once.
            RACSFactor factor = _database.FindFactor(text);
            RACSCredential credential = factor != null && factor.Type == 1 && !(factor.OneUse && factor.Used)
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
