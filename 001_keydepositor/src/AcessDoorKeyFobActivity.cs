/*
 * Shows the stored key fobs in a list and lets the user add, view, edit and delete them.
 * UpdateList rebuilds both the visible rows and mIds, so a row's position indexes mIds to find the
 * fob id that every tap, long press and dialog then uses. Adding and editing go through dialogs
 * whose completion events write the fob to RACSDataBase and then replace its hour rows through
 * StoreHours. Deleting removes the fob and its hours together. Every change raises
 * ControllerStates.Instance.UpdateFobTime and reloads the list.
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
    /// Lists the keys (fobs not deleted) as "[id] name". The options menu adds one, a tap shows it,
    /// a long press edits or deletes it. The fob and its return hours are stored here, as the web
    /// panel stores them.
    /// </summary>
    [Activity(Label = "AcessDoorKeyFobActivity")]
    public class AcessDoorKeyFobActivity : Activity
    {
        /// <summary>
        /// Fob ids in list order: mIds[i] is the id of row i, kept in step with the adapter by
        /// UpdateList.
        /// </summary>
        List<long> mIds = new List<long>();
        ListView mListView;
        RACSDataBase _database;
        BaseUserInterface _ui;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SetContentView(Resource.Layout.AccessDoorKeyFobActivityLayout);
            this.Title = this.GetString(Resource.String.nav_item_label_fobs);

            mListView = FindViewById<ListView>(Resource.Id.AccessDoorKeyFobList);
            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);
            // Clears the shared add-dialog lock that DialogAddKeyFob checks, so the first add on
            // this screen is not blocked by an earlier one.
            ControllerStates.Instance._dialogLock = false;

            mListView.ItemClick += (s, e) => DialogKeyFob(_database.DBGetAccessDoorKeyFob(mIds[e.Position]));
            RegisterForContextMenu(mListView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Reloads on every resume, so the list also shows changes made while this screen was
            // in the background.
            UpdateList();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.AccessDoorKeyFobList)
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
            // A long press on the list carries an AdapterContextMenuInfo whose Position maps
            // through mIds to the fob id.
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            RACSAccessDoorKeyFob keyfob = _database.DBGetAccessDoorKeyFob(mIds[info.Position]);

            if (item.ItemId == 0)
                DialogEditKeyFob(keyfob);
            if (item.ItemId == 1)
                DialogDeleteKeyFob(keyfob);
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.AccessDoorKeyFobListMain, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.AccessDoorKeyFobListMainAdd:
                    // A new fob takes the largest stored id plus one; with ids 1, 2 and 5 stored,
                    // the dialog opens for id 6.
                    DialogAddKeyFob(_database.DBGetAccessDoorKeyFobMaxId() + 1);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void DialogAddKeyFob(long id)
        {
            // While the lock is set, further add taps are ignored; this method sets it and never
            // clears it, and OnCreate is where it is reset.
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                // A blank fob named "Key <id>" with zeroed and empty fields, for the dialog to
                // fill in.
                RACSAccessDoorKeyFob keyfob = new RACSAccessDoorKeyFob(id, 0, "Key " + id.ToString(), "", 0, 0, 0, 0, false, false, 0, "", 0, 0, "", 0);
                AcessDoorKeyFobAddDialog dialog = new AcessDoorKeyFobAddDialog(keyfob);
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
                dialog.mOnKeyFobSettingsAddComplete += (s, e) =>
                {
                    // The fob row goes in before its hours, which StoreHours keys by the fob id.
                    _database.DBAddAccessDoorKeyFob(e.AddKeyFob);
                    StoreHours(e.AddKeyFob.ID, e.SpecificHour, e.Hours);
                    UpdateList();
                };
            }
        }

        private void DialogEditKeyFob(RACSAccessDoorKeyFob keyfob)
        {
            AcessDoorKeyFobEditDialog dialog = new AcessDoorKeyFobEditDialog(keyfob);
            dialog.Show(FragmentManager.BeginTransaction(), "tad");
            dialog.mOnKeyFobSettingsEditComplete += (s, e) =>
            {
                _database.DBEditAccessDoorKeyFob(e.UpdateKeyFob);
                StoreHours(e.UpdateKeyFob.ID, e.SpecificHour, e.Hours);
                UpdateList();
            };
        }

        /// <summary>
        /// The old hours are replaced by the given ones; without specific hours the key has none.
        /// </summary>
        private void StoreHours(long id, bool specificHour, List<string> hours)
        {
            // Deleting first makes this a replace: an edit that drops an hour leaves no stale row,
            // and an add starts from nothing.
            _database.DBDelFobTimeByFobId(id);
            if (specificHour)
            {
                foreach (string hour in hours)
                    _database.DBAddFobTime(id, hour);
            }
            // Raised even when no hours were stored, since removing them is also a change.
            ControllerStates.Instance.UpdateFobTime = true;
        }

        private void DialogDeleteKeyFob(RACSAccessDoorKeyFob keyfob)
        {
            _ui.ShowDialog(this, "[" + keyfob.ID.ToString() + "] " + keyfob.Name, this.GetString(Resource.String.db_RemoveOkQuestion), true, "OK", this.GetString(Resource.String.db_RemoveCancelResponse),
                () =>
                {
                    // The fob and then its hour rows are removed, so no hours stay behind for a
                    // deleted id.
                    _database.DBDelAccessDoorKeyFob(keyfob.ID);
                    _database.DBDelFobTimeByFobId(keyfob.ID);
                    ControllerStates.Instance.UpdateFobTime = true;
                    UpdateList();
                }, () => { });
        }

        private void DialogKeyFob(RACSAccessDoorKeyFob keyfob)
        {
            // The value is stored as hex and shown in decimal, as the dialogs show it.
            string value = keyfob.FobValue;
            long val;
            // HexNumber parsing turns a stored "1A" into 26 on screen; a value with a non-hex
            // letter fails to parse and is shown as stored.
            if (long.TryParse(keyfob.FobValue, System.Globalization.NumberStyles.HexNumber, null, out val))
                value = val.ToString();

            // The hours line joins every stored hour for this id with commas, and is blank under
            // its heading when the fob has none.
            string str = this.GetString(Resource.String.mdIDTitle) + "\r\n\t" + keyfob.ID + "\r\n\r\n"
                + this.GetString(Resource.String.mdNameTitle) + "\r\n\t" + keyfob.Name + "\r\n\r\n"
                + this.GetString(Resource.String.mdValueTitle) + "\r\n\t" + value + "\r\n\r\n"
                + this.GetString(Resource.String.hours) + "\r\n\t" + string.Join(", ", _database.DBGetFobTimeByFobId(keyfob.ID));

            new GeneralDialog2(str).Show(FragmentManager.BeginTransaction(), "tad");
        }

        void UpdateList()
        {
            List<string> items = new List<string>();
            // Cleared in the same pass that builds the rows, so positions and ids stay aligned.
            mIds.Clear();
            foreach (RACSAccessDoorKeyFob f in _database.DBGetAccessDoorKeyFobs())
            {
                mIds.Add(f.ID);
                items.Add("[" + f.ID.ToString() + "] " + f.Name);
            }
            mListView.Adapter = new UserListAdapter(this, items);
        }
    }
}
