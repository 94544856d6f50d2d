/*
 * Builds a dialog for adding a user. It pre-fills a default name and the supplied user's ID,
 * offers a fast-get checkbox, and lets the user choose credentials and groups through ListDialog
 * pickers fed by parallel name and ID lists. Each picker returns a semicolon-separated ID string,
 * which a handler parses with int.Parse and shows as names fetched from RACSDataBase. OK builds a
 * RACSUser from the typed name, the checkbox and the original ID, then raises an event with both
 * ID lists; a list stays null if its picker was never answered.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace keydepositor
{
    /// <summary>
    /// Payload of a completed add: the new user, the chosen credential IDs (AddCred) and the chosen
    /// group IDs (AddGroup), stored as given.
    /// </summary>
    public class UserSettingsAddDialogOK : EventArgs
    {
        RACSUser mAddUser;
        List<int> mAddCred;
        List<int> mAddGroup;


        public RACSUser AddUser
        {
            get { return mAddUser; }
            set { mAddUser = value; }
        }
        public List<int> AddCred
        {
            get { return mAddCred; }
            set { mAddCred = value; }
        }
        public List<int> AddGroup
        {
            get { return mAddGroup; }
            set { mAddGroup = value; }
        }

        public UserSettingsAddDialogOK(RACSUser adduser, List<int> Cred, List<int> Group)
        {
            AddUser = adduser;
            AddCred = Cred;
            AddGroup = Group;
        }
    }

    public class UserSettingsAddDialog : DialogFragment
    {
        RACSUser user;
        /// <summary>
        /// Parallel lists: credentialNames[i] names credentialIds[i], and the group pair is laid
        /// out the same way.
        /// </summary>
        List<long> credentialIds;
        List<string> credentialNames;
        List<long> groupIds;
        List<string> groupNames;

        RACSDataBase _database;

        Button mButton;
        Button mButtonNegative;
        EditText mUserNameEdit;
        EditText mUserIdEdit;
        TextView mUserGroupEdit;
        TextView mUserCredentialEditText;

        CheckBox mUserFastGet;

        /// <summary>
        /// Credential IDs from the last credential pick; null until that picker replies.
        /// </summary>
        List<int> checkedid;
        /// <summary>
        /// Group IDs from the last group pick; null until that picker replies.
        /// </summary>
        List<int> grcheckedid;
        string checkedids = "";
        string grcheckedids = "";

        public event EventHandler<UserSettingsAddDialogOK> mOnUserSettingsAddComplete;

        public UserSettingsAddDialog(RACSUser usr, List<string> credNames, List<long> credIds, List<string> groupNames, List<long> groupID)
        {
            this.user = usr;
            this.credentialNames = credNames;
            this.credentialIds = credIds;
            this.groupIds = groupID;
            this.groupNames = groupNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.user_settings_edit_dlg, container, false);

            mButton = view.FindViewById<Button>(Resource.Id.btnCommand);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btnCommandNegative);
            mUserNameEdit = view.FindViewById<EditText>(Resource.Id.tx);
            mUserIdEdit = view.FindViewById<EditText>(Resource.Id.txId);
            mUserGroupEdit = view.FindViewById<TextView>(Resource.Id.group);

            mUserFastGet = view.FindViewById<CheckBox>(Resource.Id.fast_get);

            mUserCredentialEditText = view.FindViewById<TextView>(Resource.Id.credential);

            // For a user with ID 4, the name field shows "User 4" and the ID field shows "4".
            mUserNameEdit.Text = "User " + user.ID;
            mUserIdEdit.Text = user.ID.ToString();

            // Both pick handlers need this helper to turn picked IDs into names.
            _database = new RACSDataBase(LoginActivity.apcontext);
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            mUserCredentialEditText.Click += mUserCredentialEditTextClick;

            mUserGroupEdit.Click += mUserGroupEditClick;

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            Console.WriteLine(user.Name);


            return view;
        }

        /// <summary>
        /// The new user keeps the original ID and takes its name and fast-get flag from the form;
        /// the remaining RACSUser arguments are fixed values.
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {
            string name = mUserNameEdit.Text;
            var test = _database.DBGetUsers().Where(p => p.Name == name);

            bool fastget = mUserFastGet.Checked;

            RACSUser mu = new RACSUser(user.ID, name, fastget, -1, 0, 0, "");
            if (mu != null)
            {
                // The event is invoked directly, so a subscriber must be attached before OK is
                // pressed.
                mOnUserSettingsAddComplete(this, new UserSettingsAddDialogOK(mu, checkedid, grcheckedid));
            }
            Dismiss();
        }

        void MButtonNegativeClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        void mUserCredentialEditTextClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            // With no credentials to offer, the toast from Resource.String.fsdd is shown instead
            // of a picker.
            if (credentialIds.Count > 0)
            {
                ListDialog dialog = new ListDialog(credentialNames, credentialIds, null, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog_mDialogCredChecked;
            }
            else
            {
                Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                t.Show();
            }
        }

        void mUserGroupEditClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            // With no groups to offer, the same toast is shown in place of the group picker.
            if (groupIds.Count > 0)
            {
                ListDialog dialog = new ListDialog(groupNames, groupIds, null, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                t.Show();
            }
        }

        /// <summary>
        /// Handles the group picker reply: "2;5" becomes [2, 5] and the group field lists those
        /// groups' names joined by "; ".
        /// </summary>
        void dialog_mDialogListChecked(object sender, DialogListChecked e)
        {
            grcheckedids = e.CheckedList;
            grcheckedid = new List<int>();
            var parts = grcheckedids.Split(';', StringSplitOptions.None);
            // An empty reply still splits into one empty part, so only the length check keeps
            // int.Parse from seeing ""; grcheckedid then stays empty and the field text is left
            // unchanged.
            if (parts.Length > 0)
                if (grcheckedids.Length > 0)
                {
                    foreach (string s in parts)
                    {
                        // int.Parse throws FormatException on any non-numeric part, such as the
                        // empty middle part of "2;;5".
                        grcheckedid.Add(int.Parse(s));
                    }

                    mUserGroupEdit.Text = "";
                    foreach (int h in grcheckedid)
                    {
                        RACSUserGroup hc = _database.DBGetUserGroup(h);
                        string semi = "";
                        if (mUserGroupEdit.Text.Length > 0)
                        {
                            semi = "; ";
                        }
                        mUserGroupEdit.Text = mUserGroupEdit.Text + semi + hc.Name;
                    }
                }
        }

        /// <summary>
        /// Handles the credential picker reply with the same parsing and display steps as the group
        /// handler, but stores the result in checkedid.
        /// </summary>
        void dialog_mDialogCredChecked(object sender, DialogListChecked e)
        {
            checkedids = e.CheckedList;
            checkedid = new List<int>();
            var parts = checkedids.Split(';', StringSplitOptions.None);
            // An empty reply leaves checkedid as an empty list and keeps the previous field text.
            if (parts.Length > 0)
                if (checkedids.Length > 0)
                {

                    foreach (string s in parts)
                    {
                        checkedid.Add(int.Parse(s));
                    }

                    mUserCredentialEditText.Text = "";
                    foreach (int h in checkedid)
                    {
                        // One database lookup per picked ID; each returned credential's Name is
                        // appended to the summary.
                        RACSCredential hc = _database.DBGetCredential(h);
                        string semi = "";
                        if (mUserCredentialEditText.Text.Length > 0)
                        {
                            semi = "; ";
                        }
                        mUserCredentialEditText.Text = mUserCredentialEditText.Text + semi + hc.Name;
                    }
                }
        }
    }
}
