/*
 * Collects the details for a new user credential and reports them to the caller through an event.
 * On opening, the dialog loads the deposit boxes from the database, fills a default name and ID
 * from the given credential, and works out which deposit boxes have no user. Picking factors opens
 * a list dialog whose result is parsed into factor IDs and shown as factor names. OK builds a
 * RACSCredential from the form, raises mUserRCC4SettingsAddDialogOK with it, clears the shared
 * dialog lock and closes. Cancel and OnCancel also clear the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Config;
using keydepositor.Controller;
using keydepositor.Helpers;

namespace keydepositor
{
    /// <summary>
    /// Event data for the add dialog: the new credential, chosen factor and group IDs, a master
    /// flag, and a single box identifier held as a string.
    /// </summary>
    public class UserRCC4SettingsAddDialogOK : EventArgs
    {
        private RACSCredential mAddCredential;
        private List<int> mAddFactor;
        private List<int> mAddGroup;
        private bool mAddFastGet;
        private string mAddBox;

        public List<int> AddFactor
        {
            get { return mAddFactor; }
            set { mAddFactor = value; }
        }

        public RACSCredential AddCredential
        {
            get { return mAddCredential; }
            set { mAddCredential = value; }
        }

        public List<int> AddGroup
        {
            get { return mAddGroup; }
            set { mAddGroup = value; }
        }

        public string AddBox
        {
            get { return mAddBox; }
            set { mAddBox = value; }
        }

        public bool AddMaster
        {
            // AddMaster is stored in the field named mAddFastGet.
            get { return mAddFastGet; }
            set { mAddFastGet = value; }
        }

        public UserRCC4SettingsAddDialogOK(RACSCredential addcredential, List<int> Factors, List<int> Group, bool master, string BoxId)
        {
            AddCredential = addcredential;
            AddFactor = Factors;
            AddBox = BoxId;
            AddGroup = Group;
            AddMaster = master;
        }
    }

    public class UserRCC4SettingsAddDialog : DialogFragment
    {
        public event EventHandler<UserRCC4SettingsAddDialogOK> mUserRCC4SettingsAddDialogOK;

        private RACSCredential credential;
        private List<string> factorNames;
        private List<long> factorIds;
        private List<string> groupNames;
        private List<long> groupIds;
        private Button mButton, mButtonNegative;
        private EditText mNameEdit, mIdEdit;
        private TextView mFactorsEdit, mCredentialBoxSize;
        private CheckBox mUserMaster;
        /// <summary>
        /// checkedids keeps the raw ';'-separated text last returned by the factor list. checkedid
        /// holds its parsed IDs and stays null until a selection has been made.
        /// </summary>
        private string checkedids = "", checkedrightids = "", grcheckedids = "";
        private RACSDataBase _database;
        private List<int> checkedid, checkedrightid, grcheckedid;
        /// <summary>
        /// Starts with "none", followed by the names of deposit boxes with no assigned user.
        /// </summary>
        private List<string> mEmptyBoxList = new List<string>();
        /// <summary>
        /// allIds and allNames are parallel lists of deposit boxes, where index i of one matches
        /// index i of the other. GetBoxName relies on this.
        /// </summary>
        private List<long> allIds = new List<long>();
        private List<string> allNames = new List<string>();

        public UserRCC4SettingsAddDialog(RACSCredential cred, List<string> factorNames, List<long> factorIds, List<string> groupNames, List<long> groupID)
        {
            credential = cred;
            this.factorIds = factorIds;
            this.factorNames = factorNames;
            this.groupIds = groupID;
            this.groupNames = groupNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.user_beren_add, container, false);
            // Only boxes of type Depo enter the lookup lists used by GetBoxName.
            _database = new RACSDataBase(LoginActivity.apcontext);
            foreach (var box in _database.DBGetBoxes())
            {
                if (box.Type == (int)enumBoxType.Depo)
                {
                    allIds.Add(box.Id);
                    allNames.Add(box.Name);
                }
            }
            mButton = view.FindViewById<Button>(Resource.Id.users_create_dialog_ok);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.users_create_dialog_cancel);
            mNameEdit = view.FindViewById<EditText>(Resource.Id.users_create_dialog_name);
            mIdEdit = view.FindViewById<EditText>(Resource.Id.users_create_dialog_id);
            mFactorsEdit = view.FindViewById<TextView>(Resource.Id.users_create_dialog_profiles);
            mCredentialBoxSize = view.FindViewById<TextView>(Resource.Id.edit_credential_size);
            mUserMaster = view.FindViewById<CheckBox>(Resource.Id.users_create_dialog_master);
            mNameEdit.Text = "User " + credential.ID.ToString();
            mIdEdit.Text = credential.ID.ToString();

            var users = _database.DBGetUsers();

            mEmptyBoxList.Add("none");
            foreach (var boxs in BoxControllerStates.Instance._DepoBox)
            {
                var BoxUser = BoxControllerStates.Instance._BoxUser.FindAll(x => x.BoxId == boxs.BoxId);
                var BoxUsers = users.FindAll(x => x.BoxId == boxs.BoxId);
                // A box counts as empty only when neither the live box-user list nor the users in
                // the database reference its BoxId.
                if (BoxUser.Count() <= 0 && BoxUsers.Count <= 0)
                {
                    mEmptyBoxList.Add(GetBoxName(boxs.BoxId));
                }
            }

            // Touching outside does not close the dialog. It ends only through OK, Cancel or the
            // back key, and each of these clears _dialogLock.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mFactorsEdit.Click += mFactorsEditClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            System.Console.WriteLine(credential.Name);
            return view;
        }

        private string GetBoxName(long id)
        {
            // Falls back to the ID plus one as text when the box is not found, so ID 4 with no
            // match gives "5". If an ID occurs more than once, the last matching name wins.
            var retvalue = (id + 1).ToString();

            for (int i = 0; i < allIds.Count; i++)
            {
                if (allIds[i] == id)
                {
                    retvalue = allNames[i];
                }
            }

            return retvalue;
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            var CredentialName = mNameEdit.Text;

            var FastGet = mUserMaster.Checked;
            // An empty size field counts as 0. Text that is not a whole number makes int.Parse
            // throw, and a parsed value is narrowed to short for the credential.
            if (mCredentialBoxSize.Text.Length == 0)
            {
                mCredentialBoxSize.Text = "0";
            }
            var CredentialSize = int.Parse(mCredentialBoxSize.Text);

            // The master checkbox goes into the credential itself. The event's own master argument
            // is passed as false, and the box as "none".
            var addcredential = new RACSCredential((int)credential.ID, 0, false, CredentialName, 0, FastGet, "", "", false, (short)CredentialSize, 0);

            if (addcredential != null)
            {
                // The event is raised directly, so a handler must be attached before OK is
                // pressed. checkedid is null here if no factors were picked.
                mUserRCC4SettingsAddDialogOK(this, new UserRCC4SettingsAddDialogOK(addcredential, checkedid, grcheckedid, false, "none"));
            }

            // Cleared on OK, on Cancel and on the back key so another dialog can open.
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            ControllerStates.Instance._dialogLock = false;
        }

        private void mFactorsEditClick(object sender, EventArgs e)
        {
            // With no factors available, a toast is shown instead of an empty picker.
            if (factorIds.Count > 0)
            {
                var ft = FragmentManager.BeginTransaction();
                var dialog2 = new ListDialog(factorNames, factorIds, null, false);
                dialog2.Show(ft, "tad");
                dialog2.mDialogListChecked += dialog2_mDialogListChecked;
            }
            else
            {
                var successstatusToast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.CheckedNonIsEmpty), ToastLength.Long);
                successstatusToast.View.SetBackgroundResource(Resource.Drawable.toast_background);
                successstatusToast.Show();
            }
        }

        private void dialog2_mDialogListChecked(object sender, DialogListChecked e)
        {
            var addstring = e.CheckedList;
            mFactorsEdit.Text = addstring;
            checkedids = e.CheckedList;
            checkedid = new List<int>();
            // Example: "3;7;" splits into "3", "7" and "". The empty part fails TryParse and is
            // skipped, giving IDs 3 and 7. An empty string is caught by the length check and gives
            // an empty list.
            var Ids = checkedids.Split(new char[] { ';' });
            if (Ids.Length > 0 && checkedids.Length > 0)
            {
                int checkid;
                foreach (var item in Ids)
                {
                    if (Int32.TryParse(item, out checkid))
                    {
                        checkedid.Add(checkid);
                    }
                }
            }

            // The field is then rebuilt from the database names of the parsed factors, joined by
            // "; ". IDs 3 and 7 therefore show as their two names rather than the raw text set
            // above.
            mFactorsEdit.Text = "";
            foreach (var item in checkedid)
            {
                var ret = _database.DBGetFactor(item);
                var interval = "";
                if (mFactorsEdit.Text.Length > 0)
                {
                    interval = "; ";
                };
                mFactorsEdit.Text += interval + ret.Name;
            }
        }
    }
}
