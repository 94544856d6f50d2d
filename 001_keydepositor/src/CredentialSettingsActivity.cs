/*
 * Shows the credentials stored in the local RACSDataBase as a list and lets the user view, add,
 * edit or delete one through dialogs, writing every change back to the database. mIds is kept
 * parallel to the visible rows, so a row position from a click or context menu becomes a
 * credential id. OnCreate fills a first adapter, and OnResume and each save handler rebuild the
 * list through UpdateList. Adding is gated by the shared ControllerStates.Instance._dialogLock
 * flag. The save handlers store the credential first and then rewrite its factor and right links.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

namespace keydepositor
{
    [Activity(Label = "CredentialSettingsActivity")]
    public class CredentialSettingsActivity : Activity
    {
        /// <summary>
        /// Credential names as returned by the database, in the same order as mIds.
        /// </summary>
        List<string> mItems;
        /// <summary>
        /// Credential ids, one per list row; index i holds the id of row i, so every position-based
        /// lookup depends on this list being reloaded together with the adapter.
        /// </summary>
        List<long> mIds;
        ListView mListView;
        RACSDataBase _database;
        BaseUserInterface _ui;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            this.SetContentView(Resource.Layout.credsettings);

            // Create your application here
            this.Title = this.GetString(Resource.String.mdCredentials);
            mListView = FindViewById<ListView>(Resource.Id.list);
            _ui = new BaseUserInterface();

            _database = new RACSDataBase(this);

            // This first adapter shows bare names; OnResume runs after OnCreate and replaces it
            // with "[id] name" labels from UpdateList.
            mItems = _database.DBGetCredentialsnamesNodel();

            mIds = _database.DBGetCredentialsIdsNodel();

            // Clears the shared flag that DialogAddCredential sets, so the add dialog can open
            // once this screen is created.
            ControllerStates.Instance._dialogLock = false;

            UserListAdapter adapter = new UserListAdapter(this, mItems);

            mListView.Adapter = adapter;

            mListView.ItemClick += MListView_ItemClick;

            // A long press on the list now opens the context menu built in OnCreateContextMenu and
            // handled in OnContextItemSelected.
            RegisterForContextMenu(mListView);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v,
            IContextMenuContextMenuInfo menuInfo)
        {
            // Menu item ids are the array indexes 0, 1, … of the contextmenu string array;
            // OnContextItemSelected treats id 0 as edit and id 1 as delete.
            if (v.Id == Resource.Id.list)
            {
                var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
                string[] menuItems = this.Resources.GetStringArray(Resource.Array.contextmenu);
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

            // info.Position indexes mIds, so the row pressed must still match the ids loaded by
            // the last UpdateList.
            RACSCredential cred = _database.DBGetCredential(mIds[info.Position]);

            if (menuItemIndex == 0)
            { DialogEditCredential(cred); }
            if (menuItemIndex == 1)
            { DialogDeleteCredential(cred); }

            return true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            System.Console.WriteLine("onresume");
            UpdateList();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_credentialsettings, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            switch (id)
            {
                case Android.Resource.Id.Home:
                    this.OnBackPressed();
                    break;
                case Resource.Id.menu_addCredential:
                    // The new credential id is one above the current highest, e.g. a highest id of
                    // 7 gives 8; DialogAddCredential casts it to int.
                    long maxid = _database.DBGetCredentialMaxId();
                    DialogAddCredential(maxid+1);
                    break;
            }
 
            return base.OnOptionsItemSelected(item);
        }
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Logs the id of the tapped row before loading its full record.
            System.Console.WriteLine(mIds[e.Position]);

            RACSCredential cred = _database.DBGetCredential(mIds[e.Position]);
            DialogCredential(cred);

            System.Console.WriteLine(cred.Name);
        }
        private void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Resolves the pressed row to its credential and offers edit or delete through a popup
            // menu from listcontext_menu.
            RACSCredential cred = _database.DBGetCredential(mIds[e.Position]);

            PopupMenu popupMenu = new PopupMenu(this, mListView.GetChildAt(e.Position));
            popupMenu.Inflate(Resource.Menu.listcontext_menu);


            popupMenu.MenuItemClick += (s, a) => {
            switch (a.Item.ItemId)
                {
                    case Resource.Id.menu_EditCredential:
                            DialogEditCredential(cred);

                        break;
                    case Resource.Id.menu_DeleteCredential:
                            DialogDeleteCredential(cred);

                        break;
                }
            };

            popupMenu.Show();
        }

        private void DialogAddCredential(long x)
        {
            // While the flag is set, a further add request is ignored, so only one add dialog can
            // be open; nothing in this class clears it except OnCreate.
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                List<string> oRightNames;
                List<long> oRightIds;
                List<string> oFactorNames;
                List<long> oFactorIds;

                // All rights are offered, but only factors not yet assigned to any credential.
                oRightNames = _database.DBGetRightsnames();
                oRightIds = _database.DBGetRightsIds();
                oFactorNames = _database.DBGetUnassignedFactorsnames();
                oFactorIds = _database.DBGetUnassignedFactorsids();

                // Builds the starting credential for the dialog with the new id as its first
                // argument and fixed initial values for the rest.
                RACSCredential cred = new RACSCredential((int)x, 0, true, "", 1, false, "", "", false, -1, 0);

                FragmentTransaction ft;

                ft = FragmentManager.BeginTransaction();
                CredentialSettingsAddDialog add = new CredentialSettingsAddDialog(cred, oRightNames, oRightIds, oFactorNames, oFactorIds);

                add.Show(ft, "tad");
                // The dialog raises this event with the entered data;
                // dialog_mCredentialSettingsAddDialogOK then writes it to the database.
                add.mCredentialSettingsAddDialogOK += new EventHandler<CredentialSettingsAddDialogOK>(dialog_mCredentialSettingsAddDialogOK);
            }
        }

        private void DialogDeleteCredential(RACSCredential cred)
        {
            // Label shown in the confirmation, e.g. id 5 and name "Front" give "[5] Front".
            string str = "[" + cred.ID.ToString() + "] " + cred.Name;

            _ui.ShowDialog(this, str, this.GetString(Resource.String.db_RemoveOkQuestion), true, "OK", this.GetString(Resource.String.db_RemoveCancelResponse),
                () =>
                {
                    //Need to handle assigned Factors and Rights before we delete!!!!
                    List<long> fids = _database.DBGetAssignedFactorsids((int)cred.ID);
                    // When the query returns null the loop is skipped; otherwise each assigned
                    // factor is set back to credential 0.
                    if (fids != null)
                    {
                        foreach (long i in fids)
                        {
                            _database.DBFactorAssignCredential((int)i, 0);
                        }
                    }

                    // Right links and the user assignment are cleared before the credential row
                    // itself is removed, so no link still points at the deleted id.
                    _database.DBDelCredential2RightByCredential(cred.ID);
                    _database.DBCredentialAssignUser(cred.ID, 0);

                    _database.DBDelCredential(cred.ID);
                    // Refreshes rows and mIds so positions stay valid after the delete.
                    UpdateList();
                }, () =>
                {
                    return;
                });

        }

        private void DialogEditCredential(RACSCredential cred)
        {
            // Starts empty so that, when no rights are linked, the dialog still receives a
            // non-null names list.
            List<string> oRightNames = new List<string> { };
            List<long> oRightIds;
            List<string> oFactorNames;
            List<long> oFactorIds;
            Android.App.FragmentTransaction ft;

            // Names are looked up one id at a time, so oRightNames stays in the same order as
            // oRightIds.
            oRightIds = _database.DBGetRightsIdsByCredential(cred.ID);

            if( oRightIds != null)
            {          
                 foreach( long i in oRightIds)
                 {
                    oRightNames.Add(_database.DBGetRight(i).Name);
                 }
            }

            oFactorNames = _database.DBGetAssignedFactorsnames(cred.ID);
            oFactorIds = _database.DBGetAssignedFactorsids(cred.ID);

            ft = FragmentManager.BeginTransaction();
            CredentialSettingsEditDialog add = new CredentialSettingsEditDialog(cred,oRightNames,oRightIds,oFactorNames,oFactorIds);

            add.Show(ft, "tad");
            // The dialog raises this event on confirm, handled by
            // dialog_mOnCredentialSettingsEditComplete.
            add.mOnCredentialSettingsEditComplete += new EventHandler<CredentialSettingsEditDialogOK>(dialog_mOnCredentialSettingsEditComplete);
        }

        private void DialogCredential(RACSCredential cred)
        {
            List<long> fids;
            string sFactors = "";
            List<long> REids;
            string sRE = "";
            string str;

            // Factor names are joined with "; " and the last two characters are cut, e.g. "A; B; "
            // becomes "A; B".
            fids = _database.DBGetAssignedFactorsids(cred.ID);
            if (fids != null)
            {
                foreach (long i in fids)
                {
                    RACSFactor f = _database.DBGetFactor(i);
                    sFactors = sFactors + f.Name + "; ";
                }
            }
            if (sFactors.Length > 0)
                sFactors = sFactors.Substring(0, sFactors.Length - 2); //remove trailing separator

            //all rights and Exits going to a given credential
            REids = _database.DBGetRightsIdsByCredential(cred.ID);
            _database.DBGetCredential2RightCredIds();

            // Right names are joined the same way; with no rights sRE stays empty and the section
            // is shown blank.
            if (REids != null)
            {
                foreach (long i in REids)
                {
                    RACSRights r = _database.DBGetRight(i);

                    sRE = sRE + r.Name + "; ";
                }
            }
            if (sRE.Length > 0)
                sRE = sRE.Substring(0, sRE.Length - 2); //remove trailing separator

            str = this.GetString(Resource.String.mdIDTitle) + "\r\n\t" + cred.ID + "\r\n\r\n"
                + this.GetString(Resource.String.mdNameTitle) + "\r\n\t" + cred.Name + "\r\n\r\n"
                + this.GetString(Resource.String.mdFactorTitle) + "\r\n\t" + sFactors + "\r\n\r\n"
                + this.GetString(Resource.String.mdCRERights) + "\r\n\t" + sRE + "\r\n\r\n"
                + this.GetString(Resource.String.mdUserIDTitle) + "\r\n\t" + cred.UserID;
            // Read-only detail dialog with a single OK button whose action does nothing.
            _ui.ShowDialog(this, str, this.GetString(Resource.String.db_CredentialTitle), false, "OK", () => { return; });

        }

        /// <summary>
        /// Rebuilds the labelled rows from fresh names and ids; both lists are read by the same
        /// index i, so they must come back with equal length and order, e.g. id 3 and name "Guest"
        /// give "[3] Guest".
        /// </summary>
        void UpdateList()
        {
            mItems = _database.DBGetCredentialsnamesNodel();
            List<string> items = new List<string> { };
            mIds = _database.DBGetCredentialsIdsNodel();

            int i = 0;
            foreach (string f in mItems)
            {
                items.Add("[" + mIds[i].ToString() + "] " + mItems[i]);
                i++;
            }

            UserListAdapter adapter = new UserListAdapter(this, items);

            mListView.Adapter = adapter;
        }

        /// <summary>
        /// Saves an edit by updating the credential fields, then replacing its factor and right
        /// links with the lists chosen in the dialog.
        /// </summary>
        void dialog_mOnCredentialSettingsEditComplete(object sender, CredentialSettingsEditDialogOK e)
        {
            RACSCredential cred = e.EditCredential;
            List<int> factors = e.Factors;
            List<int> rights = e.Rights;

            // The third argument is always false and two string arguments are always empty here,
            // whatever the edited credential held.
            _database.DBEditCredential(cred.ID, cred.UserID, false, cred.Name, cred.ThreadLevel, cred.Master, "", "", false, cred.BoxSize, cred.ExternalAllow);

            //Remove all Factor assignments then reassign to a new credential.
            foreach (long i in _database.DBGetAssignedFactorsids((int)cred.ID))
            {
                _database.DBFactorAssignCredential((int)i, 0);
            }


            // A null factor list leaves the credential with no factors, because all its old
            // assignments were cleared just above.
            if (factors != null)
            {
                foreach (int i in factors)
                {
                    _database.DBFactorAssignCredential(i, cred.ID); // Credentials cannot detect duplicates. So they just remove all and find the ones assigned.
                }
            }

            _database.DBDelCredential2RightByCredential(cred.ID); // Credentials cannot detect duplicates.
            if (rights != null)
            {            
                foreach (int i in rights)
                {
                    _database.DBAddCredential2Right(cred.ID, i);  // Credentials cannot detect duplicates.
                }
            }

            // Reloads the list so the edited name and id appear.
            UpdateList();

        }

        /// <summary>
        /// Stores a new credential, then assigns the chosen factors and links the chosen rights to
        /// its id.
        /// </summary>
        void dialog_mCredentialSettingsAddDialogOK(object sender, CredentialSettingsAddDialogOK e)
        {
            RACSCredential cred = e.AddCredential;
            List<int> factors = e.AddFactor;

            // The credential row is written first so the factor and right links below refer to an
            // id that already exists.
            _database.DBAddCredential(cred);

            if (factors != null)
            {
                foreach (int i in factors)
                {
                    _database.DBFactorAssignCredential(i, (int)cred.ID);
                }
            }

            List<int> rights = e.AddRight;

            // A null rights list from the dialog adds no links.
            if (rights != null)
            {
                foreach (int i in rights)
                {
                    _database.DBAddCredential2Right(cred.ID,i);
                }
            }

            UpdateList();
        }

    }


}
