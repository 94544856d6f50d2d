/*
 * Lists box groups and lets the user add, edit or delete them. Membership is kept on each box and
 * set through DBSetBoxSize with the group id; 0 is what the code writes to take a box out of a
 * group. Add and edit go through BoxGroupAddEditDialog, guarded by ControllerStates._dialogLock so
 * only one dialog opens at a time, while delete uses a confirmation dialog from BaseUserInterface.
 * Each of these changes sets the changed flag, which makes back navigation show a notice, and
 * reloads the list through UpdateList. OnResume clears that flag and fills the list, which
 * OnCreate does not do.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using keydepositor.Config;
using keydepositor.Controller;
using Dratara;

namespace keydepositor
{
    //--------------------------------------------------------------------------------------------------
    // ACTIVITY
    //--------------------------------------------------------------------------------------------------

    [Activity(Label = "BoxGroupActivity")]
    public class BoxGroupActivity : Activity
    {
        ListView mListView;
        /// <summary>
        /// mItems and mIds are filled together in UpdateList, so the same index gives a row's text
        /// and its group id.
        /// </summary>
        List<string> mItems = new List<string>();
        List<int> mIds = new List<int>();
        List<RACSBoxGroup> mGroups = new List<RACSBoxGroup>();
        RACSDataBase _database;
        BaseUserInterface _ui;
        ProgressDialog progress;
        bool changed = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.BoxGroup);

            Title = GetString(Resource.String.menuboxgroup);

            // Clears the dialog lock on entry. In this activity it is otherwise only set to true,
            // when a dialog opens.
            ControllerStates.Instance._dialogLock = false;

            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);

            // The activity closes when BoxControllerStates holds more deposit boxes than the
            // database does. Finish does not return from OnCreate, so the list view is still set
            // up before the activity goes away.
            if (BoxControllerStates.Instance._DepoBox.Count > _database.DBGetBoxIds().Count)
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toastGroupIncompatible), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.bg_zuul);
                toast.Show();
                Finish();
            }
            
            mListView = FindViewById<ListView>(Resource.Id.listViewUsers);
            mListView.ItemClick += MListView_ItemClick;
            RegisterForContextMenu(mListView);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            if (v.Id == Resource.Id.listViewUsers)
            {
                AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;

                // Menu item ids are the indexes in the menu1 array; OnContextItemSelected reads 0
                // as edit and 1 as delete.
                string[] menuItems = Resources.GetStringArray(Resource.Array.menu1);
                for (int i = 0; i < menuItems.Length; i++)
                {
                    menu.Add(0, i, i, menuItems[i]);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            AdapterView.AdapterContextMenuInfo info =
                (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int pos = info.Position;
            var menuItemIndex = item.ItemId;
            // The row position indexes mIds, which turns it into the group id to load.
            RACSBoxGroup fg = _database.DBGetBoxGroup(mIds[pos]);

            if (menuItemIndex == 0)
            {
                DialogEditBoxGroup(fg);
            }
            if (menuItemIndex == 1)
            {
                DialogDeleteBoxGroup(fg);
            }

            return true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_addusers, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override void OnBackPressed()
        {
            if (changed)
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toastAccesChanged), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.bg_zuul);
                toast.Show();
            }
            base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.btnUsersAdd:
                    // The new group id is one more than the largest stored id, so with groups 1, 2
                    // and 4 the dialog gets id 5.
                    var m = _database.DBGetBoxGroupMaxId();
                    DialogAddBoxGroup(m + 1);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        //ADD
        void DialogAddBoxGroup(long x)
        {
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                // The group starts with an empty name. It is handed to the dialog with the add
                // flag set and the full box list to pick members from.
                RACSBoxGroup fc = new RACSBoxGroup((int)x, "");

                var transaction = FragmentManager.BeginTransaction();
                keydepositor.Activities.BoxGroupAddEditDialog dialog = new keydepositor.Activities.BoxGroupAddEditDialog(fc, true, _database.DBGetBoxes());
                dialog.Show(transaction, "tad");
                dialog.mBoxGroupDialogOK += dialog_mBoGroupDialogOK;
            }
        }
        
        void DialogEditBoxGroup(RACSBoxGroup fac)
        {
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                var transaction = FragmentManager.BeginTransaction();
                keydepositor.Activities.BoxGroupAddEditDialog dialog = new keydepositor.Activities.BoxGroupAddEditDialog(fac, false, _database.DBGetBoxes());
                dialog.Show(transaction, "tad");
                dialog.mBoxGroupDialogOK += dialog_mBoGroupDialogOK;
            }
        }
        

        void DialogDeleteBoxGroup(RACSBoxGroup cred)
        {
            string text = "[" + cred.Id.ToString() + "] " + cred.Name;

            _ui.ShowDialog(this, text, GetString(Resource.String.dialogQuestionGroupDel), true, "OK",
                    GetString(Resource.String.dialogCancel),
                () =>
                {
                    // Boxes are read before the group is removed. Each box still pointing at the
                    // deleted id is then set back to 0, so those boxes no longer refer to the
                    // removed group.
                    List<RACSBox> _mBoxes = _database.DBGetBoxes();
                    _database.DBDelBoxGroup(cred.Id);
                    foreach (RACSBox b in _mBoxes)
                    {
                        if (b.Group == cred.Id)
                        {
                            _database.DBSetBoxSize(b.Id, 0);
                        }
                    }
                    changed = true;
                    UpdateList();

                },
                () =>
                {
                 });
        }

        void dialog_mBoGroupDialogOK(object sender, keydepositor.Activities.BoxGroupDialogOK e)
        {
            // On edit, every box currently in the group is first set back to 0, and only then are
            // the selected boxes assigned, so boxes left unselected drop out. Reversing that order
            // would clear the new selection too. On add, the selected boxes are assigned with no
            // clearing first.
            if (e.Add)
            {
                _database.DBAddBoxGroup(e.Group);
            }
            else
            {
                _database.DBEditBoxGroup(e.Group);
                foreach (RACSBox b in _database.DBGetBoxes())
                {
                    if (b.Group == e.Group.Id)
                    {
                        _database.DBSetBoxSize(b.Id, 0);
                    }
                }
            }
            foreach (int i in e.Selected)
            {
                _database.DBSetBoxSize(i, e.Group.Id);
            }
            // The list is reloaded through the UI thread after the database writes above.
            RunOnUiThread(() =>
            {
                UpdateList();
            });
            changed = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Returning to the activity starts with no pending changes, so the notice on back
            // covers only changes made since the last resume.
            changed = false;
            System.Console.WriteLine("onresume");
            UpdateList();
        }

        void UpdateList()
        {
            ProgressDialog progressDialog = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                      GetString(Resource.String.dlgWaitToComplete), true);

            // The worker thread only posts two actions to the UI thread, so the database read and
            // adapter rebuild run there. They run in the order posted, so the dialog is hidden
            // after the list is filled.
            new System.Threading.Thread(new System.Threading.ThreadStart(delegate
            {
                // LOAD METHOD
                RunOnUiThread(() =>
                {
                    mGroups = _database.DBGetBoxGroups();
                    mItems.Clear();
                    mIds.Clear();
                    foreach (RACSBoxGroup rc in mGroups)
                    {
                        mItems.Add("[" + rc.Id.ToString() + "] " + rc.Name);
                        mIds.Add(rc.Id);
                    }

                    UserListAdapter adapter = new UserListAdapter(this, mItems);
                    mListView.Adapter = adapter;
                });

                RunOnUiThread(() =>
                {
                    progressDialog.Hide();
                });

   
            })).Start();
        }

        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Console.WriteLine(mIds[e.Position]);
            RACSCredential credential = _database.DBGetCredential(mIds[e.Position]);
        }
    }
}
