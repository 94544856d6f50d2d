/*
 * Edits one access right in a dialog: its name, its function checkboxes, its schedule and the
 * locations it applies to. OnCreateView loads the right's current rules and functions from the
 * database and builds a location summary. Tapping that summary opens a ListDialog whose result
 * replaces the chosen location ids. On OK the name is checked, the boxes become function codes,
 * the spinner position becomes a schedule id, and everything goes to the host through the edit
 * event; the dialog itself writes nothing back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using System.Net.NetworkInformation;
using Dratara.Ma.Core;
using System.Timers;

namespace keydepositor
{
	public class RightAccessRuleSettingsEditDialog : DialogFragment
	{	
		RACSRights right;
		String checkedids = "";
		List<string> _LocationNames;
		List<long> _LocationIds;
		List<long> _scheduleIds;
		List<string> _scheduleNames;
		List<string> _LocationNamescur;
		List<long> _LocationIdscur;
		long SchedulePosition;

		private Button mButton;        
		private Button mButtonNegative;
		private EditText mRightNameEdit;
		private EditText mRightIdEdit;
		private CheckBox mRightFunSett;
		private CheckBox mRightFunEvent;
		private CheckBox mRightFunKeyStat;
		private CheckBox mRightFunMaster;
		private CheckBox mRightFunReservation;
		private TextView mRightRulesLocation;
		private Spinner mAccessRuleScheduleSpinner;

		/// <summary>
		/// Location ids picked in the ListDialog. It stays null until a selection arrives, and that
		/// is how the OK handler knows to fall back to the right's existing locations.
		/// </summary>
		List<long> checkedid;


		public event EventHandler<RightAccessRuleSettingsEditOK> mRightAccessRuleSettingsEditOK;
		private RACSDataBase _database;

		/// <summary>
		/// Index i of ScheduleNames labels the id at index i of ScheduleIds, because OK reads the
		/// id at the spinner's position. SchedulePosition is a spinner index, not a schedule id.
		/// </summary>
		public RightAccessRuleSettingsEditDialog (RACSRights fctr, List<string> LocationNames, List<long> LocationIds, List<string> ScheduleNames, List<long> ScheduleIds, long SchedulePosition)
		{
			this.right =  fctr;	
			this._LocationIds = LocationIds;
			this._LocationNames = LocationNames;
			this._scheduleIds = ScheduleIds;
			this._scheduleNames = ScheduleNames;
			this.SchedulePosition = SchedulePosition;
			this._LocationNamescur = new List<string> ();
			this._LocationIdscur = new List<long>();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = inflater.Inflate(Resource.Layout.RightEditor, container, false);

			mButton = view.FindViewById<Button>(Resource.Id.buttonOK);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonDELETE);
			mRightNameEdit = view.FindViewById<EditText>(Resource.Id.rightNameEdit);
			mRightIdEdit = view.FindViewById<EditText>(Resource.Id.rightIdEdit);
			mRightFunSett = view.FindViewById<CheckBox>(Resource.Id.rightFunCBox1);
			mRightFunEvent = view.FindViewById<CheckBox>(Resource.Id.rightFunCBox2);
			mRightFunKeyStat = view.FindViewById<CheckBox>(Resource.Id.rightFunCBox3);
			mRightFunMaster = view.FindViewById<CheckBox>(Resource.Id.rightFunMaster);
			mRightFunReservation = view.FindViewById<CheckBox>(Resource.Id.rightFunCBoxResId);
			mRightRulesLocation =  view.FindViewById<TextView>(Resource.Id.rightLocationList);
			mAccessRuleScheduleSpinner = view.FindViewById<Spinner>(Resource.Id.rightScheduleSpinner);

			var spin = _scheduleNames;

			// Collects the location of every rule linked to this right. Rules whose location does
			// not resolve are skipped, so the two current lists stay aligned.
			_database = new RACSDataBase(LoginActivity.apcontext);
			List<long> RuleIds = new List<long>();
			RuleIds = _database.DBGetRulesIdsByRight(right.ID);
			foreach (long RuleId in RuleIds) {
				var loc = _database.DBGetAccessDoorKeyFob(_database.DBGetRule(RuleId).Location);
				if(loc != null){
					_LocationNamescur.Add(loc.Name);
					_LocationIdscur.Add (loc.ID);
				}
			}
			// This builds "; A; B", and the Substring then drops the leading separator to give "A;
			// B".
			foreach (string name in _LocationNamescur) {
				mRightRulesLocation.Text = mRightRulesLocation.Text + "; " + name;
			}
			if(mRightRulesLocation.Text.Length > 1){
				mRightRulesLocation.Text = mRightRulesLocation.Text.Substring(2);
			}

			// With no schedules the spinner gets no adapter. Touching it only shows a toast, and
			// consuming both down and up keeps it from opening.
			if (spin.Count == 0) {
				Toast toast_ss = Toast.MakeText (LoginActivity.apcontext, GetString (Resource.String.toast_no_schedules), ToastLength.Long);
				toast_ss.View.SetBackgroundResource (Resource.Drawable.toast_custom_background);
				this.mAccessRuleScheduleSpinner.Touch += delegate(object s, View.TouchEventArgs e) {
					bool handled = false;
					if (e.Event.Action == MotionEventActions.Down) {
						toast_ss.Show ();
						handled = true;
					} else if (e.Event.Action == MotionEventActions.Up) {
						handled = true;
					}
					e.Handled = handled;
				};
			} else {
				mAccessRuleScheduleSpinner.Adapter = new ArrayAdapter<string> (Activity.BaseContext, Resource.Layout.spinner_item, spin);
				mAccessRuleScheduleSpinner.SetSelection ((int)SchedulePosition);
			}


			// Master forces and locks the four other functions on. Unchecking it clears and
			// unlocks all four. With FobFixedId the key function stays unchecked and locked either
			// way. Only user clicks fire this; the loading code below sets the boxes directly.
			mRightFunMaster.Click += (object o, EventArgs e) => {
				if(mRightFunMaster.Checked){
					mRightFunSett.Checked = true;
					mRightFunSett.Enabled = false;
					mRightFunEvent.Checked = true;
					mRightFunEvent.Enabled = false;
					mRightFunKeyStat.Checked = !ControllerStates.Instance.FobFixedId;
					mRightFunKeyStat.Enabled = false;
					mRightFunReservation.Checked = true;
					mRightFunReservation.Enabled = false;
				}else{
					mRightFunSett.Checked = false;
					mRightFunSett.Enabled = true;
					mRightFunEvent.Checked = false;
					mRightFunEvent.Enabled = true;
					mRightFunKeyStat.Checked = false;
					mRightFunKeyStat.Enabled = !ControllerStates.Instance.FobFixedId;
					mRightFunReservation.Checked = false;
					mRightFunReservation.Enabled = true;
				}
			};

			mRightNameEdit.Text = right.Name;
			mRightIdEdit.Text = right.ID.ToString ();

			// This runs before the stored functions are applied, so the box stays locked, but a
			// stored code 3 can still check it.
			if (ControllerStates.Instance.FobFixedId) {
				mRightFunKeyStat.Checked = false;
				mRightFunKeyStat.Enabled = false;
			}

			Dialog.SetCanceledOnTouchOutside(false);
			this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			
			mRightRulesLocation.Click += mRightRulesClick;
			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;

			// Stored codes map to the boxes as 1 mRightFunSett, 2 mRightFunEvent, 3
			// mRightFunKeyStat, 4 mRightFunReservation and 5 mRightFunMaster. A null list leaves
			// the boxes as set above.
			List<long> rightfunctions = _database.DBGetFunctionbyRight (right.ID);

			if (rightfunctions != null) {
				foreach (long function in rightfunctions) {
					if (function == 1) {
						mRightFunSett.Checked = true;
					}
					if (function == 2) {
						mRightFunEvent.Checked = true;
					}
					if (function == 3) {
						mRightFunKeyStat.Checked = true;
					}
					if (function == 4) {
						mRightFunReservation.Checked = true;
					}
					// Code 5 only locks the other boxes. They are checked only if their own codes
					// are stored too, because setting Checked here does not run the master Click
					// handler.
					if (function == 5) {
						mRightFunMaster.Checked = true;
						mRightFunSett.Enabled = false;
						mRightFunEvent.Enabled = false;
						mRightFunKeyStat.Enabled = false;
						mRightFunReservation.Enabled = false;
					}
				}
			}

			return view;
		}

		void mButtonClick (object sender, EventArgs e)
		{
			var name = mRightNameEdit.Text;

			// Another right with exactly the same case-sensitive name blocks saving. The right's
			// own ID is excluded, so keeping its current name is allowed.
			if (_database.DBGetRights().Where(n => n.Name.Equals(name) && !(n.ID == right.ID)).ToList().Count > 0) {
				Toast toast = Toast.MakeText (LoginActivity.apcontext, GetString (Resource.String.rightname_vorhanden), ToastLength.Long);
				toast.View.SetBackgroundResource (Resource.Drawable.toast_custom_background);
				toast.Show ();
				return;
			} 

			RACSRights dlgFctr = new RACSRights (right.ID, name, true, "", "", false, false);

			// Codes are added in checkbox order, so master comes before reservation. For example,
			// master with every forced box gives [1, 2, 3, 5, 4], or [1, 2, 5, 4] when FobFixedId
			// is set.
			List<int> FunctionList = new List<int> ();

			if (mRightFunSett.Checked) {
				FunctionList.Add (1);
			}
			if (mRightFunEvent.Checked) {
				FunctionList.Add (2);
			}
			if (mRightFunKeyStat.Checked) {
				FunctionList.Add (3);
			}
			if (mRightFunMaster.Checked) {
				FunctionList.Add (5);
			}
			if (mRightFunReservation.Checked) {
				FunctionList.Add (4);
			}

			// No selection (-1) falls back to index 0. If that index is not in _scheduleIds, as
			// with an empty list, the catch makes the schedule id 0.
			var spos = this.mAccessRuleScheduleSpinner.SelectedItemPosition;

			if (spos < 0) {
				spos = 0;
			}

			long sID = 0;

			try{
				sID = this._scheduleIds [spos];
			}catch{
				
				sID = 0;
			}

			// If the location picker was never confirmed, the right keeps the locations loaded in
			// OnCreateView.
			if (checkedid == null) {
				checkedid = new List<long> ();
				foreach (long LocationId in _LocationIdscur) {
					checkedid.Add (LocationId);
				}
			}

			if (dlgFctr != null) {
				mRightAccessRuleSettingsEditOK (this, new RightAccessRuleSettingsEditOK (dlgFctr, checkedid, FunctionList, sID));  
			}

			Dismiss ();
		}


		void MButtonNegativeClick (object sender, EventArgs e)
		{
			Dismiss ();
		}


		void mRightRulesClick(object sender, EventArgs e)
		{
			// The picker is preselected with the right's current location ids, narrowed from long
			// to int.
			if (_LocationIds.Count > 0) {
				int[] locations = new int[_LocationIdscur.Count];
				for (int i = 0; i < _LocationIdscur.Count; i++) {
					locations [i] = (int)_LocationIdscur [i];
				}

				var trans = FragmentManager.BeginTransaction ();
				ListDialog dialog = new ListDialog (_LocationNames, _LocationIds, locations, false);

				dialog.Show (trans, "tad");
				dialog.mDialogListChecked += dialog_mDialogListChecked;
			} else {
				Toast toast = Toast.MakeText (LoginActivity.apcontext, GetString (Resource.String.toast_no_schedules), ToastLength.Long);
				toast.View.SetBackgroundResource (Resource.Drawable.toast_custom_background);
				toast.Show ();
			}
		}

		void dialog_mDialogListChecked (object sender, DialogListChecked e)
		{
			// The picker returns ids as one semicolon-separated string. Pieces that are not
			// integers are dropped, so "3;7;" yields [3, 7].
			checkedids = e.CheckedList;
			checkedid = new List<long> ();
			string[] substrings = checkedids.Split (';');
			if (substrings.Length > 0) {
				int i;
				foreach (string substring in substrings) {
					if (int.TryParse (substring, out i)) {
						checkedid.Add (i);
					}
				}
					
				// The summary is rebuilt from the new ids. Ids with no location are skipped, and
				// the separator is added only once some text exists.
				mRightRulesLocation.Text = "";


				foreach (long id in checkedid) {
					RACSAccessDoorKeyFob loc = _database.DBGetAccessDoorKeyFob(id);
					string seperator = "";

					if (mRightRulesLocation.Text.Length > 0) {
						seperator = "; ";
					}
					if (loc != null) {
						mRightRulesLocation.Text = mRightRulesLocation.Text + seperator + loc.Name;
					}
				}
			}
		}
	}

}
