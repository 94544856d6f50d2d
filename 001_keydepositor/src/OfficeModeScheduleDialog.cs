/*
 * Lets the user choose the office-mode schedule. A spinner is filled with schedule names from the
 * database, the stored schedule is preselected, and OK saves the chosen schedule's id in the
 * preferences. Spinner positions are turned into ids through mIds, so the id list and the name
 * list must give the schedules in the same order.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor
{
	/// <summary>
	/// Picks the schedule of the office mode among the stored schedules; OK keeps its id in
	/// PrefOfficeModeSchedule.
	/// </summary>
	public class OfficeModeScheduleDialog : DialogFragment
	{
		private Spinner mScheduleSpinner;
		private List<long> mIds;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.OfficeModeSchedule, container, false);

			RACSDataBase database = new RACSDataBase(LoginActivity.apcontext);
			mIds = database.DBGetSchedulesIds();
			mScheduleSpinner = view.FindViewById<Spinner>(Resource.Id.PrefOfficeModeSchedule);
			mScheduleSpinner.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item, database.DBGetSchedulesnames());
			// IndexOf gives -1 when the stored id matches no schedule; the spinner then keeps its
			// first item selected.
			int current = mIds.IndexOf(LoginActivity._customPreferences.PrefOfficeModeSchedule);
			if (current > -1)
				mScheduleSpinner.SetSelection(current);

			view.FindViewById<Button>(Resource.Id.DialogButtonPositive).Click += (s, e) =>
			{
				int pos = mScheduleSpinner.SelectedItemPosition;
				// When the spinner has no items the position is -1, and the stored schedule stays
				// as it was.
				if (pos > -1)
					LoginActivity._customPreferences.PrefOfficeModeSchedule = (int)mIds[pos];
				Dismiss();
			};
			view.FindViewById<Button>(Resource.Id.DialogButtonNegative).Click += (s, e) => Dismiss();

			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
			return view;
		}
	}
}
