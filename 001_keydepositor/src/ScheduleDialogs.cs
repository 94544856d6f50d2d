/*
 * Collects the name and time ranges for a new schedule. Each range is written to the database as
 * soon as its picker, edit or delete dialog finishes, and the list is then rebuilt from the
 * database, with rangeids mapping list rows back to range IDs. OK checks the name, raises
 * mOnScheduleSettingsAddDialogOK with a new RACSSchedule and clears ControllerStates._dialogLock.
 * Cancel and the back key instead delete every range stored under the schedule's ID and then clear
 * the same lock.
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
	/// Event payload for OK: the RACSSchedule built from the entered name.
	/// </summary>
	public class ScheduleSettingsAddDialogOK : EventArgs
	{
		private RACSSchedule mUpdateSchedule;

		public RACSSchedule UpdateSchedule 
		{
			get { return mUpdateSchedule;}
			set { mUpdateSchedule = value;} 
		}

		public ScheduleSettingsAddDialogOK(RACSSchedule updateschedule)
		{
			UpdateSchedule = updateschedule;
		}
	}

	public class ScheduleSettingsAddDialog : DialogFragment
	{
		private Button mButton;
		private Button mButtonNegative;
		private Button mButtonAddRange;
		private EditText mScheduleId;
		private EditText mScheduleName;
		private LinearLayout mLaySpecific;
		private ListView mListView;

		private RACSDataBase _database;

		private RACSSchedule schedule;

		/// <summary>
		/// Range IDs in the same order as the list rows. Only UpdateList replaces it, so row taps
		/// stay aligned with what is shown.
		/// </summary>
		private List<long> rangeids;

		public event EventHandler<ScheduleSettingsAddDialogOK> mOnScheduleSettingsAddDialogOK;


		public ScheduleSettingsAddDialog(RACSSchedule sched)
		{
			this.schedule = sched;
			
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// Starts empty, and the list shows nothing until a range is added, edited or deleted
			// and UpdateList runs.
			rangeids = new List<long>();
			View view = inflater.Inflate(Resource.Layout.scheduledialogadd, container, false);

			mButton = view.FindViewById<Button>(Resource.Id.ScheduleSettingsButtonOK);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.ScheduleSettingsButtonCancel);
			mButtonAddRange = view.FindViewById<Button>(Resource.Id.ButtonAddRange);
			mScheduleId = view.FindViewById<EditText>(Resource.Id.ScheduleIdEdit);
			mScheduleName = view.FindViewById<EditText>(Resource.Id.ScheduleNameEdit);
			mLaySpecific = view.FindViewById<LinearLayout>(Resource.Id.KeyFobLaySpecific);
			mListView = view.FindViewById<ListView>(Resource.Id.KeyFobList);
			mListView.ItemClick += MListView_ItemClick;
			this.RegisterForContextMenu(mListView);
			mListView.ItemLongClick += MListView_ItemLongClick;
			mScheduleName.Text = schedule.Name;
			mScheduleId.Text = schedule.ID.ToString();

			mLaySpecific.Visibility = ViewStates.Visible;
			mLaySpecific.LayoutParameters = (new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));

			Dialog.SetCanceledOnTouchOutside(false);
        
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;
			mButtonAddRange.Click += mAddRange;
			_database = new RACSDataBase(LoginActivity.apcontext);

			return view;

		}

		void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// e.Position can index rangeids because UpdateList adds the rows in that same order.
			DialogEditSchedule(_database.DBgetScheduleRange(rangeids[e.Position]));
		}

		/// <summary>
		/// A long press opens the delete confirmation for that row's range.
		/// </summary>
		void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			DialogDeleteSchedule(_database.DBgetScheduleRange(rangeids[e.Position]));
		}

		#region sche range

		private void DialogEditSchedule(RACSScheduleRange schr)
		{
			FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
			// The edit dialog gets the range's own ID plus this schedule's ID, and both come back
			// in the finish event for DBEditScheduleRange.
			ScheduleRangeEditDialog dialog = new ScheduleRangeEditDialog(schr.ID, schedule.ID, schr.Day1, schr.Day2, schr.Day3, schr.Day4, schr.Day5, schr.Day6, schr.Day7, schr.Time1, schr.Time2);
			dialog.Show(transaction, "tad");
			dialog.mScheduleRangeEditDialogFinish += new EventHandler<ScheduleRangeEditDialogFinish>(dialog_mScheduleRangeEditDialogFinish);
		}

		private void DialogDeleteSchedule(RACSScheduleRange sch)
		{
			FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
			ScheduleRangeDeleteDialog dialog = new ScheduleRangeDeleteDialog(sch.ID);
			dialog.Show(transaction, "tad");
			dialog.mScheduleRangeDeleteDialogFinish += new EventHandler<ScheduleRangeDeleteDialogFinish>(dialog_mScheduleRangeDeleteDialogFinish);
		}
		private void mAddRange(object sender, EventArgs e)
		{
			FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
			ScheduleRangePickerDialog dialog = new ScheduleRangePickerDialog();
			dialog.Show(transaction, "tad");
			dialog.mScheduleRangePickerDialogFinish += new EventHandler<ScheduleRangePickerDialogFinish>(dialog_mScheduleRangePickerDialogFinish);
		}
		#endregion

		#region keyfdialog
		private void dialog_mScheduleRangePickerDialogFinish(object sender, ScheduleRangePickerDialogFinish e)
		{
			// A range needs at least one weekday; with none, nothing is stored and a toast
			// explains why.
			if (e.Day1 || e.Day2 || e.Day3 || e.Day4 || e.Day5 || e.Day6 || e.Day7)
			{
				// New IDs continue from the current maximum, so a maximum of 7 gives 8.
				int id = (int)_database.DBgetScheduleRangeMaxId() + 1;
				_database.DBAddScheduleRange(id, schedule.ID, e.Day1, e.Day2, e.Day3, e.Day4, e.Day5, e.Day6, e.Day7, e.Time1, e.Time2);
				UpdateList();
			}
			else
			{
				Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgScheduleDayMissing), ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
				toast.Show();
			}
		}

		void dialog_mScheduleRangeDeleteDialogFinish(object sender, ScheduleRangeDeleteDialogFinish e)
		{
			long id = e.ID;
			// The range is deleted at once rather than on OK, so Cancel cannot bring it back.
			_database.DBDelScheduleRange(id);
			UpdateList();
		}
		void dialog_mScheduleRangeEditDialogFinish(object sender, ScheduleRangeEditDialogFinish e)
		{
			_database.DBEditScheduleRange(e.ID, e.SchID, e.Day1, e.Day2, e.Day3, e.Day4, e.Day5, e.Day6, e.Day7, e.Time1, e.Time2);
			UpdateList();
		}

		#endregion
		private void mButtonClick(object sender, EventArgs e)
		{
			String name = mScheduleName.Text;
			// The name is checked against every stored schedule, with no ID excluded, and compared
			// case-sensitively.
			if (_database.DBGetSchedules().Where(n => n.Name.Equals(name)).ToList().Count > 0)
			{
				Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.msgAccessDoorIdFobNameExists), ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.roundtoast);
				toast.Show();
				return;
			}

			bool exceptionS = false;

			// Only the ID and name come from the dialog; the exception flag is false and both
			// string fields are empty.
			RACSSchedule newSchedule = new RACSSchedule((int)schedule.ID, name, exceptionS, "", "", false);

			if (newSchedule != null)
			{
				mOnScheduleSettingsAddDialogOK(this, new ScheduleSettingsAddDialogOK(newSchedule));
				
			}
			// The lock is cleared on OK, on Cancel and on the back key.
			ControllerStates.Instance._dialogLock = false;
			Dismiss();
		}

		private void MButtonNegativeClick(object sender, EventArgs e)
		{
			// Ranges were saved as they were added, so cancelling deletes every range under this
			// schedule's ID.
			List<long> rangeids = _database.DBgetScheduleRangeByScheduleId(schedule.ID);
			if (rangeids.Count > 0)
			{
				foreach (long id in rangeids)
				{
					_database.DBDelScheduleRange(id);
				}
			}
			ControllerStates.Instance._dialogLock = false;
			Dismiss();
		}

		/// <summary>
		/// The back key undoes the stored ranges and clears the lock, like Cancel.
		/// </summary>
		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			foreach (long id in _database.DBgetScheduleRangeByScheduleId(schedule.ID))
			{
				_database.DBDelScheduleRange(id);
			}
			ControllerStates.Instance._dialogLock = false;
		}

		#region list related functions
		/// <summary>
		/// Rebuilds rangeids and the row texts together from the database, which keeps them in
		/// step.
		/// </summary>
		private void UpdateList()
		{		
			rangeids = _database.DBgetScheduleRangeByScheduleId(schedule.ID);
			List<string> items = new List<string>();
			foreach (long id in rangeids)
			{
				string str = "";
				RACSScheduleRange schedulerange = _database.DBgetScheduleRange(id);
				// Day1 is Sunday through Day7 Saturday. For example, Day2 and Day6 with times
				// 08:00 and 12:00 give "Monday, Friday, 08:00 - 12:00", in the app's language.
				if (schedulerange.Day1)
				{
					str += GetString(Resource.String.Sunday) + ", ";
				}
				if (schedulerange.Day2)
				{
					str += GetString(Resource.String.Monday) + ", ";
				}
				if (schedulerange.Day3)
				{
					str += GetString(Resource.String.Tuesday) + ", ";
				}
				if (schedulerange.Day4)
				{
					str += GetString(Resource.String.Wednesday) + ", ";
				}
				if (schedulerange.Day5)
				{
					str += GetString(Resource.String.Thursday) + ", ";
				}
				if (schedulerange.Day6)
				{
					str += GetString(Resource.String.Friday) + ", ";
				}
				if (schedulerange.Day7)
				{
					str += GetString(Resource.String.Saturday) + ", ";
				}
				str += schedulerange.Time1 + " - " + schedulerange.Time2;

				items.Add(str);

			}
			
			UserListAdapter adapter = new UserListAdapter(this.Activity.BaseContext, items);
			mListView.Adapter = adapter;
		}
		#endregion
	}
}
