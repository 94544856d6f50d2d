/*
 * Three dialog fragments for the setup wizard, each of which inflates its layout in OnCreateView,
 * wires its click handlers and closes itself on OK. WizardAdmin writes a linked chain of database
 * records for an administrator (user, credential, right, right-to-function links and a PIN factor)
 * and then raises an event. WorkModeDepositDialog keeps its mode check boxes acting as a single
 * choice and writes the chosen mode both to stored preferences and to the shared
 * BoxControllerStates instance; two of the modes also add a temporary user. WorkModeRKDDialog
 * copies its option boxes into preferences and into ControllerStates. All database and preference
 * objects are built from LoginActivity.apcontext.
 */
using Android.App;
using Android.Widget;

namespace keydepositor.Activities
{
    /// <summary>
    /// Event data carrying one flag; WizardAdmin raises it with true only after every administrator
    /// record has been written.
    /// </summary>
    public class AdminDialogOK : System.EventArgs
    {
        private bool mOK = false;

        public bool OK
        {
            get { return mOK; }
            set { mOK = value; }
        }

        public AdminDialogOK(bool ok)
        {
            OK = ok;
        }
    }

    /// <summary>
    /// Dialog that asks for an administrator name and PIN and, on OK, creates everything needed for
    /// that administrator to log in with the PIN and reach four functions.
    /// </summary>
    class WizardAdmin : DialogFragment
    {
        private Button mButton;
        private Button mButtonNegative;

        private EditText mAdminNameEditText;
        private EditText mAdminPinEditText;

        /// <summary>
        /// The OK handler invokes this directly, so a subscriber has to be attached before the user
        /// confirms.
        /// </summary>
        public event System.EventHandler <AdminDialogOK> mOnAdminDialogOK;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // attachToRoot is false because the DialogFragment adds the returned view to its own
            // window.
            Android.Views.View view = inflater.Inflate(Resource.Layout.wizardadmindialog, container, false);

            mButton =  view.FindViewById<Button>(Resource.Id.buttonOK);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonCancel);
            mAdminNameEditText = view.FindViewById<EditText>(Resource.Id.AdminNameEditText);
            mAdminPinEditText = view.FindViewById<EditText>(Resource.Id.AdminPinEditText);

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            return view;
        }

        private void mButtonClick(object sender, System.EventArgs e)
        {
            // An administrator needs a name: with the field empty nothing is written and the
            // dialog stays.
            if (mAdminNameEditText.Text.Length == 0)
                return;
            // Each OK press opens its own database object; nothing is kept between clicks.
            RACSDataBase database = new RACSDataBase(LoginActivity.apcontext);
            // The new ID is one above the value DBGetUserGroupMaxId returns. For example, 4 gives
            // 5.
            RACSUser user = new RACSUser(database.DBGetUserGroupMaxId() + 1, mAdminNameEditText.Text, false, -1, 0, 0, "");
            database.DBAddUser(user);

            // Each new ID is the current maximum plus one, in the same way as the user ID. The
            // credential points at the user just added through user.ID and carries the
            // administrator name.
            RACSCredential credential = new RACSCredential(database.DBGetCredentialMaxId() + 1, user.ID, false, mAdminNameEditText.Text, 0, true, "", "", false, -1, 0);
            database.DBAddCredential(credential);

            // The right's name is the name prefixed with "RIGHT", so an administrator named ADMIN
            // gets a right called RIGHTADMIN.
            RACSRights right = new RACSRights(database.DBGetRightMaxId() + 1, "RIGHT" + mAdminNameEditText.Text, true, "", "", false, false);
            // The right is added field by field rather than as an object; these arguments mirror
            // the constructor above, so a change to one must be made to the other.
            database.DBAddRight(right.ID, right.Name, true, "", "", false, false);

            // This link is what gives the new credential the functions granted to the right below.
            database.DBAddCredential2Right(credential.ID, right.ID);

            // Function IDs 1 to 4 match SettingsAccess through KeyReservationAccess in
            // KeyDepoFunction; MasterAccess (5) and Commision (6) are not granted here.
            database.DBAddRight2Function(right.ID, 1); // Settings
            database.DBAddRight2Function(right.ID, 2); // Event Log
            database.DBAddRight2Function(right.ID, 3); // Status
            database.DBAddRight2Function(right.ID, 4); // Reservation

            // The PIN becomes a factor of the new credential, named "PIN" plus the administrator
            // name and holding the PIN text as typed. Only the name is checked, so an empty PIN
            // field is stored as it is.
            RACSFactor factor = new RACSFactor(database.DBGetFactorMaxId() + 1, credential.ID, false, "PIN" + mAdminNameEditText.Text, mAdminPinEditText.Text, 1, 0, false, false);
  
            database.DBAddFactor(factor.ID, credential.ID, false, factor.Name, factor.Value, factor.Type, factor.Status);

            // This is raised only after all records have been added, so a handler can rely on the
            // administrator already being in the database.
            mOnAdminDialogOK(this, new AdminDialogOK(true));

            this.Dismiss();
        }
        /// <summary>
        /// Cancel writes nothing and raises no event.
        /// </summary>
        private void MButtonNegativeClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }
    }

    /// <summary>
    /// Dialog for choosing one deposit work mode. The seven check boxes behave like a radio group,
    /// and OK turns the choice into an RCC512mode value plus optional flags.
    /// </summary>
    class WorkModeDepositDialog : DialogFragment
    {
        /// <summary>
        /// One box for each selectable mode; the click handlers keep exactly one of them checked
        /// after any click.
        /// </summary>
        private CheckBox mPoolBoxModeCheckBox;
        private CheckBox mPoolBoxModeNegativeCheckBox;
        private CheckBox mBHPBoxModeCheckBox;
        private CheckBox mPostBoxModeCheckBox;
        private CheckBox mToolBoxModeCheckBox;
        private CheckBox mInstantBoxModeCheckBox;
        private CheckBox mPaczkomatModeCheckBox;
        private Button mButton;
        private Button mButtonNegative;
        /// <summary>
        /// Created in OnCreateView and used only when the chosen mode needs the temporary user
        /// records.
        /// </summary>
        private RACSDataBase _database;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Android.Views.View view = inflater.Inflate(Resource.Layout.wizardworkmodedepositdialog, container, false);

            mButton = view.FindViewById<Button>(Resource.Id.buttonOK);
            mPoolBoxModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.PoolBoxModeCheckBox);
            mPoolBoxModeNegativeCheckBox = view.FindViewById<CheckBox>(Resource.Id.PoolBoxModeNegativeCheckBox);
            mBHPBoxModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.BHPBoxModeCheckBox);
            mPostBoxModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.PostBoxModeCheckBox);
            mToolBoxModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.ToolBoxModeCheckBox);
            mInstantBoxModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.InstantBoxModeCheckBox);
            mPaczkomatModeCheckBox = view.FindViewById<CheckBox>(Resource.Id.PaczkomatModeCheckBox);
            // PoolBox is the default choice. The negative-pool and Paczkomat boxes are not set
            // here, so they keep whatever state the layout gives them.
            mPoolBoxModeCheckBox.Checked = true;
            mBHPBoxModeCheckBox.Checked = false;
            mPostBoxModeCheckBox.Checked = false;
            mToolBoxModeCheckBox.Checked = false;
            mInstantBoxModeCheckBox.Checked = false;

            mPoolBoxModeNegativeCheckBox.Click += mPoolBoxModeNegativeCheckBox_Click;
            mPoolBoxModeCheckBox.Click += mPoolBoxModeCheckBox_Click;
            mBHPBoxModeCheckBox.Click += mBHPBoxModeCheckBox_Click;
            mPostBoxModeCheckBox.Click += mPostBoxModeCheckBox_Click;
            mToolBoxModeCheckBox.Click += mToolBoxModeCheckBox_Click;
            mInstantBoxModeCheckBox.Click += mInstantBoxModeCheckBox_Click;
            mPaczkomatModeCheckBox.Click += mPaczkomatModeCheckBox_Click;
            mButton.Click += mButtonClick;
            _database = new RACSDataBase(LoginActivity.apcontext);
            return view;
        }
        /// <summary>
        /// Every mode handler follows this pattern: checking a box clears the other six, and
        /// clicking an already checked box checks it again. The clicked box therefore always ends
        /// up as the single selection.
        /// </summary>
        void mPoolBoxModeNegativeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mPoolBoxModeNegativeCheckBox.Checked == true)
            {
                mPoolBoxModeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mPoolBoxModeNegativeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the PoolBox choice.
        /// </summary>
        void mPoolBoxModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mPoolBoxModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mPoolBoxModeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the BHPBox choice.
        /// </summary>
        void mBHPBoxModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mBHPBoxModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mPoolBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mBHPBoxModeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the PostBox choice.
        /// </summary>
        void mPostBoxModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mPostBoxModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mPoolBoxModeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mPostBoxModeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the ToolBox choice.
        /// </summary>
        void mToolBoxModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mToolBoxModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mPoolBoxModeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mToolBoxModeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the InstantBox choice.
        /// </summary>
        void mInstantBoxModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mInstantBoxModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mPoolBoxModeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mPaczkomatModeCheckBox.Checked = false;
            }
            else
            {
                mInstantBoxModeCheckBox.Checked = true;
            }
        }
        /// <summary>
        /// The same exclusive pattern, applied to the Paczkomat choice.
        /// </summary>
        void mPaczkomatModeCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mPaczkomatModeCheckBox.Checked == true)
            {
                mPoolBoxModeNegativeCheckBox.Checked = false;
                mPoolBoxModeCheckBox.Checked = false;
                mBHPBoxModeCheckBox.Checked = false;
                mPostBoxModeCheckBox.Checked = false;
                mToolBoxModeCheckBox.Checked = false;
                mInstantBoxModeCheckBox.Checked = false;
            }
            else
            {
                mPaczkomatModeCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// The boxes are tested in a fixed order (Pool, BHP, Post, Tool, Instant, negative Pool,
        /// Paczkomat), and the first checked box decides the mode. Each branch writes the value
        /// twice: once to stored preferences and once to the in-memory BoxControllerStates
        /// instance.
        /// </summary>
        private void mButtonClick(object sender, System.EventArgs e)
        {
            // Preferences are wrapped over a SharedPreferencesHelper built from the application
            // context held by LoginActivity.
            CustomPreferences prefs = new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(LoginActivity.apcontext));
            if (mPoolBoxModeCheckBox.Checked)
            {
                prefs.RCC512mode = (short)RCC512mode.PoolBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.PoolBox;
            }
            else if (mBHPBoxModeCheckBox.Checked)
            {
                prefs.RCC512mode = (short)RCC512mode.BHPBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.BHPBox;
            }
            else if (mPostBoxModeCheckBox.Checked)
            {
                prefs.RCC512mode = (short)RCC512mode.PostBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.PostBox;
            }
            else if (mToolBoxModeCheckBox.Checked)
            {
                prefs.RCC512mode = (short)RCC512mode.ToolBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.ToolBox;
            }
            else if (mInstantBoxModeCheckBox.Checked)
            {
                prefs.RCC512mode = (short)RCC512mode.InstantBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.InstantBox;

                // InstantBox mode also adds a fixed user, credential and factor, all with ID 65535
                // and named USER_TEMP. The credential and factor point at each other through that
                // same ID.
                RACSUser usertemp = new RACSUser(65535, "USER_TEMP", false, -1, 0, 0, "");
                _database.DBAddUser(usertemp);

                RACSCredential credentialtemp = new RACSCredential(65535, 65535, false, "USER_TEMP", 0, false, "", "", false, -1, 0);
                _database.DBAddCredential(credentialtemp);

                RACSFactor factortemp = new RACSFactor(65535, 65535, false, "USER_TEMP", "*0", 1, 0, false, false);
                _database.DBAddFactor(factortemp.ID, credentialtemp.ID, false, factortemp.Name, factortemp.Value, factortemp.Type, factortemp.Status);
            }
            else if (mPoolBoxModeNegativeCheckBox.Checked)
            {
                // Negative pool mode is stored as PoolBox with an extra negative flag, in both
                // preferences and controller state.
                prefs.RCC512mode = (short)RCC512mode.PoolBox;
                prefs.PrefPoolNegative = true;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.PoolBox;
                keydepositor.Controller.BoxControllerStates.Instance.PoolNegative = true;
            }
            else if (mPaczkomatModeCheckBox.Checked)
            {
                // Paczkomat mode is stored as InstantBox plus its own flag, and it adds the same
                // USER_TEMP records as the InstantBox branch.
                prefs.RCC512mode = (short)RCC512mode.InstantBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.InstantBox;
                prefs.RCC512Paczkomatmode = true;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512Paczkomatmode = true;

                RACSUser usertemp = new RACSUser(65535, "USER_TEMP", false, -1, 0, 0, "");
                _database.DBAddUser(usertemp);

                RACSCredential credentialtemp = new RACSCredential(65535, 65535, false, "USER_TEMP", 0, false, "", "", false, -1, 0);
                _database.DBAddCredential(credentialtemp);

                RACSFactor factortemp = new RACSFactor(65535, 65535, false, "USER_TEMP", "*0", 1, 0, false, false);
                _database.DBAddFactor(factortemp.ID, credentialtemp.ID, false, factortemp.Name, factortemp.Value, factortemp.Type, factortemp.Status);
            }
            else
            {
                // This is reached only if no box is checked; the mode then falls back to PoolBox.
                prefs.RCC512mode = (short)RCC512mode.PoolBox;
                keydepositor.Controller.BoxControllerStates.Instance.RCC512mode = (short)RCC512mode.PoolBox;
            }

            this.Dismiss();
        }
        private void MButtonNegativeClick(object sender, System.EventArgs e)
        {
            this.Dismiss();
        }
    }

    /// <summary>
    /// Dialog for the RKD options. Fixed/Any and shutter/no-door are exclusive only when a box is
    /// checked, so both boxes of a pair may be left unchecked; the general-purpose box is
    /// independent.
    /// </summary>
    class WorkModeRKDDialog : DialogFragment
    {
        private CheckBox mAnyCheckBox;
        private CheckBox mFixedCheckBox;
        private CheckBox mRKDshutter;
        private CheckBox mRKDGeneralPurpose;
        private CheckBox mRKDnoDoor;
        private Button mButton;
        private Button mButtonNegative;
        private RACSDataBase _database;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            Android.Views.View view = inflater.Inflate(Resource.Layout.wizardworkmoderkddialog, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.buttonOK);
            mAnyCheckBox =view.FindViewById<CheckBox>(Resource.Id.AnyCheckBox);
            mFixedCheckBox = view.FindViewById<CheckBox>(Resource.Id.FixedCheckBox);
            mRKDshutter = view.FindViewById<CheckBox>(Resource.Id.RKDshutter);
            mRKDGeneralPurpose = view.FindViewById<CheckBox>(Resource.Id.RKDgeneralpurpose);
            mRKDnoDoor = view.FindViewById<CheckBox>(Resource.Id.RKDnodoor);
            mButton.Click += mButtonClick;

            mAnyCheckBox.Click += mAnyCheckBox_Click;
            mFixedCheckBox.Click += mFixedCheckBox_Click;
            mRKDshutter.Click += MRKDshutter_Click;
            mRKDnoDoor.Click += MRKDnoDoor_Click;
            _database = new RACSDataBase(LoginActivity.apcontext);

            return view;
        }
        /// <summary>
        /// Checking no-door clears the shutter option. Unchecking it leaves both options off.
        /// </summary>
        private void MRKDnoDoor_Click(object sender, System.EventArgs e)
        {
            if (mRKDnoDoor.Checked == true)
            {
                mRKDshutter.Checked = false;

            }
        }
        private void MRKDshutter_Click(object sender, System.EventArgs e)
        {
            if (mRKDshutter.Checked == true)
            {
                mRKDnoDoor.Checked = false;

            }
        }
        /// <summary>
        /// Checking Fixed clears Any, and Any does the same to Fixed below.
        /// </summary>
        private void mFixedCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mFixedCheckBox.Checked == true)
            {
                mAnyCheckBox.Checked = false;
            }
        }
        private void mAnyCheckBox_Click(object sender, System.EventArgs e)
        {
            if (mAnyCheckBox.Checked == true)
            {
                mFixedCheckBox.Checked = false;
            }
        }

        /// <summary>
        /// The Any box is not stored; the fixed-position preference comes from the Fixed box alone
        /// and goes only to preferences. The no-door, shutter and general-purpose options are
        /// written both to preferences and to ControllerStates.
        /// </summary>
        private void mButtonClick(object sender, System.EventArgs e)
        {
            CustomPreferences prefs = new CustomPreferences(new Dratara.Ma.Core.Preferences.SharedPreferencesHelper(LoginActivity.apcontext));
            prefs.PrefFixedFobPosition = mFixedCheckBox.Checked;
            prefs.PrefOptionSH = mRKDshutter.Checked;
            prefs.PrefGeneralPurpose = mRKDGeneralPurpose.Checked;
            prefs.PrefOptionND = mRKDnoDoor.Checked;
            ControllerStates.Instance.NDoption = mRKDnoDoor.Checked;
            ControllerStates.Instance.SHoption = mRKDshutter.Checked;
            ControllerStates.Instance.GeneralPurpose = mRKDGeneralPurpose.Checked;

            this.Dismiss();
        }
        private void MButtonNegativeClick(object sender, System.EventArgs e)
        {
            
        }
    }

}
