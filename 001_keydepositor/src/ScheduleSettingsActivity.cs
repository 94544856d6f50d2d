/*
 * Shows the schedules from RACSDataBase in a ListView, rebuilt on every resume and after each add,
 * edit or delete. mIds maps a row position to a schedule id, and the schedule is then read from
 * the database. Adding goes through a shared dialog lock in ControllerStates, so only one add
 * dialog opens while the lock is set. Deleting removes the schedule's ranges before the schedule
 * itself. A tap shows the schedule with each range's days and times.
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
    /// Lists the schedules as "[id] name". The options menu adds one, a tap shows its ranges, a
    /// long press edits or deletes it; the dialogs store the ranges, this screen the schedule.
    /// </summary>
    [Activity(Label = "ScheduleSettingsActivity")]
    public class ScheduleSettingsActivity : Activity
    {
        /// <summary>
        /// Parallel to the adapter rows: UpdateList refills it together with the row texts.
        /// </summary>
        List<long> mIds = new List<long>();
        ListView mListView;
        RACSDataBase _database;
        BaseUserInterface _ui;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SetContentView(Resource.Layout.ScheduleActivityLayout);
            this.Title = this.GetString(Resource.String.ListScheduleTitle);

            mListView = FindViewById<ListView>(Resource.Id.ScheduleList);
            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);
            // The lock is cleared on create. DialogAddSchedule opens a dialog only while the lock
            // is false, and then sets it.
            ControllerStates.Instance._dialogLock = false;

            // The row position is turned into a schedule id through mIds, then the schedule is
            // loaded fresh.
            mListView.ItemClick += (s, e) => DialogSchedule(_database.DBGetSchedule(mIds[e.Position]));
            RegisterForContextMenu(mListView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebuilding on resume shows changes made from other screens.
            UpdateList();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Only the schedule list gets the edit/delete menu.
            if (v.Id == Resource.Id.ScheduleList)
            {
                // Item ids equal the array indices: 0 edits and 1 deletes.
                string[] menuItems = this.Resources.GetStringArray(Resource.Array.contextmenu2);
                for (int i = 0; i < menuItems.Length; i++)
                {
                    menu.Add(0, i, i, menuItems[i]);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            // The schedule is read before the action is chosen, so both edit and delete work on
            // the stored record.
            RACSSchedule schedule = _database.DBGetSchedule(mIds[info.Position]);

            if (item.ItemId == 0)
                DialogEditSchedule(schedule);
            if (item.ItemId == 1)
                DialogDeleteSchedule(schedule);
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ScheduleListMain, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.ScheduleListMainAdd:
                    // A new schedule takes the highest id plus one, e.g. a maximum of 4 gives 5.
                    DialogAddSchedule(_database.DBGetScheduleMaxId() + 1);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void DialogAddSchedule(long id)
        {
            // While the lock is set, a second tap on add does nothing.
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                // The default schedule is named after its id, e.g. id 5 gives "Schedule 5", with
                // both flags false and both strings empty.
                ScheduleSettingsAddDialog dialog = new ScheduleSettingsAddDialog(new RACSSchedule(id, "Schedule " + id.ToString(), false, "", "", false));
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
                dialog.mOnScheduleSettingsAddDialogOK += (s, e) =>
                {
                    // The dialog has already stored the ranges; this handler adds only the
                    // schedule row.
                    _database.DBAddSchedule(e.UpdateSchedule);
                    UpdateList();
                };
            }
        }

        private void DialogEditSchedule(RACSSchedule schedule)
        {
            ScheduleSettingsEditDialog dialog = new ScheduleSettingsEditDialog(schedule);
            dialog.Show(FragmentManager.BeginTransaction(), "tad");
            dialog.mOnScheduleSettingsEditDialogOK += (s, e) =>
            {
                // The edit dialog keeps the ranges itself; this stores the changed schedule row.
                _database.DBEditSchedule(e.UpdateSchedule);
                UpdateList();
            };
        }

        private void DialogDeleteSchedule(RACSSchedule schedule)
        {
            _ui.ShowDialog(this, "[" + schedule.ID.ToString() + "] " + schedule.Name, this.GetString(Resource.String.db_RemoveOkQuestion), true, "OK", this.GetString(Resource.String.db_RemoveCancelResponse),
                () =>
                {
                    // The ranges go with the schedule.
                    _database.DBDelScheduleRangebyScheduleID(schedule.ID);
                    // The schedule row is removed only after its ranges, so no range is left
                    // pointing at a deleted schedule id.
                    _database.DBDelSchedule(schedule.ID);
                    UpdateList();
                }, () => { });
        }

        private void DialogSchedule(RACSSchedule schedule)
        {
            string ranges = "";
            // The names follow Monday to Sunday, which matches Day1 to Day7 in the array below by
            // index.
            string[] dayNames = { GetString(Resource.String.Mon), GetString(Resource.String.Tue), GetString(Resource.String.Wed), GetString(Resource.String.Thu),
                GetString(Resource.String.Fri), GetString(Resource.String.Sa), GetString(Resource.String.Sun) };
            // The call returns range ids only, so each range is loaded one by one.
            foreach (long id in _database.DBgetScheduleRangeByScheduleId(schedule.ID))
            {
                RACSScheduleRange r = _database.DBgetScheduleRange(id);
                bool[] days = { r.Day1, r.Day2, r.Day3, r.Day4, r.Day5, r.Day6, r.Day7 };
                ranges += "\r\n\t";
                // Every set day adds its name and a comma. For example, with Day1 and Day3 set and
                // times 8:00 and 16:00, the line reads "Mon, Wed, 8:00 - 16:00", using the
                // resource day names.
                for (int i = 0; i < 7; i++)
                {
                    if (days[i])
                        ranges += dayNames[i] + ", ";
                }
                ranges += r.Time1 + " - " + r.Time2;
            }

            // The ranges follow the list title, each on its own tabbed line; a schedule with no
            // ranges shows only the title.
            string str = this.GetString(Resource.String.mdIDTitle) + "\r\n\t" + schedule.ID + "\r\n\r\n"
                + this.GetString(Resource.String.mdNameTitle) + "\r\n\t" + schedule.Name + "\r\n\r\n"
                + this.GetString(Resource.String.ListScheduleTitle) + ranges;

            new GeneralDialog2(str).Show(FragmentManager.BeginTransaction(), "tad");
        }

        void UpdateList()
        {
            List<string> items = new List<string>();
            mIds.Clear();
            foreach (RACSSchedule s in _database.DBGetSchedules())
            {
                mIds.Add(s.ID);
                // Rows read "[id] name", e.g. "[5] Schedule 5".
                items.Add("[" + s.ID.ToString() + "] " + s.Name);
            }
            mListView.Adapter = new UserListAdapter(this, items);
        }
    }
}
