using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
	/// <summary>
	/// Carries the days and the "HH:mm" times of a range picked in ScheduleRangePickerDialog.
	/// </summary>
	public class ScheduleRangePickerDialogFinish : EventArgs
	{
		public bool Day1 { get; set; }
		public bool Day2 { get; set; }
		public bool Day3 { get; set; }
		public bool Day4 { get; set; }
		public bool Day5 { get; set; }
		public bool Day6 { get; set; }
		public bool Day7 { get; set; }
		public string Time1 { get; set; }
		public string Time2 { get; set; }

		public ScheduleRangePickerDialogFinish(bool[] days, string time1, string time2)
		{
			Day1 = days[0]; Day2 = days[1]; Day3 = days[2]; Day4 = days[3]; Day5 = days[4]; Day6 = days[5]; Day7 = days[6];
			Time1 = time1;
			Time2 = time2;
		}
	}

	/// <summary>
	/// The edited range: its id, its schedule's id, days and times.
	/// </summary>
	public class ScheduleRangeEditDialogFinish : ScheduleRangePickerDialogFinish
	{
		public long ID { get; set; }
		public long SchID { get; set; }

		public ScheduleRangeEditDialogFinish(long id, long schId, bool[] days, string time1, string time2)
			: base(days, time1, time2)
		{
			ID = id;
			SchID = schId;
		}
	}

	/// <summary>
	/// The id of the range to delete.
	/// </summary>
	public class ScheduleRangeDeleteDialogFinish : EventArgs
	{
		public long ID { get; set; }

		public ScheduleRangeDeleteDialogFinish(long id)
		{
			ID = id;
		}
	}

	/// <summary>
	/// Picks the days (check boxes, Day1 first) and the from/to times of a range. Touching a time
	/// opens the time picker. OK hands the choice on; the schedule dialogs check the days.
	/// </summary>
	public class ScheduleRangePickerDialog : DialogFragment
	{
		protected bool[] days = new bool[7];
		protected string time1 = "00:00";
		protected string time2 = "23:59";

		private CheckBox[] mDays = new CheckBox[7];
		private TextView mTime1;
		private TextView mTime2;

		public event EventHandler<ScheduleRangePickerDialogFinish> mScheduleRangePickerDialogFinish;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.ScheduleRangePicker, container, false);

			int[] ids = { Resource.Id.checkBoxD1, Resource.Id.checkBoxD2, Resource.Id.checkBoxD3, Resource.Id.checkBoxD4,
				Resource.Id.checkBoxD5, Resource.Id.checkBoxD6, Resource.Id.checkBoxD7 };
			for (int i = 0; i < 7; i++)
			{
				mDays[i] = view.FindViewById<CheckBox>(ids[i]);
				mDays[i].Checked = days[i];
			}
			mTime1 = view.FindViewById<TextView>(Resource.Id.editTextFrom);
			mTime2 = view.FindViewById<TextView>(Resource.Id.editTextTo);
			mTime1.Text = time1;
			mTime2.Text = time2;
			mTime1.Click += (s, e) => PickTime(mTime1);
			mTime2.Click += (s, e) => PickTime(mTime2);

			view.FindViewById<Button>(Resource.Id.DialogButtonPositive).Click += mButtonClick;
			view.FindViewById<Button>(Resource.Id.DialogButtonNegative).Click += (s, e) => Dismiss();

			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			return view;
		}

		private void PickTime(TextView field)
		{
			TimePickerFragment.NewInstance(delegate (string time)
			{
				field.Text = time;
			}, field.Text).Show(FragmentManager, TimePickerFragment.TAG);
		}

		private void mButtonClick(object sender, EventArgs e)
		{
			for (int i = 0; i < 7; i++)
			{
				days[i] = mDays[i].Checked;
			}
			time1 = mTime1.Text;
			time2 = mTime2.Text;
			Raise();
			Dismiss();
		}

		protected virtual void Raise()
		{
			mScheduleRangePickerDialogFinish?.Invoke(this, new ScheduleRangePickerDialogFinish(days, time1, time2));
		}
	}

	/// <summary>
	/// The range picker filled with a stored range; OK hands on the range with its ids.
	/// </summary>
	public class ScheduleRangeEditDialog : ScheduleRangePickerDialog
	{
		private long id;
		private long scheduleId;

		public event EventHandler<ScheduleRangeEditDialogFinish> mScheduleRangeEditDialogFinish;

		public ScheduleRangeEditDialog(long id, long scheduleId, bool d1, bool d2, bool d3, bool d4, bool d5, bool d6, bool d7, string time1, string time2)
		{
			this.id = id;
			this.scheduleId = scheduleId;
			days = new bool[] { d1, d2, d3, d4, d5, d6, d7 };
			this.time1 = time1;
			this.time2 = time2;
		}

		protected override void Raise()
		{
			mScheduleRangeEditDialogFinish?.Invoke(this, new ScheduleRangeEditDialogFinish(id, scheduleId, days, time1, time2));
		}
	}

	/// <summary>
	/// Asks before a range is deleted; OK hands on its id.
	/// </summary>
	public class ScheduleRangeDeleteDialog : DialogFragment
	{
		private long id;

		public event EventHandler<ScheduleRangeDeleteDialogFinish> mScheduleRangeDeleteDialogFinish;

		public ScheduleRangeDeleteDialog(long id)
		{
			this.id = id;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			return new AlertDialog.Builder(Activity)
				.SetMessage(GetString(Resource.String.db_RemoveOkQuestion))
				.SetPositiveButton("OK", (s, e) => mScheduleRangeDeleteDialogFinish?.Invoke(this, new ScheduleRangeDeleteDialogFinish(id)))
				.SetNegativeButton(GetString(Resource.String.Cancel), (s, e) => { })
				.Create();
		}
	}
}
