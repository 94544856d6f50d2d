/*
 * Edits one schedule: its name and the time ranges stored for it. Ranges are written to the
 * database as soon as a child dialog adds, edits or deletes them, and each finished child dialog
 * calls UpdateList, which rereads the schedule's range IDs and rebuilds the rows. IDs of ranges
 * added in this session are kept in NewRanges, so Cancel or the back key can delete them again;
 * edits and deletions stay in place. OK checks the name against the other schedules and reports
 * the result through mOnScheduleSettingsEditDialogOK.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Linq;
using Android.Graphics;

namespace keydepositor
{
	public class ScheduleSettingsEditDialog : DialogFragment
	{
		private Button mButton;
		private Button mButtonNegative;
		private Button mButtonAddRange;
		private RACSDataBase _database;
		private BaseUserInterface _ui;
		private EditText mScheduleId;
		private EditText mScheduleName;
		/// <summary>
		/// IDs of ranges created since this dialog opened; only these are deleted on Cancel or
		/// back, and OK keeps them.
		/// </summary>
		private List<long> NewRanges;
		private LinearLayout mLaySpecific;
		private ListView mListView;
		private RACSSchedule schedule;
		/// <summary>
		/// Range IDs in the same order as the list rows, so a row position indexes straight into
		/// this list; UpdateList replaces it on every refresh.
		/// </summary>
		private List<long> rangeids;

		/// <summary>
		/// Raised by OK with the renamed schedule; since it is called with Invoke, a handler must
		/// be attached before OK is pressed.
		/// </summary>
		public event EventHandler <ScheduleSettingsEditDialogOK> mOnScheduleSettingsEditDialogOK;

		public ScheduleSettingsEditDialog(RACSSchedule sched)
			: base()
		{
			schedule = sched;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.ScheduleSettingsEditDialog, container, false);
			rangeids = new List<long>();
			mButton = view.FindViewById<Button>(Resource.Id.mButton);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.mButtonNegative);
			mScheduleId = view.FindViewById<EditText>(Resource.Id.mScheduleId);
			mScheduleName = view.FindViewById<EditText>(Resource.Id.mScheduleName);
			mButtonAddRange = view.FindViewById<Button>(Resource.Id.mButtonAddRange);

			mLaySpecific = view.FindViewById<LinearLayout>(Resource.Id.mLaySpecific);
			mListView = view.FindViewById<ListView>(Resource.Id.mListView);
			// A tap opens the range editor and a long press opens the delete confirmation for the
			// range in that row.
			mListView.ItemClick += MListView_ItemClick;
			RegisterForContextMenu(mListView);
			mListView.ItemLongClick += MListView_ItemLongClick;

			mScheduleName.Text = schedule.Name;
			mScheduleId.Text = schedule.ID.ToString();

			mLaySpecific.Visibility = ViewStates.Invisible;
			mLaySpecific.LayoutParameters = new LinearLayout.LayoutParams(0, 0);

			mLaySpecific.Visibility = ViewStates.Visible;
			mLaySpecific.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			// Touching outside must not close the dialog, so an accidental touch does not
			// discard the ranges added in this session.
			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;
			mButtonAddRange.Click += mAddRange;

			_database = new RACSDataBase(LoginActivity.apcontext);

			NewRanges = new List<long>();
			_ui = new BaseUserInterface();
			UpdateList();
			return view;
		}

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.listView1)
			{
				var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				string[] menuItems = Resources.GetStringArray(Resource.Array.menu_array);
				for (int i = 0; i < menuItems.Length; i++)
				{
					menu.Add(0, i, i, menuItems[i]);
				}
			}
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			int menuItemIndex = item.ItemId;

			_database.DBGetSchedule(rangeids[info.Position]);

			// Menu item IDs are positions in menu_array: 0 edits the range in the pressed row, 1
			// asks to delete it.
			if (menuItemIndex == 0)
				DialogEditSchedule(_database.DBgetScheduleRange(rangeids[info.Position]));

			if (menuItemIndex == 1)
				DialogDeleteSchedule(_database.DBgetScheduleRange(rangeids[info.Position]));

			return true;
		}

		private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			DialogEditSchedule(_database.DBgetScheduleRange(rangeids[e.Position]));
		}
		private void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			DialogDeleteSchedule(_database.DBgetScheduleRange(rangeids[e.Position]));
		}

		private void DialogEditSchedule(RACSScheduleRange schr)
		{
			var trans = FragmentManager.BeginTransaction();
			// The editor gets the range's own ID, this schedule's ID, the seven day flags and both
			// times, matching the arguments the finish handler writes back with
			// DBEditScheduleRange.
			ScheduleRangeEditDialog dialog = new ScheduleRangeEditDialog(schr.ID, schedule.ID, schr.Day1, schr.Day2, schr.Day3, schr.Day4, schr.Day5, schr.Day6, schr.Day7, schr.Time1, schr.Time2);
			dialog.Show(trans, "tad");
			dialog.mScheduleRangeEditDialogFinish += new EventHandler<ScheduleRangeEditDialogFinish>(dialog_mScheduleRangeEditDialogFinish);
		}

		private void DialogDeleteSchedule(RACSScheduleRange sch)
		{
			var trans = FragmentManager.BeginTransaction();
			ScheduleRangeDeleteDialog dialog = new ScheduleRangeDeleteDialog(sch.ID);
			dialog.Show(trans, "tad");
			dialog.mScheduleRangeDeleteDialogFinish += new EventHandler<ScheduleRangeDeleteDialogFinish>(dialog_mScheduleRangeDeleteDialogFinish);
		}

		void mAddRange(object sender, EventArgs e)
		{
			var trans = FragmentManager.BeginTransaction();
			ScheduleRangePickerDialog dialog = new ScheduleRangePickerDialog();
			dialog.Show(trans, "tad");
			dialog.mScheduleRangePickerDialogFinish += new EventHandler<ScheduleRangePickerDialogFinish>(dialog_mScheduleRangePickerDialogFinish);
		}

		void dialog_mScheduleRangePickerDialogFinish(object sender, ScheduleRangePickerDialogFinish e)
		{
			// A range needs at least one day set; the times are not checked here. With no day flag
			// a toast is shown and nothing is stored.
			if (e.Day1 || e.Day2 || e.Day3 || e.Day4 || e.Day5 || e.Day6 || e.Day7)
			{
				// The new ID is one above the highest range ID in the database, narrowed to int:
				// with a maximum of 41 the range gets 42.
				int id = (int)_database.DBgetScheduleRangeMaxId () + 1;
				_database.DBAddScheduleRange(id, schedule.ID, e.Day1, e.Day2, e.Day3, e.Day4, e.Day5, e.Day6, e.Day7, e.Time1, e.Time2);
				NewRanges.Add(id);
				UpdateList();
			}
			else
			{
				Toast tost = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.mDaysanddateRangemustbesetp), ToastLength.Long);
				tost.View.SetBackgroundResource(Resource.Drawable.toast_custom_background);
				tost.Show();
			}
		}

		void dialog_mScheduleRangeDeleteDialogFinish(object sender, ScheduleRangeDeleteDialogFinish e)
		{
			long id = e.ID;
			// The deletion is written at once; Cancel does not restore it.
			_database.DBDelScheduleRange(id);
			UpdateList();
		}

		void dialog_mScheduleRangeEditDialogFinish(object sender, ScheduleRangeEditDialogFinish e)
		{
			// The edit is written at once; Cancel does not revert it.
			_database.DBEditScheduleRange(e.ID, e.SchID, e.Day1, e.Day2, e.Day3, e.Day4, e.Day5, e.Day6, e.Day7, e.Time1, e.Time2);
			UpdateList();
		}

		void mButtonClick(object sender, EventArgs e)
		{
			string wishname = mScheduleName.Text;

			List<RACSSchedule> schedules = _database.DBGetSchedules();
			// String Equals is ordinal and case-sensitive, and the schedule being edited is
			// excluded by ID. Keeping its own name therefore passes, and so does a name that
			// differs from another schedule's only in case.
			List<RACSSchedule> withsamename = schedules.Where(n => n.Name.Equals(wishname) && n.ID != schedule.ID).ToList();
			// On a name clash a toast is shown and the method returns without dismissing, so the
			// user can change the name.
			if (withsamename.Count > 0)
			{
				Toast tost = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.Missingentryfields), ToastLength.Long);
				tost.View.SetBackgroundResource(Resource.Drawable.toast_custom_background);
				tost.Show();
				return;
			}

			bool isdefault = false;

			// The result keeps the schedule's ID, narrowed to int, with the new name, not default,
			// two empty strings and false. The ranges are not passed along because they are
			// already stored under that ID.
			RACSSchedule newschedule = new RACSSchedule((int)schedule.ID, wishname, isdefault, "", "", false);
			if (newschedule != null)
			{
				mOnScheduleSettingsEditDialogOK.Invoke(this, new ScheduleSettingsEditDialogOK(newschedule));
			}

			Dismiss();
		}

		void MButtonNegativeClick(object sender, EventArgs e)
		{
			foreach (long id in NewRanges)
			{
				_database.DBDelScheduleRange(id);
			}
			Dismiss();
		}

		/// <summary>
		/// Closing with the back key undoes the ranges added in this session, like Cancel.
		/// </summary>
		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			foreach (long id in NewRanges)
			{
				_database.DBDelScheduleRange(id);
			}
		}

		private void UpdateList()
		{
			rangeids = _database.DBgetScheduleRangeByScheduleId(schedule.ID);
			foreach (long id in rangeids)
			{
				Console.WriteLine("range" + id.ToString());
			}

			List<string> items = new List<string>();

			// Each row lists the set days as the localized Mon to Sun strings, each followed by ",
			// ", then Time1, " - ", Time2. With Day1 and Day3 set, the row is the Mon string, ",
			// ", the Wed string, ", ", then the times.
			foreach (long id in rangeids)
			{
				string rowText = "";
				RACSScheduleRange sch = _database.DBgetScheduleRange(id);

				if (sch.Day1) rowText += GetString (Resource.String.Mon) + ", ";
				if (sch.Day2) rowText += GetString (Resource.String.Tue) + ", ";
				if (sch.Day3) rowText += GetString (Resource.String.Wed) + ", ";
				if (sch.Day4) rowText += GetString (Resource.String.Thu) + ", ";
				if (sch.Day5) rowText += GetString (Resource.String.Fri) + ", ";
				if (sch.Day6) rowText += GetString (Resource.String.Sa) + ", ";
				if (sch.Day7) rowText += GetString (Resource.String.Sun) + ", ";

				rowText += sch.Time1 + " - " + sch.Time2;
				items.Add(rowText);
			}


			// A new adapter is built on each refresh, so row positions match rangeids again.
			UserListAdapter users_adapter = new UserListAdapter(Activity.BaseContext, items);
			mListView.Adapter = users_adapter;
		}
	}
}
