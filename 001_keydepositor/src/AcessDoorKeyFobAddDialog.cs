/*
 * A dialog for editing or adding one key fob. It pre-fills its fields from the fob it is given and
 * lets the user type the fob value as a decimal number. Reader events from ControllerStates can
 * also fill that value, along with a fixed ID choice when that mode is on. On OK it checks that
 * the name and the hex form of the value are not used by another stored fob, then raises
 * mOnKeyFobSettingsAddComplete with a freshly built fob. OnCreateView subscribes to the two reader
 * events. The successful OK path, the cancel button and OnCancel each unsubscribe them, clear
 * visible and clear _dialogLock.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
	public class AcessDoorKeyFobAddDialog : DialogFragment
	{
		/// <summary>
		/// Fob being edited: its Name, ID and FobValue pre-fill the fields, its ID is excluded from
		/// both duplicate checks and reused in the result, and its FobStatus is copied unchanged.
		/// </summary>
		private RACSAccessDoorKeyFob keyfob;
        private RACSDataBase _database;


        private Button mButton;
        private Button mButtonNegative;
        private EditText mKeyFobNameEdit;
		private EditText mKeyFobIdEdit;
		private EditText mKeyFobValue;
        private EditText mKeyFobCommentEditText;
        private Spinner mIdSpinner;
        private Spinner mGroupSpinner;
        private CheckBox mCheckBoxZone;
        private CheckBox mCheckBoxHour;
        private CheckBox mCheckBoxAuthMode;
        private CheckBox mCheckBoxAccompaniment;
        private CheckBox mKeyFobExternalAuth;
        private LinearLayout mLaySpecific;
        private ListView mListView;

        /// <summary>
        /// Time list shown when the hour box is checked; OnCreateView adds "18:00" and the time
        /// picker overwrites only element 0, so the list passed on in the result normally holds
        /// that one time.
        /// </summary>
        private List<string> mItems = new List<string>();
        /// <summary>
        /// Unused fob IDs as display strings, filled only in fixed-ID mode; the ID spinner's
        /// position indexes this list on OK and in HandleOnFobReader.
        /// </summary>
        private List<string> mIdList = new List<string>();

        private SimpleSoundPlayer _sound;

        public event EventHandler<AcessDoorKeyFobSettingsAddDialogOK> mOnKeyFobSettingsAddComplete;

        /// <summary>
        /// True from OnCreateView until a close path runs; HandleOnFobReader ignores events while
        /// it is false.
        /// </summary>
        private bool visible;
        private bool _fixedId = false;

        /// <summary>
        /// Reader IDs from the most recent fob reader event, passed on in the result; they stay 0
        /// if no fob was read.
        /// </summary>
        private int addedid = 0;
        private int addedhid = 0;

        /// <summary>
        /// The sound player is created once here and replayed on every CDI reader event.
        /// </summary>
        public AcessDoorKeyFobAddDialog(RACSAccessDoorKeyFob keyfob)
		{
			this.keyfob = keyfob;
            _sound = new SimpleSoundPlayer(LoginActivity.apcontext, Resource.Raw.registered);
        }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

            // In fixed-ID mode this view is replaced by the fixed layout, and all lookups below
            // run on the replacement, so both layouts must carry the same view IDs.
            View view = inflater.Inflate(Resource.Layout.dialog_add_keyfob, container, false);

            if (!ControllerStates.Instance.FobFixedId)
            {
                _fixedId = false;
            }
            else
            {
                _fixedId = true;
                view = inflater.Inflate(Resource.Layout.dialog_add_keyfobfixed, container, false);
            }

            mButton = view.FindViewById<Button>(Resource.Id.button_dialog_add_user_ok);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.button_dialog_add_user_cancel);
            mKeyFobNameEdit = (EditText)view.FindViewById(Resource.Id.dialog_add_user_name);
            mKeyFobIdEdit = (EditText)view.FindViewById(Resource.Id.dialog_add_user_lastname);
			mKeyFobValue = (EditText)view.FindViewById(Resource.Id.dialog_add_user_login);
            mKeyFobCommentEditText = (EditText)view.FindViewById(Resource.Id.dialog_add_user_comment);
            mKeyFobNameEdit.Text = keyfob.Name;
			mKeyFobIdEdit.Text = keyfob.ID.ToString();
			mKeyFobValue.Text = keyfob.FobValue;
            mCheckBoxZone = view.FindViewById<CheckBox>(Resource.Id.checkbox_zones);
            mCheckBoxHour = view.FindViewById<CheckBox>(Resource.Id.checkbox_hour);
            mCheckBoxAuthMode = view.FindViewById<CheckBox>(Resource.Id.checkbox_authmode);
            mCheckBoxAccompaniment = view.FindViewById<CheckBox>(Resource.Id.checkbox_accompaniment);
            mKeyFobExternalAuth = view.FindViewById<CheckBox>(Resource.Id.checkbox_externalauth);
            mLaySpecific = view.FindViewById<LinearLayout>(Resource.Id.lay_specific_hour);
            mListView = view.FindViewById<ListView>(Resource.Id.list_time);
            mListView.ItemClick += MListView_ItemClick;

            mItems.Add("18:00");

            // The ID spinner exists only in fixed-ID mode, so mIdSpinner stays null otherwise and
            // every use of it is guarded by _fixedId.
            if (_fixedId)
            {
                mIdList = ControllerStates.Instance.UnUsedFobIdsList();

                mIdSpinner = view.FindViewById<Spinner>(Resource.Id.spin_dialog_add_user_id);
                mIdSpinner.Adapter = new ArrayAdapter<string>(this.Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item, mIdList);
                mIdSpinner.SetSelection(0);
            }

            // Ten group names in order; with an ArrayAdapter the item ID equals the position, so
            // OK passes a group number from 0 to 9.
            mGroupSpinner = view.FindViewById<Spinner>(Resource.Id.spin_dialog_add_user_id_group);
            List<string> groupdata = new List<string>();
            groupdata.Add(GetString(Resource.String.USR_GROUP0));
            groupdata.Add(GetString(Resource.String.USR_GROUP1));
            groupdata.Add(GetString(Resource.String.USR_GROUP2));
            groupdata.Add(GetString(Resource.String.USR_GROUP3));
            groupdata.Add(GetString(Resource.String.USR_GROUP4));
            groupdata.Add(GetString(Resource.String.USR_GROUP5));
            groupdata.Add(GetString(Resource.String.USR_GROUP6));
            groupdata.Add(GetString(Resource.String.USR_GROUP7));
            groupdata.Add(GetString(Resource.String.USR_GROUP8));
            groupdata.Add(GetString(Resource.String.USR_GROUP9));
            mGroupSpinner.Adapter = new ArrayAdapter<string>(this.Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item, groupdata);
            mGroupSpinner.SetSelection(0);

            // Making it Invisible alone would still reserve its space, so the layout size is also
            // set to 0 by 0 until the hour box is checked.
            mLaySpecific.Visibility = ViewStates.Invisible;
            mLaySpecific.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

            mCheckBoxHour.Click += (o, e) =>
            {
                if (mCheckBoxHour.Checked)
                {
                    mLaySpecific.Visibility = ViewStates.Visible;
                    UpdateList();
                    // Restores full width and natural height, undoing the 0 by 0 size set while
                    // hidden.
                    mLaySpecific.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
                }
                else
                {
                    mLaySpecific.Visibility = ViewStates.Invisible;
                    mLaySpecific.LayoutParameters = new LinearLayout.LayoutParams(0, 0);
                }

            };

            mCheckBoxAccompaniment.Click += (o, e) =>
            {

                if (mCheckBoxAccompaniment.Checked)
                {

                }
                else
                {

                }
            };

            mCheckBoxAuthMode.Click += (o, e) =>
            {

                if (mCheckBoxAuthMode.Checked)
                {

                }
                else
                {

                }
            };

            // Touching outside cannot close the dialog, so it closes only through the two buttons
            // or the back key, which goes through OnCancel.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
			
            // These subscriptions are removed only by the OK success path, by cancel and by the back key.
            ControllerStates.Instance.mControllerStatesCDIEvent += HandleOnCDIReader;
            ControllerStates.Instance.mControllerStatesFobCDIEvent += HandleOnFobReader;
            _database = new RACSDataBase(LoginActivity.apcontext);
            visible = true;
            return view;
        }

        /// <summary>
        /// Tapping any row opens a time picker seeded with mItems[0]. Its callback stores the
        /// chosen time and rebuilds the list. The UpdateList call below runs right away, before any
        /// time is picked.
        /// </summary>
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            TimePickerFragment.NewInstance(delegate (string time)
            {
                mItems[0] = time;
                UpdateList();
            }, mItems[0]).Show(FragmentManager, TimePickerFragment.TAG);

            UpdateList();
        }


        /// <summary>
        /// Checks run in this order: duplicate name, empty value, decimal parse, then a database
        /// lookup of the hex form. Each failure shows a toast and leaves the dialog open.
        /// </summary>
        private void mButtonClick(object sender, EventArgs e)
		{
            string name = mKeyFobNameEdit.Text;

            // The name match is exact and case-sensitive and runs against every other stored fob.
            List<RACSAccessDoorKeyFob> result = _database.DBGetAccessDoorKeyFobs().Where(n => n.Name.Equals(name) && n.ID != keyfob.ID).ToList();

            if (result.Count > 0)
            {
                Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.USR_SAME_NAME), ToastLength.Long);
                toast2.View.SetBackgroundResource(Resource.Drawable.toastradiuswarning);
                toast2.Show();
            }
            else
            {
                string fobValue = mKeyFobValue.Text;

                if (fobValue.Equals(""))
                {
                    this.Activity.RunOnUiThread(() => {
                        Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.USR_SAME_IDERROR), ToastLength.Long);
                        toast2.View.SetBackgroundResource(Resource.Drawable.toastradiuswarning);
                        toast2.Show();
                    });
                    return;
                }

                long testlong = 0;
                long val = 0;
                // The typed value is decimal; for example "4660" parses to 4660 and becomes "1234"
                // below, while "12AB" fails here and shows the format error.
                if (long.TryParse(fobValue, out testlong))
                {
                    val = long.Parse(fobValue);
                }
                else
                {
                    this.Activity.RunOnUiThread(() => {
                        Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.KYFB_FORMATERROR), ToastLength.Long);
                        toast2.View.SetBackgroundResource(Resource.Drawable.toastradiuswarning);
                        toast2.Show();
                    });
                    return;
                }
                // Stored values are uppercase hex without leading zeros (255 becomes "FF"), and
                // the database lookup below searches that same form.
                string value = val.ToString("x").ToUpper();

                int id = 0;
                // Stays 0 unless fixed-ID mode is on and the spinner has a selection; an empty ID
                // list gives position -1 and keeps 0.
                if (_fixedId)
                {
                    int selectid = mIdSpinner.SelectedItemPosition;
                    if (selectid > -1)
                    {
                        string idtext = mIdList[selectid];
                        id = ControllerStates.Instance.FobHumanId(idtext);
                    }
                }

                RACSAccessDoorKeyFob currentfob = _database.DBFindKeyFob(value);

                int isZone = 0;
                if (mCheckBoxZone.Checked)
                {
                    isZone = 1;
                }

                

                // The value may belong to no fob or to the fob being edited; any other owner is a
                // conflict, reported with that owner's name.
                if ((currentfob == null) || (currentfob.ID == keyfob.ID))
                {
                    // The auth box maps to mode 2 when checked and 0 otherwise; the zone and
                    // external-auth boxes map to 1 or 0.
                    int authMode = 0;
                    if (mCheckBoxAuthMode.Checked)
                    {
                        authMode = 2;
                    }

                    int extauth = 0;
                    if (mKeyFobExternalAuth.Checked)
                    {
                        extauth = 1;
                    }

                    // Keeps the edited fob's ID and status, adds the chosen human ID and group,
                    // and sets several other positions to fixed zeros, false or an empty string.
                    RACSAccessDoorKeyFob newkeyfob = new RACSAccessDoorKeyFob((int)keyfob.ID, 0, name, value, keyfob.FobStatus, id, 0, isZone, false, mCheckBoxAccompaniment.Checked, authMode, mKeyFobCommentEditText.Text, (int)mGroupSpinner.SelectedItemId, 0, "", extauth);

                    if (newkeyfob != null)
                    {
                        // This dialog only reads the database; the new fob leaves it only through
                        // this event, together with the reader IDs, the hour flag and the time
                        // list.
                        mOnKeyFobSettingsAddComplete(this, new AcessDoorKeyFobSettingsAddDialogOK(newkeyfob, addedid, addedhid, mCheckBoxHour.Checked, mItems));
                    }
                    visible = false;
                    ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
                    ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
                    // Cleared on each of the three close paths, together with the two
                    // unsubscriptions above.
                    ControllerStates.Instance._dialogLock = false;
                    Dismiss();
                }
                else
                {
                    this.Activity.RunOnUiThread(() => {
                        Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.USR_SAME_IDPRESENTERROR) + " " + currentfob.Name, ToastLength.Long);
                        toast2.View.SetBackgroundResource(Resource.Drawable.toastradiuswarning);
                        toast2.Show();
                    });
                }
            }
}

		/// <summary>
		/// Cancel button: the same cleanup as the success path, without raising the result event.
		/// </summary>
		private void MButtonNegativeClick(object sender, EventArgs e)
		{
            visible = false;
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
            ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        /// <summary>
        /// Back key or other cancel: the framework dismisses the dialog itself, so only the cleanup
        /// is done here.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            visible = false;
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
            ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
            ControllerStates.Instance._dialogLock = false;
        }

        /// <summary>
        /// In fixed-ID mode the reader's hid is converted to its display form and the matching
        /// spinner entry is selected; if several match, the last one wins. The hex value is then
        /// shown in decimal: "00FF" trims to "FF" and shows "255", and an all-zero value trims to
        /// empty and shows "0".
        /// </summary>
        private void HandleOnFobReader(object sender, ControllerStatesFobCDIEvent e)
        {
            if (visible)
            {
                if (_fixedId)
                {
                    int i = 0;
                    string hid = ControllerStates.Instance.FobHumanId(e.hid);
                    for (int j = 0; j < mIdList.Count; j++)
                    {
                        if (mIdList[j].Equals(hid))
                        {
                            i = j;
                            // i is captured when the lambda is created, and the selection happens
                            // later on the UI thread.
                            this.Activity.RunOnUiThread(() =>
                                mIdSpinner.SetSelection(i));
                        }
                    }
                }

                string value = e.Value.TrimStart('0');

                long val = value.Length == 0 ? 0 : long.Parse(value, System.Globalization.NumberStyles.HexNumber);

                this.Activity.RunOnUiThread(() => {
                    mKeyFobValue.Text = val.ToString();
                });

                addedid = e.id;
                addedhid = e.hid;
            }
        }

        /// <summary>
        /// Runs whenever the dialog has an Activity, not gated by visible. It plays the sound for
        /// every read. A value unknown to the database is shown in decimal, the same way as in
        /// HandleOnFobReader, while a known one only raises a toast naming its owner and leaves the
        /// field unchanged.
        /// </summary>
        private void HandleOnCDIReader(object sender, ControllerStatesCDIEvent e)
        {
            if (this.Activity != null)
            {
                _sound.Stop();
                _sound.Play();
                var fob = _database.DBGetAccessDoorKeyFobId(e.Value);

                if (fob == null)
                {
                    string value = e.Value.TrimStart('0');

                    long val = value.Length == 0 ? 0 : long.Parse(value, System.Globalization.NumberStyles.HexNumber);

                    this.Activity.RunOnUiThread(() => {
                        mKeyFobValue.Text = val.ToString();
                    });
                }
                else
                {
                    this.Activity.RunOnUiThread(() => {
                        Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.USR_SAME_IDPRESENTERROR) + " " + fob.Name, ToastLength.Long);
                        toast2.View.SetBackgroundResource(Resource.Drawable.toastradiuswarning);
                        toast2.Show();
                    });
                }
            }
        }

        /// <summary>
        /// Builds a new adapter over mItems on each call, so the list shows whatever element 0
        /// holds at that moment.
        /// </summary>
        private void UpdateList()
        {
            UserListAdapter adapter = new UserListAdapter(this.Activity.BaseContext, mItems);
            mListView.Adapter = adapter;
        }
    }

    /// <summary>
    /// Event data holding a single flag, set once in the constructor.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved;

        public DownloadEventArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }
}
