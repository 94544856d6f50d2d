/*
 * Shows a dialog for adding or editing a box group: its id, its name, and a text field listing the
 * member boxes. The constructor builds parallel name and id lists from the boxes and preselects
 * the ones already in the group. Tapping or focusing the member field opens a ListDialog, and its
 * result replaces the selection and rewrites the field text from database names. OK parses the id,
 * raises mBoxGroupDialogOK with the group, the add flag and the selected ids, clears the shared
 * dialog lock and dismisses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Config;

namespace keydepositor.Activities
{
    class BoxGroupAddEditDialog : DialogFragment
    {
        List<int> checkedIds = new List<int>();
        private RACSBoxGroup group;
        private bool add;
        private List<long> credentialIds;
        private List<string> credentialNames;
        private RACSDataBase _database;
        private Button mButton;
        private Button mButtonNegative;
        private EditText mGroupNameEdit;
        private EditText mGroupIdEdit;
        private EditText mBoxesEdit;
        List<RACSBox> _boxes;

        /// <summary>
        /// _boxesNames and _boxesIds are parallel, so index i of each describes the same box, while
        /// _boxesChecked holds box ids, not indexes.
        /// </summary>
        List<string> _boxesNames = new List<string>();
        List<long> _boxesIds = new List<long>();
        List<int> _boxesChecked = new List<int>();

        public event EventHandler<BoxGroupDialogOK> mBoxGroupDialogOK;

        public BoxGroupAddEditDialog(RACSBoxGroup BoxGroup, bool Add, List<RACSBox> Boxes)
        {
            group = BoxGroup;
            add = Add;
            _boxes = Boxes;

            foreach (RACSBox b in _boxes)
            {
                // A box with an empty name is listed by its id in brackets, so id 7 shows as
                // "[7]".
                if (b.Name.Length > 0)
                {
                    _boxesNames.Add(b.Name);
                }
                else
                {
                    _boxesNames.Add("[" + b.Id.ToString() + "]");
                }
                _boxesIds.Add(b.Id);
                // A box counts as a member when its Group field equals this group's Id.
                if (b.Group == group.Id)
                {
                    _boxesChecked.Add(b.Id);
                }
            }
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var rootView = inflater.Inflate(Resource.Layout.BoxGroupAddDialog, container, false);

            mButton = rootView.FindViewById<Button>(Resource.Id.button1);
            mButtonNegative = rootView.FindViewById<Button>(Resource.Id.button2);

            mGroupNameEdit = rootView.FindViewById<EditText>(Resource.Id.group_name_edit);
            mGroupIdEdit = rootView.FindViewById<EditText>(Resource.Id.group_id_edit);
            mBoxesEdit = rootView.FindViewById<EditText>(Resource.Id.group_credentials_edit);

            mBoxesEdit.Click += mBoxesEditClick;

            mBoxesEdit.FocusChange += mBoxesEditFocusChange;

            mGroupIdEdit.Text = group.Id.ToString();

            mGroupNameEdit.Text = group.Name;

            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            // The database is opened with the static context kept by LoginActivity.
            _database = new RACSDataBase(LoginActivity.apcontext);

            // Joins the preselected boxes' names with "; ", so boxes named A and B give "A; B";
            // each id must have a name in the database, because the first entry of the returned
            // list is read.
            foreach (int key in _boxesChecked)
            {
                List<string> nameGroupList = _database.DBGetBoxName(key);
                String str = "";
                if (mBoxesEdit.Text.Length > 0)
                {
                    str = "; ";
                }

                mBoxesEdit.Text = mBoxesEdit.Text + str + nameGroupList[0];
            }


            _database = new RACSDataBase(LoginActivity.apcontext);
            return rootView;
        }

        /// <summary>
        /// Opens the same member picker as a click, but from focus changes. It checks
        /// e.HasFocus, so it runs only when the field gains focus.
        /// </summary>
        void mBoxesEditFocusChange(Object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
            {
                return;
            }
            if (_boxes.Count > 0)
            {
                // The picker receives the current selection as an array so those boxes start
                // ticked.
                int[] x = _boxesChecked.ToArray();

                FragmentTransaction fragmentTx = this.FragmentManager.BeginTransaction();

                ListDialog listDialog = new ListDialog(_boxesNames, _boxesIds, x, false);
                listDialog.Show(fragmentTx, "tad");
                // The picker's result comes back through dialog_mDialogListChecked, which replaces
                // _boxesChecked.
                listDialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.no_credential_group), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.custom_toast_background);
                toast.Show();
            }
        }

        void mButtonClick(Object sender, EventArgs e)
        {
            // The dialog stays open if the id text is empty, not a number, or outside -32768..32767.
            // The list is passed as is, not copied.
            short groupId;
            if (!short.TryParse(mGroupIdEdit.Text, out groupId))
            {
                return;
            }
            // With no subscriber, the dialog still closes but nothing receives the group.
            if (mBoxGroupDialogOK != null)
            { mBoxGroupDialogOK(this, new BoxGroupDialogOK(new RACSBoxGroup(groupId, mGroupNameEdit.Text), add, _boxesChecked)); }

            // Both buttons and the back key clear the dialog lock so another dialog can open
            // afterwards.
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        /// <summary>
        /// Cancel clears the lock and closes without raising mBoxGroupDialogOK.
        /// </summary>
        void MButtonNegativeClick(Object sender, EventArgs e)
        {
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        /// <summary>
        /// Runs on the back key, because touches outside the dialog are set not to cancel it.
        /// </summary>
        public override void OnCancel(Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            ControllerStates.Instance._dialogLock = false;
        }


        /// <summary>
        /// Covers taps on a field that already has focus, which the focus handler ignores.
        /// </summary>
        void mBoxesEditClick(Object sender, EventArgs e)
        {
            if (_boxes.Count > 0)
            {
                int[] x = _boxesChecked.ToArray();

                FragmentTransaction fragmentTx = this.FragmentManager.BeginTransaction();
                ListDialog listDialog = new ListDialog(_boxesNames, _boxesIds, x, false);
                listDialog.Show(fragmentTx, "tad");
                listDialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.no_credential_group), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.custom_toast_background);
                toast.Show();
            }

        }

        /// <summary>
        /// The picker returns ids joined by ';', so "3;7;12" becomes [3, 7, 12], and parts that are
        /// not numbers are dropped. An empty string still empties the selection but leaves the
        /// field text as it was.
        /// </summary>
        void dialog_mDialogListChecked(Object sender, DialogListChecked e)
        {
            string check = e.CheckedList;
            _boxesChecked = new List<int>();
            String[] split = check.Split(';');
            if (split.Length > 0 && check.Length>0)
            {
                foreach (string str in split)
                {
                    int x;
                    if (Int32.TryParse(str, out x))
                    {
                        _boxesChecked.Add(x);
                    }
                }
                mBoxesEdit.Text = "";
                // Only the first nine names are written, the tenth id adds "...", and later ids
                // add nothing: twelve boxes give nine names followed by "...".
                int LimitCount = 0;
                foreach (int key in _boxesChecked)
                {
                    LimitCount++;
                    if (LimitCount < 10)
                    {
                        List<string> nameGroupList = _database.DBGetBoxName(key);
                        String str = "";
                        if (mBoxesEdit.Text.Length > 0)
                        {
                            str = "; ";
                        }

                        mBoxesEdit.Text = mBoxesEdit.Text + str + nameGroupList[0];
                    }
                    if (LimitCount == 10)
                    {
                        mBoxesEdit.Text= mBoxesEdit.Text + "...";
                    }
                }
            }
        }
    }
}
