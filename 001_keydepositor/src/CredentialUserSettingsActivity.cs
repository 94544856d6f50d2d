/*
 * Lists the stored credentials from the local database and lets the user view, add, edit and
 * delete them through dialogs and a context menu. The list shows names, and a parallel id list
 * maps each row position to a credential id, which is then used to load the full record. The add
 * and edit dialogs report back through events. Their handlers show a progress dialog and run the
 * database writes on the thread pool. They then return to the UI thread to rebuild the list and
 * dismiss the progress dialog. The add dialog only opens while the shared ControllerStates dialog
 * lock is false.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading;
using AlertDialog = Android.App.AlertDialog;
using Console = System.Console;


namespace keydepositor
{
	[Activity(Label = "CredentialUserSettingsActivity")]
	public class CredentialUserSettingsActivity : Activity
	{
        /// <summary>
        /// Paired with mIds by index: entry i of the names belongs to id i, and every click handler
        /// turns a row position into an id through mIds.
        /// </summary>
        private List<string> mItems;
        private List<long> mIds;
        private ListView mListView;
        private RACSDataBase _database;
        private BaseUserInterface _ui;



        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            SetContentView(Resource.Layout.ListView);

            Title = GetString(Resource.String.CredentialUserSettingsTitle);

            mListView = FindViewById<ListView>(Resource.Id.lstView);
            _ui = new BaseUserInterface();
            _database = new RACSDataBase(this);
            // The first adapter shows bare names; OnResume, which Android runs after OnCreate,
            // calls UpdateList and replaces them with "[id] name" labels.
            mItems = _database.DBGetCredentialsnamesNodel();
            mIds = _database.DBGetCredentialsIdsNodel();
            // Clears the shared lock so that DialogAddCredential can open; that method sets it
            // back to true when it shows the add dialog.
            ControllerStates.Instance._dialogLock = false;

            var adapter = new UserListAdapter(this, mItems);
            mListView.Adapter = adapter;

            // A tap opens a read-only summary; a long press goes through the context menu
            // registered below.
            mListView.ItemClick += this.MListView_ItemClick;

            RegisterForContextMenu(mListView);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {

            // Menu entries come from the popup_menu string array, and each item id equals its
            // array index. OnContextItemSelected treats id 0 as edit and id 1 as delete, so the
            // array order decides which action each entry runs.
            if (v.Id == Resource.Id.lstView)
            {
                var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
                string[] menuItems = Resources.GetStringArray(Resource.Array.popup_menu);
                for (int i = 0; i < menuItems.Length; i++)
                    menu.Add(0, i, i, menuItems[i]);


            }
        }


        public override bool OnContextItemSelected(IMenuItem item)
        {

            // info.Position is the row index; it is mapped through mIds to the database id before
            // the credential is loaded.
            var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int menuItemIndex = item.ItemId;

            RACSCredential credential = _database.DBGetCredential(mIds[info.Position]);

            if (menuItemIndex == 0)
            {
                DialogEditCredential(credential);
            }

            if (menuItemIndex == 1)
            {
                DialogDeleteCredential(credential);
            }

            return true;
        }


        protected override void OnResume()
        {
            base.OnResume();
            Console.WriteLine("onresume");
            // Rebuilds the list on every resume, so it reflects changes made while the activity
            // was in the background.
            UpdateList();
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {

            MenuInflater.Inflate(Resource.Menu.userlayoutmenu, menu);
            return base.OnCreateOptionsMenu(menu);

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            var id = item.ItemId;

            switch (id)
            {

                // The action bar's up arrow behaves like the back button.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.action_add:

                    // The new credential's id is the current maximum plus one; for example, a
                    // maximum of 41 gives the new credential id 42.
                    long tid = _database.DBGetCredentialMaxId();

                    DialogAddCredential(tid + 1);

                    break;

            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Looks up the tapped row's id in mIds, loads that credential and opens the summary dialog
        /// for it.
        /// </summary>
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Console.WriteLine(mIds[e.Position]);
            RACSCredential credential = _database.DBGetCredential(mIds[e.Position]);

            DialogCredential(credential);

            Console.WriteLine(credential.Name);

        }

        /// <summary>
        /// Offers the same edit and delete actions as the context menu, anchored on the pressed
        /// row's view and chosen by menu item id rather than by index.
        /// </summary>
        private void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {

            RACSCredential credential = _database.DBGetCredential(mIds[e.Position]);

            var popup = new PopupMenu(this, mListView.GetChildAt(e.Position));
            

            //populate the menu xml
            popup.Inflate(Resource.Menu.popupcredential);

            popup.MenuItemClick += (s, a) =>
            {

                switch (a.Item.ItemId)
                {
                    case Resource.Id.menu_Edit:

                        DialogEditCredential(credential);

                        break;

                    case Resource.Id.menu_Delete:

                        DialogDeleteCredential(credential);

                        break;

                }
            };
            popup.Show();
        }

        void DialogAddCredential(long x)
        {
            // While the lock is true, a call does nothing. It is set before the dialog is built,
            // so a repeated tap cannot open a second add dialog.
            if (ControllerStates.Instance._dialogLock == false)
            {


                ControllerStates.Instance._dialogLock = true;
                List<string> rights = _database.DBGetRightsnames();
                List<long> rightsids = _database.DBGetRightsIds();
                // Only factors that are not yet assigned to a credential are offered, as parallel
                // name and id lists.
                List<string> factors = _database.DBGetUnassignedFactorsnames();
                List<long> factorsids = _database.DBGetUnassignedFactorsids();


                // The new credential starts with id x and fixed initial values; the dialog
                // receives it together with the parallel lists for rights, free factors and
                // groups.
                RACSCredential cred = new RACSCredential((int)x, 0, true, "", 1, false, "", "", false, -1, 0);

                List<string> groups = _database.DBGetUserGroupsNames();
                List<long> groupids = _database.DBGetUserGroupsIds();

                var activity = FragmentManager.BeginTransaction();

                CredentialUserSettingsAddDialog dialogFetch = new CredentialUserSettingsAddDialog(cred, rights, rightsids, factors, factorsids, groups, groupids);
                dialogFetch.Show(activity, "tad");
                // The result of the add dialog arrives through
                // dialog_mCredentialUserSettingsAddDialogOK, which does the actual insert.
                dialogFetch.mCredentialUserSettingsAddDialogOK += dialog_mCredentialUserSettingsAddDialogOK;

            }
        }





        /// <summary>
        /// Asks for confirmation with the text "[id] name". On OK, it first releases the
        /// credential's factors by assigning them to credential 0, then removes its right links and
        /// its user link. After that it deletes the credential, the linked user and that user's
        /// group links, and refreshes the list. Cancel does nothing.
        /// </summary>
        void DialogDeleteCredential(RACSCredential cred)
        {
            string questionstring = "[" + cred.ID.ToString() + "] " + cred.Name;
            _ui.ShowDialog(this, questionstring, GetString(Resource.String.QuestionDeleteUser), true, "OK", GetString(Resource.String.QuestionCancel), new Action(() =>
            {
                List<long> factorids = _database.DBGetAssignedFactorsids((int)cred.ID);
                if (factorids != null)
                {
                    foreach (long id in factorids)
                    {
                        _database.DBFactorAssignCredential((int)id, 0);
                    }
                }


                _database.DBDelCredential2RightByCredential(cred.ID);

                _database.DBCredentialAssignUser(cred.ID, 0);
                _database.DBDelCredential(cred.ID);
                _database.DBDelUser(cred.UserID);
                _database.DBDelUser2GroupByUser(cred.UserID);

                UpdateList();

            }), new Action(() =>
            {
                return;
            }));

        }


        void DialogEditCredential(RACSCredential cred)
        {

            // Builds a right name for each right id linked to the credential, with one lookup per
            // id; a null id list leaves the name list empty.
            List<string> assignedrightsnames = new List<string>();
            List<long> assignedrightsids = _database.DBGetRightsIdsByCredential(cred.ID);

            if (assignedrightsids != null)
            {
                foreach (var t in assignedrightsids)
                {
                    assignedrightsnames.Add(_database.DBGetRight(t).Name);
                }
            }


            // The edit dialog is given only the factors already assigned to this credential, while
            // all user groups are offered.
            List<string> factors = _database.DBGetAssignedFactorsnames(cred.ID);
            List<long> factorsids = _database.DBGetAssignedFactorsids(cred.ID);


            List<string> groups = _database.DBGetUserGroupsNames();
            List<long> groupids = _database.DBGetUserGroupsIds();



            var activity = FragmentManager.BeginTransaction();

            CredentialUserSettingsEditDialog dialogEdit = new CredentialUserSettingsEditDialog(cred, assignedrightsnames, assignedrightsids, factors, factorsids, groups, groupids);
            dialogEdit.Show(activity, "tad");
            // The edited values come back through dialog_mOnCredentialUserSettingsEditComplete,
            // which writes them on a worker thread.
            dialogEdit.mOnCredentialUserSettingsEditComplete += dialog_mOnCredentialUserSettingsEditComplete;



        }

        /// <summary>
        /// Builds a multi-line summary from the credential, its factors, its rights and its user's
        /// settings and groups, then shows it in a GeneralDialog2. Each name is followed by "; ".
        /// </summary>
        void DialogCredential(RACSCredential cred)
        {
            List<long> factorids = _database.DBGetAssignedFactorsids(cred.ID);
            string factors = "";


            if (factorids != null)
            {
                foreach (long t in factorids)
                {
                    RACSFactor f = _database.DBGetFactor(t);
                    factors = factors + f.Name + "; ";
                }
            }
            if (factors.Length > 0)
            {
                factors = factors.Substring(0, factors.Length);
            }

            List<long> rightsidsbymaster = _database.DBGetRightsIdsByCredential(cred.ID);

            _database.DBGetCredential2RightCredIds();

            string rightss = "";

            if (rightsidsbymaster != null)
            {

                // Long right lists are cut down. With 12 rights, only the first 9 names are
                // listed, followed by " ..."; with 10 or fewer, all of them are listed.
                if (rightsidsbymaster.Count > 10)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        RACSRights r = _database.DBGetRight(rightsidsbymaster[j]);
                        rightss = rightss + r.Name + "; ";
                    }
                    rightss += " ...";
                }
                else
                {
                    foreach (long t in rightsidsbymaster)
                    {
                        RACSRights r = _database.DBGetRight(t);
                        rightss = rightss + r.Name + "; ";
                    }
                }
            }

            if (rightss.Length > 0)
            {
                rightss = rightss.Substring(0, rightss.Length);
            }





            RACSUser user = _database.DBGetUser(cred.UserID);
            string groups = "";


            // A credential without a stored user gets a placeholder user with id -1, so the group
            // lookup and the FastGet check below still have an object to read.
            if (user == null)
            {
                user = new RACSUser(-1, "", false, -1, 0, 0, "");
            }

            List<long> groupids = _database.DBGetUser2GroupAssignedtoUser(user.ID);

            if (groupids != null)
            {
                foreach (long t in groupids)
                {

                    RACSUserGroup dr = _database.DBGetUserGroup(t);

                    // Group ids whose lookup returns null are skipped instead of adding an empty
                    // name.
                    if (dr != null)
                    {
                        groups = groups + dr.Name + "; ";
                    }
                }
            }

            if (groups.Length > 0)
            {
                // Removes the trailing "; " from the group names, turning "A; B; " into "A; B".
                groups = groups.Substring(0, groups.Length - 2);
            }


            string fastget = GetString(Resource.String.SettingOff);
            if (user.FastGet == true)
            {
                fastget = GetString(Resource.String.SettingOn);
            }

            string master = GetString(Resource.String.SettingOff);
            if (cred.Master == true)
            {
                master = GetString(Resource.String.SettingOn);
            }

            // Each section is a label line followed by a tab-indented value, and sections are
            // separated by a blank line.
            string questionstring = GetString(Resource.String.CardID) + "\r\n\t" + cred.ID + "\r\n\r\n"
                                  + GetString(Resource.String.BoxCredentialName) + "\r\n\t" + cred.Name + "\r\n\r\n"
                                  + GetString(Resource.String.RightSelectLabel) + "\r\n\t" + factors + "\r\n\r\n"
                                  + GetString(Resource.String.RightLabel) + "\r\n\t" + rightss + "\r\n\r\n"
                                  + GetString(Resource.String.CredentialFastGetLabel) + "\r\n\t" + fastget + "\r\n\r\n"
                                  + GetString(Resource.String.CredentialMasterLabel) + "\r\n\t" + master
                                  ;








            var activity1 = FragmentManager.BeginTransaction();

            GeneralDialog2 dialogFetc = new GeneralDialog2(questionstring);
            dialogFetc.Show(activity1, "tad");





        }



        /// <summary>
        /// Shows an indeterminate progress dialog and starts a thread that posts two actions to the
        /// UI thread. The first reloads names and ids and sets a new adapter with labels such as
        /// "[7] Desk"; the second hides the progress dialog. Because they are posted in this order,
        /// the dialog is hidden after the list has been rebuilt.
        /// </summary>
        private void UpdateList()
        {


            var progress = ProgressDialog.Show(this, GetString(Resource.String.PleaseWait), GetString(Resource.String.ProcessingRequest), true);

            new Thread(new ThreadStart(delegate
            {

                RunOnUiThread(() =>
                {


                    mItems = _database.DBGetCredentialsnamesNodel();


                    List<string> tempmitems = new List<string>();

                    mIds = _database.DBGetCredentialsIdsNodel();
                    int i = 0;
                    // Walks the names with a counter that indexes the id list at the same
                    // position, which relies on both lists having the same order and length.
                    foreach (var t in mItems)
                    {

                        tempmitems.Add("[" + mIds[i].ToString() + "] " + mItems[i]);

                        i = i + 1;
                    }
                    var adapter = new UserListAdapter(this, tempmitems);
                    mListView.Adapter = adapter;

                });


                RunOnUiThread(() =>
                {


                    progress.Hide();


                });



            })).Start();

        }


        /// <summary>
        /// Shared by the add and edit handlers. Each handler assigns it before queueing its work,
        /// and the worker's UI-thread callback dismisses whatever dialog it holds at that point.
        /// </summary>
        ProgressDialog progress = null;

        /// <summary>
        /// Shows a progress dialog, then queues ProceedEdit on the thread pool so that the database
        /// writes run off the UI thread.
        /// </summary>
        void dialog_mOnCredentialUserSettingsEditComplete(object sender, CredentialUserSettingsEditDialogOK e)
        {

            progress = Android.App.ProgressDialog.Show(
        this,
        GetString(Resource.String.PleaseWait),
        GetString(Resource.String.ProcessingRequest),
        false
    );

            ThreadPool.QueueUserWorkItem(new WaitCallback(_ =>
           ProceedEdit(e)
            ));


        }

        /// <summary>
        /// Rewrites the credential row, then replaces its factor and right sets. All current links
        /// are removed first and the selected ids are added back, so the stored sets end up exactly
        /// equal to the dialog's choice, and deselected factors are released to credential 0. The
        /// linked user is updated only if it exists, and the list is refreshed on the UI thread at
        /// the end.
        /// </summary>
        private void ProceedEdit(CredentialUserSettingsEditDialogOK e)
        {
            RACSCredential cred = e.EditCredential;
            List<int> factors = e.Factors;
            List<int> rightsids = e.Rights;
            // Some of the columns are written as fixed values rather than taken from cred; the
            // others come from the edited credential.
            _database.DBEditCredential((int)cred.ID, cred.UserID, false, cred.Name, cred.ThreadLevel, cred.Master, "", "", false, cred.BoxSize, cred.ExternalAllow);

            List<long> assignedFactorIds = _database.DBGetAssignedFactorsids((int)cred.ID);

            if (assignedFactorIds != null)
            {
                foreach (long temp in assignedFactorIds)
                {
                    _database.DBFactorAssignCredential((int)temp, 0);
                }
            }
            if (factors != null)
            {
                foreach (int f in factors)
                {
                    _database.DBFactorAssignCredential(f, cred.ID);
                }
            }


            _database.DBDelCredential2RightByCredential(cred.ID);
            if (rightsids != null)
            {
                foreach (int r in rightsids)
                {
                    _database.DBAddCredential2Right(cred.ID, r);
                }
            }

            RACSUser user = _database.DBGetUser(cred.UserID);
            if(user != null)
            {
                user.FobLimit = e.AddLimit;
                user.FastGet = e.AddFastGet;
                // The user's name always follows the credential's name.
                user.Name = e.EditCredential.Name;
                _database.DBEditUser(user);

                // Group membership is replaced, not merged: every existing link is removed before
                // the selected groups are added.
                _database.DBDelUser2GroupByUser(user.ID);
                if (e.AddGroup != null)
                {
                    foreach (int r in e.AddGroup)
                    {
                        _database.DBAddUser2Group(user.ID, r);
                    }
                }
            }


            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();
            });




        }


        /// <summary>
        /// Same pattern as the edit handler: a progress dialog is shown, then ProceedAdd runs on
        /// the thread pool.
        /// </summary>
        void dialog_mCredentialUserSettingsAddDialogOK(object sender, CredentialUserSettingsAddDialogOK e)
        {

            progress = Android.App.ProgressDialog.Show(
        this,
        GetString(Resource.String.PleaseWait),
        GetString(Resource.String.ProcessingRequest),
        false
    );

            ThreadPool.QueueUserWorkItem(new WaitCallback(_ =>
                ProceedAdd(e)));


        }

        /// <summary>
        /// Inserts the credential and links the selected factors and rights. It then creates a user
        /// for it, links the two, adds the selected groups, and finally refreshes the list and
        /// dismisses the progress dialog on the UI thread.
        /// </summary>
        private void ProceedAdd(CredentialUserSettingsAddDialogOK e)
        {
            RACSCredential cred = e.AddCredential;
            List<int> factors = e.AddFactor;

            _database.DBAddCredential(cred);
            if (factors != null)
            {
                foreach (int f in factors)
                {
                    _database.DBFactorAssignCredential(f, (int)cred.ID);
                }
            }


            List<int> rights = e.AddRight;
            if (rights != null)
            {
                foreach (int r in rights)
                {
                    _database.DBAddCredential2Right(cred.ID, r);
                }
            }
            // The new user's id is the current maximum plus one; for example, a maximum of 5 gives
            // user 6, which is then used for the user row, the credential link and the group
            // links.
            long userid = _database.DBGetUserMaxId();

            List<int> group = e.AddGroup;
            _database.DBAddUser(userid + 1, cred.Name, "False", "", e.AddFastGet, -1, e.AddLimit, 0, "");
            _database.DBCredentialAssignUser(cred.ID, userid + 1);

            if (group != null)
            {
                foreach (int g in group)
                {
                    _database.DBAddUser2Group(userid + 1, g);
                }
            }

            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();
            });

        }
    }


    /// <summary>
    /// Carries the add dialog's result: the new credential, the ids of the chosen factors, rights
    /// and groups, and the FastGet and limit settings. ProceedAdd skips any null list.
    /// </summary>
    public class CredentialUserSettingsAddDialogOK : EventArgs
    {

        private RACSCredential mAddCredential;
        private List<int> mAddFactor;
        private List<int> mAddRight;

        private List<int> mAddGroup;

        private bool mAddFastGet;
        private int mAddLimit;

        public List<int> AddFactor
        {
            get { return mAddFactor; }

            set { mAddFactor = value; }
        }

        public List<int> AddRight
        {
            get { return mAddRight; }

            set { mAddRight = value; }
        }

        public RACSCredential AddCredential
        {
            get { return mAddCredential; }

            set { mAddCredential = value; }
        }

        public List<int> AddGroup
        {
            get { return mAddGroup; }

            set { mAddGroup = value; }
        }

        public bool AddFastGet
        {
            get { return mAddFastGet; }

            set { mAddFastGet = value; }
        }

        public int AddLimit
        {
            get { return mAddLimit; }

            set { mAddLimit = value; }
        }


        /// <summary>
        /// Stores each argument through its property, unchanged; the lists are kept as the same
        /// references, not copied.
        /// </summary>
        public CredentialUserSettingsAddDialogOK(RACSCredential addcredential, List<int> Factors, List<int> Rights, List<int> Group, bool fastget, int limit)
        {

            AddCredential = addcredential;
            AddFactor = Factors;
            AddRight = Rights;
            AddGroup = Group;
            AddFastGet = fastget;
            AddLimit = limit;
        }

    }
}
