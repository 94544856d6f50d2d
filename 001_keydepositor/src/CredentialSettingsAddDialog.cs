/*
 * Builds a dialog for creating a credential. It shows a default name and the ID taken from the
 * credential passed in, and lets the user pick rights and factors through ListDialog pickers fed
 * by parallel name and ID lists. Each picker replies with a semicolon-separated ID string, which a
 * handler parses into an int list and turns into a name summary through RACSDataBase lookups. On
 * OK it raises an event carrying a new RACSCredential and both ID lists. OnCreateView must run
 * before any click, because it creates the database helper and wires every handler.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace keydepositor
{
    /// <summary>
    /// Event payload for a finished add: the new credential, the factor IDs and the right IDs, kept
    /// exactly as passed in; a list is null when its picker was never answered.
    /// </summary>
    public class CredentialSettingsAddDialogOK : EventArgs
    {
        RACSCredential mAddCredential;
        List<int> mAddFactor;
        List<int> mAddRight;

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

        public CredentialSettingsAddDialogOK(RACSCredential addcredential, List<int> Factors, List<int> Rights)
        {
            AddCredential = addcredential;
            AddFactor = Factors;
            AddRight = Rights;
        }

    }

    public class CredentialSettingsAddDialog : DialogFragment
    {
        RACSCredential credential;
        /// <summary>
        /// Parallel lists: rightNames[i] names rightIds[i], and likewise for the factor pair; both
        /// pairs are handed unchanged to ListDialog.
        /// </summary>
        List<long> rightIds;
        List<string> rightNames;
        List<long> factorIds;
        List<string> factorNames;

        Button mButton;
        Button mButtonNegative;
        EditText mNameEdit;
        EditText mIdEdit;
        TextView mRightEdit;
        TextView mFactorsEdit;
        RACSDataBase _database;
        /// <summary>
        /// Factor IDs parsed from the last factor pick; stays null until that picker replies, and
        /// is sent as null on OK in that case.
        /// </summary>
        List<int> checkedid;
        /// <summary>
        /// Right IDs parsed from the last rights pick; null until that picker replies.
        /// </summary>
        List<int> checkedrightid;
        public event EventHandler<CredentialSettingsAddDialogOK> mCredentialSettingsAddDialogOK;

        /// <summary>
        /// Raw reply of whichever picker answered last; both pick handlers overwrite it.
        /// </summary>
        string checkedids = "";
        string checkedrightids = "";

        /// <summary>
        /// Stores references only; nothing is read until OnCreateView, so the credential must be
        /// non-null by then.
        /// </summary>
        public CredentialSettingsAddDialog(RACSCredential cred, List<string> rightNames, List<long> rightIds, List<string> factorNames, List<long> factorIds)
        {
            this.credential = cred;
            this.rightNames = rightNames;
            this.rightIds = rightIds;
            this.factorIds = factorIds;
            this.factorNames = factorNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.credential_settings_edit_dlg, container, false);
            // Both pick handlers use this helper to resolve picked IDs to names.
            _database = new RACSDataBase(LoginActivity.apcontext);

            mButton = view.FindViewById<Button>(Resource.Id.btnCommand);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btnCommandNegative);
            mNameEdit = view.FindViewById<EditText>(Resource.Id.tx);
            mIdEdit = view.FindViewById<EditText>(Resource.Id.txId);
            mRightEdit = view.FindViewById<TextView>(Resource.Id.right);
            mFactorsEdit = view.FindViewById<TextView>(Resource.Id.factors);

            // For a credential with ID 12, the name field shows "Credential 12" and the ID field
            // shows "12".
            mNameEdit.Text = "Credential " + credential.ID;
            mIdEdit.Text = credential.ID.ToString();

            // Outside taps do not close the dialog, so it can only be closed through OK, Cancel or
            // back.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);


            mRightEdit.Click += mRightEditClick;
            mFactorsEdit.Click += mFactorsEditClick;

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            Console.WriteLine(credential.Name);


            return view;
        }

        /// <summary>
        /// The new credential keeps the constructor's ID and takes the typed name; every other
        /// constructor argument is fixed here, so the user controls only the name and the two pick
        /// lists.
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {
            string name = mNameEdit.Text;
            int val = 1;
            RACSCredential mc = new RACSCredential((int)credential.ID, 0, false, name, val, false, "", "", false, -1, 0);
            if (mc != null)
            {
                // The event is invoked directly, so a handler must be subscribed before OK is
                // pressed.
                mCredentialSettingsAddDialogOK(this, new CredentialSettingsAddDialogOK(mc, checkedid, checkedrightid));
            }
            // OK, Cancel and the back key clear _dialogLock.
            ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }


        void MButtonNegativeClick(object sender, EventArgs e)
        {
           ControllerStates.Instance._dialogLock = false;
            Dismiss();
        }

        public override void OnCancel(Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            ControllerStates.Instance._dialogLock = false;
        }

        void mRightEditClick(object sender, EventArgs e)
        {
            // An empty ID list shows the toast from Resource.String.fsdd instead of opening a
            // picker.
            if (rightIds.Count > 0)
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ListDialog dialog = new ListDialog(rightNames, rightIds, null, false);
                dialog.Show(ft, "tad");
                // The picker's reply arrives through this event after the user confirms.
                dialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                t.Show();
            }
        }

        /// <summary>
        /// Turns the rights picker reply into checkedrightid and a readable list of right names.
        /// </summary>
        void dialog_mDialogListChecked(object sender, DialogListChecked e)
        {
            checkedids = e.CheckedList;
            mRightEdit.Text = checkedrightids;
            checkedrightid = new List<int>();
            // A reply of "3;7" splits into "3" and "7"; an empty reply splits into one empty part,
            // which the length check below skips, so checkedrightid stays empty.
            var parts = checkedids.Split(';', StringSplitOptions.None);
            int ih;
            if (parts.Length > 0)
                if (checkedids.Length > 0)
                {
                    foreach (string s in parts)
                    {
                        // TryParse silently drops parts that are not integers, so "3;;7" yields
                        // [3, 7].
                        if (int.TryParse(s, out ih))
                            checkedrightid.Add(ih);
                    }

                    mRightEdit.Text = "";
                    // Each ID costs one database lookup, and the names are joined with "; ", so
                    // rights A and B show as "A; B".
                    foreach (int h in checkedrightid)
                    {
                        RACSRights hc = _database.DBGetRight(h);
                        string semi = "";
                        if (mRightEdit.Text.Length > 0)
                        {
                            semi = "; ";
                        }
                        mRightEdit.Text = mRightEdit.Text + semi + hc.Name;
                    }
                }
        }


        void mFactorsEditClick(object sender, EventArgs e)
        {
            if (factorIds.Count > 0)
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ListDialog dialog = new ListDialog(factorNames, factorIds, null, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog2_mDialogListChecked;
            }
            else
            {
                Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                t.Show();
            }
        }

        /// <summary>
        /// Parses the factor picker reply into checkedid in the same way as for rights. The raw
        /// reply is shown first and replaced by names only when it is non-empty.
        /// </summary>
        void dialog2_mDialogListChecked(object sender, DialogListChecked e)
        {
            mFactorsEdit.Text = e.CheckedList;

            checkedids = e.CheckedList;
            checkedid = new List<int>();
            var parts = checkedids.Split(';', StringSplitOptions.None);
            int ih;
            // An empty reply leaves checkedid as an empty list and the field showing the empty
            // reply.
            if (parts.Length > 0)
                if (checkedids.Length > 0)
                {
                    foreach (string s in parts)
                    {
                        if (int.TryParse(s, out ih))
                            checkedid.Add(ih);
                    }

                    mFactorsEdit.Text = "";
                    foreach (int h in checkedid)
                    {
                        // Each picked factor ID is resolved to its stored name one lookup at a
                        // time.
                        RACSFactor hc = _database.DBGetFactor(h);
                        string semi = "";
                        if (mFactorsEdit.Text.Length > 0)
                        {
                            semi = "; ";
                        }
                        mFactorsEdit.Text = mFactorsEdit.Text + semi + hc.Name;
                    }
                }
        }
    }
}
