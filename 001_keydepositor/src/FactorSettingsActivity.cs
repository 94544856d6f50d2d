/*
 * Shows the stored factors (cards and PINs) in a list and lets the user view, add, edit or delete
 * one. Adds and edits coming from dialogs write to the RACSDataBase on a thread-pool thread behind
 * a progress dialog, then reload the list on the UI thread. UpdateList rebuilds mIds in the same
 * order as the adapter rows, so row positions from clicks and the context menu map to factor ids.
 * In one controller mode it leaves a single factor out of the list. A card factor has Type 254,
 * and the code treats every other type as a PIN.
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

using System.Threading;

namespace keydepositor
{
    [Activity(Label = "FactorSettingsActivity")]
    public class FactorSettingsActivity : Activity
    {
        /// <summary>
        /// Factor names loaded in OnCreate; UpdateList does not reload this list.
        /// </summary>
        List<string> mItems;
        /// <summary>
        /// Factor ids matching the list rows by position; UpdateList clears and refills this same
        /// list, so it must be created here before the first UpdateList.
        /// </summary>
        List<long> mIds;
        ListView mListView;
        RACSDataBase _database;
        BaseUserInterface _ui;
        /// <summary>
        /// Progress dialog shown while a dialog result is written, dismissed on the UI thread once
        /// the list is reloaded.
        /// </summary>
        ProgressDialog progress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.ActionBar.SetDisplayHomeAsUpEnabled(true);

            this.SetContentView(Resource.Layout.factorsettings);

            // Create your application here
            this.Title = this.GetString(Resource.String.mdFactors);
            mListView = FindViewById<ListView>(Resource.Id.flist);
            _ui = new BaseUserInterface();

            _database = new RACSDataBase(this);

            mItems = _database.DBGetFactorsnames();

            // No adapter is set here; the list gets its rows from UpdateList when OnResume runs
            // after OnCreate.
            mIds = _database.DBGetFactorsIds();

            // Clears the shared flag that the add dialogs set, so an add dialog can open on this
            // screen.
            ControllerStates.Instance._dialogLock = false;

            mListView.ItemClick += MListView_ItemClick;

            RegisterForContextMenu(mListView);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v,
            IContextMenuContextMenuInfo menuInfo)
        {
            // Menu item ids are the array indexes of contextmenu; OnContextItemSelected treats 0
            // as edit and 1 as delete.
            if (v.Id == Resource.Id.flist)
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

            // info.Position indexes mIds, which UpdateList keeps aligned with the rows shown,
            // including the skipped factor.
            RACSFactor factor = _database.DBGetFactor(mIds[info.Position]);

            if (menuItemIndex == 0)
            { DialogEditFactor(factor); }
            if (menuItemIndex == 1)
            { DialogDeleteFactor(factor); }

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
            MenuInflater.Inflate(Resource.Menu.menu_factorsettings, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The highest id is read before the switch so both add branches propose the same next
            // id, e.g. a highest of 11 gives 12.
            long maxid = _database.DBGetFactorMaxId();

            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
                case Resource.Id.menu_addcardFactor:
                    DialogAddFactorCard(maxid + 1);
                    break;
                case Resource.Id.menu_addpinFactor:
                    DialogAddFactorPin(maxid + 1);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Logs the id of the tapped row before loading the factor.
            System.Console.WriteLine(mIds[e.Position]);

            RACSFactor factor = _database.DBGetFactor(mIds[e.Position]);
            DialogFactor(factor);
            System.Console.WriteLine(factor.Name);
        }
        private void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Resolves the pressed row to its factor and offers edit or delete through a popup
            // menu anchored to the list.
            RACSFactor factor = _database.DBGetFactor(mIds[e.Position]);

            PopupMenu popupMenu = new PopupMenu(this, mListView);
            popupMenu.Inflate(Resource.Menu.listcontext_menu);


            popupMenu.MenuItemClick += (s, a) => {
                switch (a.Item.ItemId)
                {
                    case Resource.Id.menu_EditFactor:
                        DialogEditFactor(factor);

                        break;
                    case Resource.Id.menu_DeleteFactor:
                        DialogDeleteFactor(factor);

                        break;
                }
            };

            popupMenu.Show();
        }

        private void DialogDeleteFactor(RACSFactor factor)
        {
            String str;

            // If a credential still holds this factor, the message adds a warning with that
            // credential's id; the user can still confirm the delete.
            RACSCredential cred = _database.FindCredentialWithFactorId(factor.ID);

            if (cred == null)
            {
                str = "[" + factor.ID.ToString() + "] " + factor.Name;
            }
            else
            {
                // E.g. factor 4 "Card A" held by credential 2 gives "[4] Card A", the assigned
                // warning, "2" and the removal note on separate lines.
                str = "[" + factor.ID.ToString() + "] " + factor.Name + "\n"
                    + this.GetString(Resource.String.db_AssignedCredentialError) + "\n"
                    + cred.ID + "\n" + this.GetString(Resource.String.db_NeedRemoveError);
            }

            _ui.ShowDialog(this, str, this.GetString(Resource.String.db_FactorRemoveOkQuestion), true, "OK", this.GetString(Resource.String.db_RemoveCancelResponse),
                () =>
                {
                    // On confirm the factor is deleted, then its credential link is set to 0 and
                    // its stored value is emptied.
                    _database.DBDelFactor( factor.ID);

                    _database.DBFactorAssignCredential(factor.ID, 0);

                    _database.DBFactorAssignValue(factor.ID, "");

                    UpdateList();
                }, () =>
                {
                    return;
                });

        }

        private void DialogEditFactor(RACSFactor factor)
        {
            FragmentTransaction ft;
            ft = FragmentManager.BeginTransaction();
            // Unlike the add dialogs, editing is not gated by the shared dialog lock.
            FactorSettingsEditDialog dialog = new FactorSettingsEditDialog(factor);
            dialog.Show(ft, "tad");
            dialog.mOnFactorSettingsEditComplete += new EventHandler<FactorSettingsEditDialogOK>(dialog_mOnFactorSettingsEditComplete);

        }

        private void DialogAddFactorCard(long x)
        {
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                // Type 254 marks a card; the default name uses the new id, e.g. x = 8 gives
                // "Factor 8".
                RACSFactor factor = new RACSFactor((int)x, 0, false, "Factor " + x.ToString(), "", 254, 0, false, false);

                FragmentTransaction ft;

                ft = FragmentManager.BeginTransaction();
                FactorSettingsAddCardDialog dialog = new FactorSettingsAddCardDialog(factor);

                dialog.Show(ft, "tad");
                dialog.mFactorSettingsAddCardDialogOK += new EventHandler<FactorSettingsAddCardDialogOK>(dialog_mFactorSettingsAddCardDialogOK);

            }
        }

        private void DialogAddFactorPin(long x)
        {
            if (!ControllerStates.Instance._dialogLock)
            {
                ControllerStates.Instance._dialogLock = true;
                // Same as the card case but with type 1, which DialogFactor treats as a PIN.
                RACSFactor factor = new RACSFactor((int)x, 0, false, "Factor " + x.ToString(), "", 1, 0, false, false);

                FragmentTransaction ft;

                ft = FragmentManager.BeginTransaction();
                FactorSettingsAddPinDialog dialog = new FactorSettingsAddPinDialog(factor);

                dialog.Show(ft, "tad");
                dialog.mFactorSettingsAddPinDialogOK += new EventHandler<FactorSettingsAddPinDialogOK>(dialog_mFactorSettingsAddPinDialogOK);

            }
        }

        private void DialogFactor(RACSFactor factor)
        {
            string str;
            String value="";
            String card = this.GetString(Resource.String.db_1CardEncoding);
            string credID = "";

            // A card value is stored as hex text; leading zeros are removed and it is shown in
            // decimal, e.g. "00001A" becomes "1A" and then 26.
            if( factor.Type==254) // card
            {
                // If trimming or parsing throws, the exception is swallowed and value keeps its
                // last assignment: the trimmed text, or "" if TrimStart itself failed.
                try
                {
                    value = factor.Value.TrimStart('0');
                    value = Int64.Parse(value, System.Globalization.NumberStyles.HexNumber).ToString();

                }
                catch { }
            }
            else
            {
                // "*" padded to four characters gives "****", so a PIN value is never shown.
                value = "*".PadRight(4,'*');
                card = this.GetString(Resource.String.db_4PinEncoding);
            }   
            
            // The credential's name is shown when the lookup finds one; otherwise the field stays
            // empty.
            RACSCredential cred = _database.DBGetCredential(factor.CredentialID);
            if(cred!=null)
                credID = cred.Name;

            str = this.GetString(Resource.String.mdIDTitle) + "\r\n\t" + factor.ID + "\r\n\r\n"
                + this.GetString(Resource.String.mdNameTitle) + "\r\n\t" + factor.Name + "\r\n\r\n"
                + this.GetString(Resource.String.mdValueTitle) + "\r\n\t" + value + "\r\n\r\n"
                + this.GetString(Resource.String.mdEncoding) + "\r\n\t" + card + "\r\n\r\n"
                + this.GetString(Resource.String.mdCredentialsTitle) + "\r\n\t" + credID;

            // Status is shown only for single-use PINs: the available text while unused, otherwise
            // the single-use title.
            if(factor.Type != 254 && factor.OneUse)
            {
                string temp = this.GetString(Resource.String.mdSingleUseTitle); ;
                if (!factor.Used)
                {
                    temp = this.GetString(Resource.String.mdSingleAvailable);
                }
                str = str + "\r\n\r\n" + this.GetString(Resource.String.mdStatusTitle) + "\r\n\t" + temp;
            }

            FragmentTransaction t = FragmentManager.BeginTransaction();
            GeneralDialog2 dialog2 = new GeneralDialog2(str);
            dialog2.Show(t, "tad");
        }

        void dialog_mFactorSettingsAddPinDialogOK(object sender, FactorSettingsAddPinDialogOK e)
        {

            // Blocks the screen while the new PIN is stored; the write runs on a pool thread so
            // the UI thread stays free.
            this.progress = ProgressDialog.Show(this, this.GetString(Resource.String.ProgressDialog_Busy_title), this.GetString(Resource.String.ProgressDialog_Busy_message), false);
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => ProceedAddPin(e)));
        }

        private void ProceedAddPin(FactorSettingsAddPinDialogOK e)
        {
            RACSFactor factor = e.AddFactorPin;

            // Unlike the card insert, this call also passes OneUse, so a PIN can be stored as
            // single-use.
            _database.DBAddFactor(factor.ID, 0, false, factor.Name, factor.Value, factor.Type, factor.Status, factor.OneUse);

            // List and dialog changes must run on the UI thread, so the reload and the dismiss are
            // posted there after the write.
            RunOnUiThread(() =>
            {
                UpdateList();
                this.progress.Dismiss();
            });
        }


        void dialog_mFactorSettingsAddCardDialogOK(object sender, FactorSettingsAddCardDialogOK e)
        {

            this.progress = ProgressDialog.Show(this, this.GetString(Resource.String.ProgressDialog_Busy_title), this.GetString(Resource.String.ProgressDialog_Busy_message), false);
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => ProceedAddCard(e)));
        }

        private void ProceedAddCard(FactorSettingsAddCardDialogOK e)
        {
            RACSFactor factor = e.AddFactorCard;

            // The card is inserted with credential 0 and false, so a new card starts unassigned.
            _database.DBAddFactor(factor.ID, 0, false, factor.Name, factor.Value, factor.Type, factor.Status);

            RunOnUiThread(() =>
            {
                UpdateList();
                this.progress.Dismiss();
            });

        }

        void dialog_mOnFactorSettingsEditComplete(object sender, FactorSettingsEditDialogOK e)
        {

            this.progress = ProgressDialog.Show(this, this.GetString(Resource.String.ProgressDialog_Busy_title), this.GetString(Resource.String.ProgressDialog_Busy_message), false);
            ThreadPool.QueueUserWorkItem(new WaitCallback(o => ProceedEdit(e)));
        }

        private void ProceedEdit(FactorSettingsEditDialogOK e)
        { 
            RACSFactor factor = e.UpdateFactor;

            // Keeps the factor's credential link as the edit dialog returned it, with false in the
            // third argument.
            _database.DBEditFactor( factor.ID, factor.CredentialID, false, factor.Name, factor.Value, factor.Type, factor.Status);

            RunOnUiThread(() =>
            {
                this.UpdateList();
                this.progress.Dismiss();
            });
        }

        /// <summary>
        /// Alternative rebuild that labels rows "[id] name" from the NoDel name and id lists, read
        /// by the same index.
        /// </summary>
        void UpdateListOld()
        {
            mItems = _database.DBGetFactorsnamesNoDel();
            List<string> items = new List<string> { };
            mIds = _database.DBGetFactorsIdsNoDel();

            int i=0;
            foreach(string f in  mItems)
            {
                items.Add("[" + mIds[i].ToString()+ "] "  + mItems[i]);
                i++;
            }

            UserListAdapter adapter = new UserListAdapter(this, items);

            mListView.Adapter = adapter;
        }

        /// <summary>
        /// Shows an indeterminate progress dialog, then starts a thread that posts the reload to
        /// the UI thread and afterwards posts the hide, so the hide runs after the adapter is set.
        /// The database read happens inside the first posted block, so it also runs on the UI
        /// thread.
        /// </summary>
        void UpdateList()
        {
            Android.App.ProgressDialog progressDialog;

            progressDialog = ProgressDialog.Show(this, this.GetString(Resource.String.ProgressDialog_Busy_title), this.GetString(Resource.String.ProgressDialog_Busy_message), true);
            System.Threading.Thread backgroundThread = new System.Threading.Thread(
                (ThreadStart)delegate()
                {
                    RunOnUiThread(() =>
                    {
                        List<RACSFactor> items = new List<RACSFactor>();
                        List<RACSFactor> factors = _database.DBGetFactorsNoDel();


                        // mIds is refilled in step with items, so row n of the new adapter has id
                        // mIds[n].
                        mIds.Clear();

                        bool passthis = false;
                        foreach (RACSFactor f in factors)
                        {

                            // When PersonalDeposit is on and RCC512mode is 4, the factor whose ID
                            // equals InstantId is left out, e.g. factors 1, 2, 3 with InstantId 2
                            // give rows 1 and 3 and mIds [1, 3].
                            if(ControllerStates.Instance.PersonalDeposit && Controller.BoxControllerStates.Instance.RCC512mode == 4
                                && f.ID == Controller.BoxControllerStates.Instance.InstantId)
                            {
                                passthis = true;
                            }

                            if (!passthis)
                            {
                                mIds.Add(f.ID);
                                items.Add(f);
                            }
                            else
                            {
                                // The flag is reset right after a skip, so only the matching
                                // factor is left out.
                                passthis = false;
                            }

                        }

                        FactorAdapter adapter = new FactorAdapter(this, items);

                        mListView.Adapter = adapter;
                    });

                    RunOnUiThread(() =>
                    {
                        // Hides this call's own progress dialog, which is separate from the
                        // progress field used by the add and edit handlers.
                        progressDialog.Hide();
                    });
                });
            backgroundThread.Start();
        }

    }



}
