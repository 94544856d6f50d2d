/*
 * Shows the reservations from RACSDataBase in a ListView and rebuilds the list on every resume and
 * after each add, edit or delete. mIds holds the reservation ids in row order, so a row position
 * from a tap or a long press turns into an id, and the record is read fresh from the database. A
 * new reservation takes the highest id plus one and the logged-in user. An edit keeps the
 * reservation's own user. Each dialog writes to the database in its OK handler and then refreshes
 * the list.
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
    /// Lists the key reservations as "[id] key: from - to". The options menu adds one for the
    /// logged-in user, a tap shows it, a long press edits or deletes it.
    /// </summary>
    [Activity(Label = "ReservationActivity")]
    public class ReservationActivity : Activity
    {
        /// <summary>
        /// This list runs parallel to the adapter rows: UpdateList clears and refills it together
        /// with the row texts, so index i is the id shown in row i.
        /// </summary>
        List<long> mIds = new List<long>();
        ListView mListView;
        RACSDataBase _database;
        BaseUserInterface _ui;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            this.SetContentView(Resource.Layout.ReservationActivity);
            this.Title = this.GetString(Resource.String.nav_item_label_reservations);

            mListView = FindViewById<ListView>(Resource.Id.ReservationList);
            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);

            // The row position is turned into an id through mIds, and the reservation is then
            // loaded from the database rather than taken from the row text.
            mListView.ItemClick += (s, e) => DialogReservation(_database.DBGetReservation(mIds[e.Position]));
            // Without this registration a long press would not raise OnCreateContextMenu.
            RegisterForContextMenu(mListView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebuilding on resume picks up changes made while another screen was in front.
            UpdateList();
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Only the reservation list gets the edit/delete menu.
            if (v.Id == Resource.Id.ReservationList)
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
            // This cast holds because the context menu is opened only from the ListView, which is
            // an AdapterView.
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            RACSReservationKey reservation = _database.DBGetReservation(mIds[info.Position]);

            if (item.ItemId == 0)
                DialogEditReservation(reservation);
            if (item.ItemId == 1)
                DialogDeleteReservation(reservation);
            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.RservationListMain, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.RservationListMainAdd:
                    // New ids are the current maximum plus one; for example, with a highest id of
                    // 7 the dialog gets 8.
                    DialogAddReservation(_database.DBGetReservationKeyMaxId() + 1);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The user of the logged-in credential; 0 when no credential is logged in.
        /// </summary>
        private long LoginUserId()
        {
            RACSCredential cred = _database.DBGetCredential(ControllerStates.Instance.LoginCredentailId);
            return cred == null ? 0 : cred.UserID;
        }

        private void DialogAddReservation(long id)
        {
            // The key names and key ids are passed as two parallel lists. The dialog also gets the
            // logged-in user, the new id and the maximum reservation time from the preferences.
            ReservationAddDialog dialog = new ReservationAddDialog(LoginUserId(), _database.DBGetAccessDoorKeyFobnames(), _database.DBGetAccessDoorKeyFobIds(), id, LoginActivity._customPreferences.MaxReservationTime);
            dialog.Show(FragmentManager.BeginTransaction(), "tad");
            // The handler is attached after Show; it runs only when the dialog raises its OK
            // event, and it stores the reservation the dialog built.
            dialog.mReservationAddDialogOK += (s, e) =>
            {
                _database.DBAddReservation(e.AddReservationKey);
                UpdateList();
            };
        }

        private void DialogEditReservation(RACSReservationKey reservation)
        {
            // Unlike an add, an edit passes the reservation's own UserId, so editing does not hand
            // the reservation to the logged-in user.
            ReservationEditDialog dialog = new ReservationEditDialog(reservation.UserId, _database.DBGetAccessDoorKeyFobnames(), _database.DBGetAccessDoorKeyFobIds(), reservation.ID, LoginActivity._customPreferences.MaxReservationTime, reservation);
            dialog.Show(FragmentManager.BeginTransaction(), "tad");
            dialog.mReservationEditDialogOK += (s, e) =>
            {
                _database.DBEditReservation(e.UpdateReservationKey);
                UpdateList();
            };
        }

        private void DialogDeleteReservation(RACSReservationKey reservation)
        {
            // The title shows the id and range, e.g. "[8] from - to". The empty second action
            // leaves a cancelled delete with no effect.
            _ui.ShowDialog(this, "[" + reservation.ID.ToString() + "] " + reservation.RangeFrom + " - " + reservation.RangeTo, this.GetString(Resource.String.db_RemoveOkQuestion), true, "OK", this.GetString(Resource.String.db_RemoveCancelResponse),
                () =>
                {
                    // The row disappears only because the list is rebuilt from the database after
                    // the delete.
                    _database.DBDelReservation(reservation.ID);
                    UpdateList();
                }, () => { });
        }

        private string KeyName(long fobId)
        {
            RACSAccessDoorKeyFob keyfob = _database.DBGetAccessDoorKeyFob(fobId);
            // A reservation whose key no longer exists shows an empty key name instead of failing.
            return keyfob == null ? "" : keyfob.Name;
        }

        private void DialogReservation(RACSReservationKey reservation)
        {
            RACSUser user = _database.DBGetUser(reservation.UserId);
            // Each field is a resource title followed by a tabbed value on the next line, with a
            // blank line between fields. A missing user shows as an empty name.
            string str = this.GetString(Resource.String.mdIDTitle) + "\r\n\t" + reservation.ID + "\r\n\r\n"
                + this.GetString(Resource.String.dialog_key_status_key) + "\r\n\t" + KeyName(reservation.FobId) + "\r\n\r\n"
                + this.GetString(Resource.String.mdUserIDTitle) + "\r\n\t" + (user == null ? "" : user.Name) + "\r\n\r\n"
                + reservation.RangeFrom + " - " + reservation.RangeTo + "\r\n\r\n"
                + this.GetString(Resource.String.ListRightFunReservation) + "\r\n\t" + reservation.Level;

            new GeneralDialog2(str).Show(FragmentManager.BeginTransaction(), "tad");
        }

        void UpdateList()
        {
            List<string> items = new List<string>();
            mIds.Clear();
            // The list is rebuilt from scratch, so deleted records vanish and new ones appear in
            // database order.
            foreach (RACSReservationKey r in _database.DBGetReservations())
            {
                mIds.Add(r.ID);
                // For reservation 3 on a key named "Key A" the row reads "[3] Key A: from - to".
                items.Add("[" + r.ID.ToString() + "] " + KeyName(r.FobId) + ": " + r.RangeFrom + " - " + r.RangeTo);
            }
            // A new adapter replaces the old one each time instead of being updated in place.
            mListView.Adapter = new UserListAdapter(this, items);
        }
    }
}
