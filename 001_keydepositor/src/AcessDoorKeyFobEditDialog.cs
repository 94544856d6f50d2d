/*
 * Shows and edits one access-door key fob in a dialog, filling its fields from the fob and from
 * the fob's stored times. Card reads arrive through two events on the ControllerStates singleton
 * and overwrite the value field, and the fob-reader path also records the reader's id and hid for
 * the result. OK checks the name and value against the database, turns the decimal value back into
 * uppercase hex and raises the completion event with the rebuilt fob and the time list. Each path
 * that closes the dialog must detach both reader handlers, because the singleton outlives the
 * dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;

using System.Linq.Expressions;
using Android.Graphics;

namespace keydepositor
{
	/// <summary>
	/// Edits one key fob. OK is refused while another fob has the same name or value. The result is
	/// raised through mOnKeyFobSettingsEditComplete, and the controller reader events are
	/// unsubscribed on OK, on Cancel and on the back key.
	/// </summary>
	public class AcessDoorKeyFobEditDialog : DialogFragment
	{
		private RACSAccessDoorKeyFob keyfob;
		private RACSDataBase _database;
		/// <summary>
		/// Set once the view is built and cleared on each closing path; HandleOnFobReader ignores
		/// events while it is false.
		/// </summary>
		private bool visible;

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
		/// Filled only in fixed-id mode; the ID spinner's positions index into it, so OK reads the
		/// chosen entry by SelectedItemPosition.
		/// </summary>
		private List<String> mIdList = new List<String>();
		/// <summary>
		/// Fob times shown in the list. After OnCreateView it always holds at least one entry,
		/// because an empty result is seeded with "18:00", and only the first entry is ever edited.
		/// </summary>
		private List<String> mItems = new List<string>();
		private SimpleSoundPlayer _sound;
		public event EventHandler<AcessDoorKeyFobEditDialogOK> mOnKeyFobSettingsEditComplete;
		private bool _fixedId;
		/// <summary>
		/// Reader id and hid from the latest fob-reader event; both stay 0 if no card was read, and
		/// OK passes them on unchanged.
		/// </summary>
		private int addedid;
		private int addedhid;

		public AcessDoorKeyFobEditDialog(RACSAccessDoorKeyFob keyfob)
		{
			this.keyfob = keyfob;

			_sound = new SimpleSoundPlayer(LoginActivity.apcontext, Resource.Raw.beep);

		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = inflater.Inflate(Resource.Layout.keydialog2, container, false);

			// Fixed-id mode swaps in a layout that also has the ID spinner and discards the first
			// inflated view, so every FindViewById below must run on the final view.
			if (!ControllerStates.Instance.FobFixedId)
			{
				_fixedId = false;
			}
			else
			{
				_fixedId = true;
				view = inflater.Inflate(Resource.Layout.keydialog2fixed, container, false);
			}

			mButton = view.FindViewById<Button>(Resource.Id.KeyFobSettingsButtonOK);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.KeyFobSettingsButtonCancel);
			mKeyFobNameEdit = view.FindViewById<EditText>(Resource.Id.KeyFobNameEdit);
			mKeyFobIdEdit = view.FindViewById<EditText>(Resource.Id.KeyFobIdEdit);
			mKeyFobValue = view.FindViewById<EditText>(Resource.Id.KeyFobValue);
			mKeyFobCommentEditText = view.FindViewById<EditText>(Resource.Id.KeyFobComment);
			mCheckBoxZone = view.FindViewById<CheckBox>(Resource.Id.KeyFobCheckBoxZone);
			mCheckBoxHour = view.FindViewById<CheckBox>(Resource.Id.KeyFobCheckBoxHour);
			mCheckBoxAuthMode = view.FindViewById<CheckBox>(Resource.Id.KeyFobCheckBoxAuthMode);
			mCheckBoxAccompaniment = view.FindViewById<CheckBox>(Resource.Id.KeyFobCheckBoxAccompaniment);
			mKeyFobExternalAuth = view.FindViewById<CheckBox>(Resource.Id.KeyFobCheckBoxExternalAuth);
			mLaySpecific = view.FindViewById<LinearLayout>(Resource.Id.KeyFobLaySpecific);
			mListView = view.FindViewById<ListView>(Resource.Id.KeyFobList);
			mListView.ItemClick += MListView_ItemClick;
			mKeyFobCommentEditText.Text = keyfob.Comment;
			_database = new RACSDataBase(LoginActivity.apcontext);
			// Whether any times are stored decides below if the hour section starts open.
			List<string> fobtimes = _database.DBGetFobTimeByFobId(keyfob.ID);

			if (fobtimes != null)
			{
				foreach (string item in fobtimes)
				{
					mItems.Add(item);
				}
			}

			mKeyFobNameEdit.Text = keyfob.Name;
			mKeyFobIdEdit.Text = keyfob.ID.ToString();
			mCheckBoxAccompaniment.Checked = keyfob.Accompaniment;
			// AuthMode 2 and ExternalAuth 1 are the only values that check these boxes, and OK
			// writes the same numbers back.
			if (keyfob.AuthMode == 2)
			{
				mCheckBoxAuthMode.Checked = true;
			}
			if (keyfob.ExternalAuth == 1)
			{
				mKeyFobExternalAuth.Checked = true;
			}

			// FobValue is stored as hex but edited as decimal, so "1A2B" is shown as 6699.
			long i = long.Parse(keyfob.FobValue, System.Globalization.NumberStyles.HexNumber);
			mKeyFobValue.Text = i.ToString();

			if (_fixedId)
			{
				// The spinner offers the unused IDs, and the fob's own human ID is looked up so it
				// can be preselected.
				mIdList = ControllerStates.Instance.UnUsedFobIdsList(keyfob.ValnerioId);

				mIdSpinner = view.FindViewById<Spinner>(Resource.Id.KeyFobIdSpinner);
				mIdSpinner.Adapter = new ArrayAdapter<String>(this.Activity.BaseContext, Resource.Layout.keyspinneritem, mIdList);

				int index = 0;
				string id = ControllerStates.Instance.FobHumanId(keyfob.ValnerioId);
				// The loop keeps scanning after a match, so the last equal entry wins.
				for (int pos = 0; pos < mIdList.Count; pos++)
				{
					if (mIdList[pos].Equals(id))
					{
						index = pos;
					}
				}

				// Position 0 is the spinner's default, so SetSelection is needed only for a later
				// match; if the ID is not found, the first entry stays selected.
				if (index > 0)
				{
					mIdSpinner.SetSelection(index);
				}
			}


			mGroupSpinner = view.FindViewById<Spinner>(Resource.Id.KeyGroupSpinner);
			List<String> _groupList = new List<String>();
			_groupList.Add(GetString(Resource.String.Group0));
			_groupList.Add(GetString(Resource.String.Group1));
			_groupList.Add(GetString(Resource.String.Group2));
			_groupList.Add(GetString(Resource.String.Group3));
			_groupList.Add(GetString(Resource.String.Group4));
			_groupList.Add(GetString(Resource.String.Group5));
			_groupList.Add(GetString(Resource.String.Group6));
			_groupList.Add(GetString(Resource.String.Group7));
			_groupList.Add(GetString(Resource.String.Group8));
			_groupList.Add(GetString(Resource.String.Group9));

			mGroupSpinner.Adapter = new ArrayAdapter<String>(this.Activity.BaseContext, Resource.Layout.keyspinneritem, _groupList);
			if (_groupList.Count >= keyfob.Group)
			{
				mGroupSpinner.SetSelection(keyfob.Group);
			}

			if (keyfob.ZoneId == 1)
			{
				mCheckBoxZone.Checked = true;
			}

			// Outside taps must not close the dialog, so the reader handlers are detached only by
			// the buttons and the back key.
			Dialog.SetCanceledOnTouchOutside(false);
    
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			// Stored times open the hour section. Otherwise it is hidden with 0x0 layout params,
			// since Invisible alone would still reserve its space, and "18:00" is seeded so the
			// list has a first item to edit.
			if (mItems.Count > 0)
			{
				mCheckBoxHour.Checked = true;
				mLaySpecific.Visibility = ViewStates.Visible;

				mLaySpecific.LayoutParameters = (new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
			}
			else
			{
				mCheckBoxHour.Checked = false;
				mLaySpecific.Visibility = ViewStates.Invisible;
				mLaySpecific.LayoutParameters = (new LinearLayout.LayoutParams(0, 0));
				mItems.Add("18:00");
			}
			UpdateList();

			// Toggling changes only visibility and size; mItems keeps its times when unchecked,
			// and OK reports the checkbox state alongside them.
			mCheckBoxHour.Click += delegate
			{
				if (mCheckBoxHour.Checked)
				{
					mLaySpecific.Visibility = ViewStates.Visible;
					UpdateList();

					mLaySpecific.LayoutParameters = (new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
				}
				else
				{
					mLaySpecific.Visibility = ViewStates.Invisible;
					mLaySpecific.LayoutParameters = (new LinearLayout.LayoutParams(0, 0));
				}
			};

			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;

			// Subscribed only after all views exist, because both handlers write to mKeyFobValue.
			ControllerStates.Instance.mControllerStatesCDIEvent += HandleOnCDIReader;
			ControllerStates.Instance.mControllerStatesFobCDIEvent += HandleOnFobReader;
			visible = true;
			return view;

		}

		/// <summary>
		/// Whatever row is tapped, the picker opens on the first time, writes the chosen time back
		/// there and rebuilds the list.
		/// </summary>
		void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			TimePickerFragment.NewInstance((time) =>
				{
					mItems[0] = (time);
					UpdateList();
				}, mItems[0]).Show(this.FragmentManager, TimePickerFragment.TAG);
		}

		private void mButtonClick(object sender, EventArgs e)
		{
			String name = mKeyFobNameEdit.Text;
			// The name must be unique among all stored fobs except this one, so keeping the fob's
			// own name passes; Equals compares case-sensitively.
			if (_database.DBGetAccessDoorKeyFobs().Where(n => n.Name.Equals(name) && n.ID != keyfob.ID).ToList().Count > 0)
			{
				Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgAccessDoorIdFobNameExists), ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
				toast.Show();
				return;
			}
			String str = mKeyFobValue.Text;

			// Empty text gets its own message before the numeric parse is tried.
			if (str.Equals(""))
			{

				this.Activity.RunOnUiThread(() =>
					{
						Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgBadFobValue0), ToastLength.Long);
						toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
						toast.Show();
					});
				return;
			}

			Int64 result1 = 0;
			Int64 result = 0;
			// Text that is not a decimal Int64, such as letters or a number above
			// 9223372036854775807, is refused with a toast and the dialog stays open.
			if (Int64.TryParse(str, out result1))
			{
				result = Int64.Parse(str);
			}
			else
			{


				this.Activity.RunOnUiThread(() =>
					{
						Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgBadFobValue), ToastLength.Long);
						toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
						toast.Show();
					});

				return;

			}

			// Converts back to the stored form: 6699 becomes "1A2B". Leading zeros of the old hex
			// value are not restored, so "00FF" is saved as "FF".
			String factor = result.ToString("x").ToUpper();
			int zone = 0;
			int id = 0;
			// Outside fixed-id mode id stays 0. zone is always 0 here, while the zone checkbox
			// sets zoneid.
			if (_fixedId)
			{
				int index = mIdSpinner.SelectedItemPosition;
				if (index > -1)
				{
					string value = mIdList[index];
					id = ControllerStates.Instance.FobHumanId(value);
				}
			}

			int zoneid = 0;
			if (mCheckBoxZone.Checked)
			{
				zoneid = 1;
			}

			// A fob already holding this value counts as a clash only when it is a different fob,
			// so saving an unchanged value passes.
			RACSAccessDoorKeyFob fob = _database.DBFindKeyFob(factor);
			if (fob == null || fob.ID == keyfob.ID)
			{
				int mode = 0;
				if (mCheckBoxAuthMode.Checked)
				{
					mode = 2;
				}

				int eauth = 0;
				if (mKeyFobExternalAuth.Checked)
				{
					eauth = 1;
				}
				// For an ArrayAdapter, SelectedItemId equals the position, so the group number is
				// the spinner index, 0 to 9.
				RACSAccessDoorKeyFob newKeyFob = new RACSAccessDoorKeyFob((int)keyfob.ID, 0, name, factor, keyfob.FobStatus, id, zone, zoneid, false, mCheckBoxAccompaniment.Checked, mode, mKeyFobCommentEditText.Text, (int)mGroupSpinner.SelectedItemId, 0, "", eauth);

				if (newKeyFob != null)
				{

					// The result carries the reader id and hid captured by HandleOnFobReader, the
					// hour flag and mItems, which may still hold the seeded "18:00".
					mOnKeyFobSettingsEditComplete(this, new AcessDoorKeyFobEditDialogOK(newKeyFob, addedid, addedhid, mCheckBoxHour.Checked, mItems));
				}
				visible = false;
				ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
				ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
				Dismiss();

			}
			else
			{
				// On a clash the dialog stays open and the toast names the fob that already holds
				// the value.
				this.Activity.RunOnUiThread(() =>
					{
						Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgUsedFobValue) + " " + fob.Name, ToastLength.Long);
						toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
						toast.Show();
					});
			}

		}

		private void MButtonNegativeClick(object sender, EventArgs e)
		{
			visible = false;
			ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
			ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
			Dismiss();
		}

		/// <summary>
		/// Runs for the back key. Dismiss from the buttons does not call OnCancel, so each button
		/// handler detaches the events itself.
		/// </summary>
		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			visible = false;
			ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
			ControllerStates.Instance.mControllerStatesFobCDIEvent -= HandleOnFobReader;
		}

		void HandleOnFobReader(object sender, ControllerStatesFobCDIEvent e)
		{
			// Only this handler checks visible; HandleOnCDIReader checks Activity instead.
			if (visible)
			{
				// Leading zeros are stripped and an all-zero read becomes "0", so "000A" puts 10
				// in the field.
				string fob = e.Value.TrimStart('0');
				long result = long.Parse(fob.Length > 0 ? fob : "0", System.Globalization.NumberStyles.HexNumber);
				try
				{
					this.Activity.RunOnUiThread(() =>
						{
							mKeyFobValue.Text = result.ToString();
						});

					// Stored straight away, while the field update waits for the UI thread.
					addedid = e.id;
					addedhid = e.hid;
				}
				catch (System.Exception ex)
				{
					System.Console.WriteLine(ex.ToString());
				}
			}
		}


		private void HandleOnCDIReader(object sender, ControllerStatesCDIEvent e)
		{
			Android.Util.Log.Debug("#########", "add factor" + e.Value);
			if (this.Activity != null)
			{
				// Calling Stop before Play restarts the beep on every read.
				_sound.Stop();
				_sound.Play();
				// Uses a different lookup from OK, keyed by the raw read value; on a clash only a
				// toast appears and the field keeps its text.
				RACSAccessDoorKeyFob fob = _database.DBGetAccessDoorKeyFobId(e.Value);
				if (fob == null || fob.ID == keyfob.ID)
				{
					string fob1 = e.Value.TrimStart('0');
					long result = long.Parse(fob1.Length > 0 ? fob1 : "0", System.Globalization.NumberStyles.HexNumber);

					this.Activity.RunOnUiThread(() =>
						{
							mKeyFobValue.Text = result.ToString();
						});
				}
				else
				{
					this.Activity.RunOnUiThread(() =>
						{
							Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgUsedFobValue) + " " + fob.Name, ToastLength.Long);
							toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
							toast.Show();
						});
				}
			}
		}

		#region list related functions

		/// <summary>
		/// Each call builds a new adapter over mItems, so changes to the list appear only after
		/// this runs.
		/// </summary>
		private void UpdateList()
		{			
			UserListAdapter adapter = new UserListAdapter(this.Activity.BaseContext, mItems);
			mListView.Adapter = adapter;
		}

		#endregion
	}
}
