/*
 * Shows the events and reports menu and handles its four tappable containers. The key status entry
 * reads key fob names and IDs from the database and shows them in a KeyStatusDialog. The events
 * log, reservations and key report entries each start their own activity. The action bar's up
 * arrow acts like the back key.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace keydepositor
{
	[Activity(Label = "EventsReportsGeneralActivity")]
	public class EventsReportsGeneralActivity : Activity
	{
		private RACSDataBase _database;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			ActionBar.SetDisplayHomeAsUpEnabled(true);

			SetContentView(Resource.Layout.GeneralSettings);
			Title = GetString (Resource.String.Eventsandreports);

			LinearLayout mKeyStatus = (LinearLayout)FindViewById(Resource.Id.mKeyStatusContainer);
			LinearLayout mEvents = (LinearLayout)FindViewById(Resource.Id.mEventsLog);
			LinearLayout mReservations = (LinearLayout)FindViewById(Resource.Id.mReservations);
			LinearLayout mKeyReport = (LinearLayout)FindViewById(Resource.Id.mKeyReport);

			mKeyStatus.Click += delegate 
			{
				// A new database helper is made on each tap, so both fob lists are read fresh each
				// time. The string list and the long list are passed to the dialog in that order.
				_database = new RACSDataBase(this);
				List<string> key_actionids_ids4 = _database.DBGetAccessDoorKeyFobnames();
				List<long> key_actionids_names4 = _database.DBGetAccessDoorKeyFobIds();
				var trans = FragmentManager.BeginTransaction();
				KeyStatusDialog dialog = new KeyStatusDialog(key_actionids_ids4, key_actionids_names4);
				dialog.Show(trans, "tad");
			};

			mEvents.Click += delegate
			{
				StartActivity(typeof(EventsLogActivity));
			};

			mReservations.Click += delegate
			{
				StartActivity(typeof(ReservationActivity));
			};

			mKeyReport.Click += delegate
			{
				StartActivity(typeof(KeyReportActivity));
			};

		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			int id = item.ItemId;
			// The up arrow only triggers OnBackPressed; the base handler still runs for every
			// item.
			if (id == Android.Resource.Id.Home)
			{
				OnBackPressed();
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
