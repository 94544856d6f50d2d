/*
 * Shows a service dialog for one box, where the user picks a box group and, when the mode allows,
 * a user to assign. The box's current group id is read from the database as its size and can be
 * changed through a single-choice ListDialogSingle. The spinner lists a "none" entry plus users
 * who have no box yet. OK raises mOnBoxServiceDialogOK with the box id, the chosen user id or -1,
 * and the chosen group id.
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

namespace keydepositor.Activities
{
    /// <summary>
    /// Size carries the chosen box group id, where 0 means none, and User is -1 when no user is
    /// chosen.
    /// </summary>
    public class BoxServiceDialogOK : EventArgs
    {
        private long mBox;
        private long mUser;
        private int mSize;

        public long Box
        {
            get { return this.mBox; }
            set { this.mBox = value; }
        }


        public long User
        {
            get { return this.mUser; }
            set { this.mUser = value; }
        }

        public int Size
        {
            get { return this.mSize; }
            set { this.mSize = value; }
        }

        public BoxServiceDialogOK(long box, long user, int size)
        {
            Box = box;
            User = user;
            Size = size;
        }
    }

    class BoxServiceDialog : DialogFragment
    {
        /// <summary>
        /// Assigned in OnCreateView, so the picker and its result handler work only after the view
        /// exists.
        /// </summary>
        RACSDataBase _database;

        List<int> checkedIds = new List<int>();

        EditText mIdEdit;
        EditText mCredentialBoxSize;
        Spinner mBoxSpinner;
        TextView mText;

        int mBoxid;
        List<RACSUser> mUsers;
        List<RACSUser> mFilteredUsers = new List<RACSUser>();
        List<string> mUsersNames = new List<string>();

        Button mButton;
        Button mButtonNegative;
        /// <summary>
        /// The box's group id: it starts from DBGetBoxSize and is replaced by each picker result,
        /// and 0 means no group.
        /// </summary>
        Int32 checkedId;

        /// <summary>
        /// Picker lists in which index 0 is the "none" entry with id 0, so picking it clears the
        /// group.
        /// </summary>
        List<String> _boxesNames = new List<string>();
        List<long> _boxesIds = new List<long>();
        List<int> _boxesChecked = new List<int>();


        public event EventHandler<BoxServiceDialogOK> mOnBoxServiceDialogOK;


        public BoxServiceDialog(List<RACSUser> users, int BoxId)
        {
            mBoxid = BoxId;
            mUsers = users;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.BoxServiceDialog, container, false);

            mButton = rootView.FindViewById<Button>(Resource.Id.button1);
            mButtonNegative = rootView.FindViewById<Button>(Resource.Id.button2);

            mIdEdit = rootView.FindViewById<EditText>(Resource.Id.credential_id_edit);
            mBoxSpinner = rootView.FindViewById<Spinner>(Resource.Id.credential_box_spinner);
            mCredentialBoxSize = rootView.FindViewById<EditText>(Resource.Id.credential_box_size);

            _database = new RACSDataBase(LoginActivity.apcontext);
            checkedId = _database.DBGetBoxSize(mBoxid);

            List<string> nameBox = _database.DBGetBoxName(mBoxid);

            // The box id is shown one higher, so mBoxid 0 appears as "[1] " followed by its name
            // when one exists.
            mIdEdit.Text = "[" +(mBoxid+1).ToString() + "] ";
            if (nameBox.Count > 0)
                mIdEdit.Text = mIdEdit.Text + nameBox[0];


            mCredentialBoxSize.Click += mBoxesEditClick;
            mCredentialBoxSize.FocusChange += mBoxesFocus;

            List<RACSBoxGroup> box_groups = _database.DBGetBoxGroups();
            _boxesNames.Clear();
            _boxesIds.Clear();
            _boxesNames.Add(GetString(Resource.String.none));
            _boxesIds.Add(0);
            foreach (RACSBoxGroup box_group in box_groups)
            {
                // If checkedId is neither 0 nor the id of a listed group, this loop writes no
                // name.
                if (box_group.Id == checkedId)
                {
                    mCredentialBoxSize.Text = box_group.Name;
                }
                _boxesNames.Add(box_group.Name);
                _boxesIds.Add(box_group.Id);
            }
            if(checkedId == 0)
            {
                mCredentialBoxSize.Text = GetString(Resource.String.none);
            }

            // A placeholder user with ID -1 at position 0 keeps mFilteredUsers and mUsersNames
            // aligned, so a spinner position indexes both lists.
            mFilteredUsers.Add(new RACSUser(-1, "none", false, -1, 0, 0, ""));
            mUsersNames.Add("none");

            mText = rootView.FindViewById<TextView>(Resource.Id.textView1);

            foreach (RACSUser item in mUsers)
            {
                // Users who already have an entry in BoxControllerStates._BoxUser are left out.
                if (BoxControllerStates.Instance._BoxUser.Where(p => p.UserId == item.ID).Count() <= 0)
                {
                    mFilteredUsers.Add(item);
                    mUsersNames.Add(item.Name);
                }
            }

            // A positive RCC512mode hides the user label and spinner, and in any mode other than
            // 0, OK ignores the spinner and sends -1.
            if (BoxControllerStates.Instance.RCC512mode > 0)
            {
                mText.Visibility = ViewStates.Invisible;
                mBoxSpinner.Visibility = ViewStates.Invisible;
            }

            mBoxSpinner.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.serial_port_item, mUsersNames);

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            return rootView;
        }

        void mBoxesFocus(Object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                proceededit();
            }
        }

        void proceededit()
        {
            // The "none" entry is not a stored group, so with no groups in the database only a
            // toast appears.
            if (_database.DBGetBoxGroups().Count > 0)
            {
                _boxesChecked.Clear();
                _boxesChecked.Add(checkedId);
                int[] x = _boxesChecked.ToArray();

                Android.App.FragmentTransaction fragmentTx = this.FragmentManager.BeginTransaction();

                ListDialogSingle listDialog = new ListDialogSingle(_boxesNames, _boxesIds, x);
                listDialog.Show(fragmentTx, "tad");
                listDialog.mDialogListSingleChecked += dialog_mDialogListChecked;

            }
            else
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.no_credential_group), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.custom_toast_background);
                toast.Show();
            }
        }

        void mBoxesEditClick(Object sender, EventArgs e)
        {
            proceededit();
        }

        /// <summary>
        /// A result such as "4" sets checkedId to 4 and shows that group's name. When several ids
        /// arrive, the last one wins. An empty result leaves checkedId and the text unchanged. If
        /// the lookup returns null for a non-zero id, the field is left empty.
        /// </summary>
        void dialog_mDialogListChecked(Object sender, DialogListSingleChecked e)
        {
            String check = e.CheckedList;
            _boxesChecked = new List<int>();
            String[] split = check.Split(';');
            if (split.Length > 0 && check.Length > 0)
            {
                foreach (string str in split)
                {
                    int x;
                    if (Int32.TryParse(str, out x))
                    {
                        _boxesChecked.Add(x);
                    }
                }
                mCredentialBoxSize.Text = "";
                foreach (int key in _boxesChecked)
                {
                    checkedId = key;
                    RACSBoxGroup nameGroup = _database.DBGetBoxGroup(key);
                    String str = "";
                    if (mCredentialBoxSize.Text.Length > 0)
                    {
                        str = "; ";
                    }

                    if (nameGroup != null)
                    {
                        mCredentialBoxSize.Text = mCredentialBoxSize.Text + str + nameGroup.Name;
                    }
                    else if(checkedId == 0)
                    {
                        mCredentialBoxSize.Text = GetString(Resource.String.none);
                    }
                }
            }
        }

        void mButtonClick(Object sender, EventArgs e)
        {
            Int64 selectedId = -1;
            if (BoxControllerStates.Instance.RCC512mode == 0)
            {
                selectedId = mFilteredUsers[mBoxSpinner.SelectedItemPosition].ID;
            }

            // Only the field text changes here; the value sent is checkedId, not this text.
            if (mCredentialBoxSize.Text.Length == 0)
            {
                mCredentialBoxSize.Text = "0";
            }

            // Raised without a null check, so a handler must be attached before OK is pressed.
            mOnBoxServiceDialogOK(this, new BoxServiceDialogOK(mBoxid, selectedId, checkedId));
            Dismiss();
        }

        /// <summary>
        /// Cancel closes the dialog without raising the event, so the box is left unchanged.
        /// </summary>
        void MButtonNegativeClick(Object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
