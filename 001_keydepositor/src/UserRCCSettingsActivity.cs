/*
 * Manages the credentials that are not deleted, each with its factors, a user of the same name and
 * that user's boxes. The list shows "[id] name", and mIds is replaced on each refresh so that
 * positions map to credential ids. Adding opens UserRCC4SettingsAddDialog in PoolBox mode and
 * UserRCCBoxSettingsAddDialog otherwise; editing always uses UserRCCBoxSettingsEditDialog. All
 * three funnel into Save, which writes the user and the credential, reassigns factors and, in mode
 * 3, the user-box rows. Deleting clears the same records and the in-memory BoxUser list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Controller;

namespace keydepositor
{
    /// <summary>
    /// The personal deposit's users: each a credential with its factors and a user holding its
    /// box(es). Pool mode adds with UserRCC4SettingsAddDialog (a box size), the box modes with
    /// UserRCCBoxSettingsAddDialog; long press edits or deletes.
    /// </summary>
    [Activity(Label = "UserRCCSettingsActivity")]
    public class UserRCCSettingsActivity : Activity
    {
        ListView mListView;
        List<long> mIds;
        RACSDataBase _database;
        BaseUserInterface _ui;

        /// <summary>
        /// Mode and Multi are read from BoxControllerStates on each use, so a mode change elsewhere
        /// applies to the next dialog.
        /// </summary>
        int Mode => BoxControllerStates.Instance.RCC512mode;
        bool Multi => BoxControllerStates.Instance.MultiPrzechowalnia;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.BoxGroup);
            Title = GetString(Resource.String.CredentialUserSettingsTitle);
            // The lock is cleared on create; DialogAdd sets it, and the add button then opens no
            // further dialog while it stays set.
            ControllerStates.Instance._dialogLock = false;
            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);
            mListView = FindViewById<ListView>(Resource.Id.listViewUsers);
            RegisterForContextMenu(mListView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateList();
        }

        void UpdateList()
        {
            // The names and ids come from two queries. They must have the same length and order,
            // because the Select below indexes mIds by the name's position.
            List<string> names = _database.DBGetCredentialsnamesNodel();
            mIds = _database.DBGetCredentialsIdsNodel();
            // With id 5 and name "X" the row reads "[5] X".
            mListView.Adapter = new UserListAdapter(this, names.Select((n, i) => "[" + mIds[i] + "] " + n).ToList());
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_addusers, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.btnUsersAdd:
                    if (!ControllerStates.Instance._dialogLock)
                        DialogAdd(new RACSCredential(_database.DBGetCredentialMaxId() + 1, 0, false, "", 0, false, "", "", false, -1, 0));
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        void DialogAdd(RACSCredential cred)
        {
            ControllerStates.Instance._dialogLock = true;
            // Only factors not yet assigned to a credential are offered for a new one.
            List<string> factors = _database.DBGetUnassignedFactorsnames();
            List<long> factorIds = _database.DBGetUnassignedFactorsids();
            List<string> groups = _database.DBGetUserGroupsNames();
            List<long> groupIds = _database.DBGetUserGroupsIds();
            if (Mode == (int)RCC512mode.PoolBox)
            {
                var dialog = new UserRCC4SettingsAddDialog(cred, factors, factorIds, groups, groupIds);
                // PoolBox mode passes no box list, so Save gives the user no box (-1).
                dialog.mUserRCC4SettingsAddDialogOK += (s, e) => Save(e.AddCredential, e.AddFactor, null, true);
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
            }
            else
            {
                var dialog = new UserRCCBoxSettingsAddDialog(cred, factors, factorIds, groups, groupIds, Mode, Multi);
                dialog.mUserRCCBoxSettingsAddDialogOK += (s, e) => Save(e.AddCredential, e.AddFactor, e.AddBox, true);
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
            }
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // The menu is added for any registered view, and the list is the only one registered.
            string[] menuItems = Resources.GetStringArray(Resource.Array.menu1);
            for (int i = 0; i < menuItems.Length; i++)
                menu.Add(0, i, i, menuItems[i]);
        }

        /// <summary>
        /// Item 0 edits, item 1 deletes (array menu1).
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            // The credential is loaded fresh by its id before the action is chosen.
            RACSCredential cred = _database.DBGetCredential(mIds[info.Position]);
            if (item.ItemId == 0)
            {
                // A missing factor list counts as empty, so the dialog opens with no factors.
                List<long> factorIds = _database.DBGetAssignedFactorsids(cred.ID) ?? new List<long>();
                // The factor names are looked up one by one, in the same order as factorIds.
                var dialog = new UserRCCBoxSettingsEditDialog(cred, factorIds.Select(f => _database.DBGetFactor(f).Name).ToList(), factorIds,
                    _database.DBGetUserGroupsNames(), _database.DBGetUserGroupsIds(), Mode, Multi);
                dialog.mUserRCCBoxSettingsEditDialogOK += (s, e) => Save(e.AddCredential, e.AddFactor, e.AddBox, false);
                dialog.Show(FragmentManager.BeginTransaction(), "tad");
            }
            if (item.ItemId == 1)
            {
                _ui.ShowDialog(this, "[" + cred.ID + "] " + cred.Name, GetString(Resource.String.QuestionDeleteUser), true, "OK", GetString(Resource.String.QuestionCancel), () =>
                {
                    // The factors are freed and the credential is unlinked from its user before
                    // both are deleted. The user's box rows and the cached BoxUser entries then go
                    // too, so no record still points at the removed user.
                    ReleaseFactors(cred.ID);
                    _database.DBCredentialAssignUser(cred.ID, 0);
                    _database.DBDelCredential(cred.ID);
                    _database.DBDelUser(cred.UserID);
                    _database.DBDelUser2BoxByUser(cred.UserID);
                    BoxControllerStates.Instance._BoxUser.RemoveAll(b => b.UserId == cred.UserID);
                    UpdateList();
                }, () => { });
            }
            return true;
        }

        void ReleaseFactors(long credId)
        {
            // Setting a factor's credential to 0 makes it unassigned, so it is offered again when
            // a credential is added.
            foreach (long f in _database.DBGetAssignedFactorsids(credId) ?? new List<long>())
                _database.DBFactorAssignCredential(f, 0);
        }

        /// <summary>
        /// Boxes come from the dialogs one above the box id (-1 is none). In mode 3 the user's
        /// boxes go to the user-box table, in the others the one box is the user's own.
        /// </summary>
        void Save(RACSCredential cred, List<int> factors, List<int> boxIds, bool add)
        {
            // The dialogs send box ids shifted up by one. Ids 0 or below are dropped, and the rest
            // are shifted back. For example, [0, 3, 5] becomes [2, 4].
            List<int> boxes = (boxIds ?? new List<int>()).Where(b => b > 0).Select(b => b - 1).ToList();
            // An add takes the next user id; an edit keeps the credential's current user.
            long userId = add ? _database.DBGetUserMaxId() + 1 : cred.UserID;
            // Outside mode 3 the first box becomes the user's own: [2, 4] gives box 2, and an
            // empty list gives -1. In mode 3 the user field stays -1 and the boxes go to the
            // user-box table below.
            RACSUser user = new RACSUser(userId, cred.Name, false, Mode != 3 && boxes.Count > 0 ? boxes[0] : -1, 0, 0, "");
            // The id is set before the credential is written, so an added credential points at the
            // user added just before it.
            cred.UserID = userId;
            if (add)
            {
                _database.DBAddUser(user);
                _database.DBAddCredential(cred);
            }
            else
            {
                // A negative box size from the dialog keeps the stored size of that credential.
                if (cred.BoxSize < 0)
                    cred.BoxSize = _database.DBGetCredential(cred.ID).BoxSize;
                _database.DBEditCredential(cred);
                _database.DBEditUser(user);
                // The old factor and box links are cleared first, so the links written below
                // replace them instead of adding to them.
                ReleaseFactors(cred.ID);
                _database.DBDelUser2BoxByUser(userId);
            }
            // A null factor list leaves the credential with no factors.
            foreach (int f in factors ?? new List<int>())
                _database.DBFactorAssignCredential(f, cred.ID);
            if (Mode == 3)
                foreach (int b in boxes)
                    _database.DBAddUser2Box(userId, b);
            // The list is rebuilt after every save, so a changed name shows at once.
            UpdateList();
        }
    }
}
