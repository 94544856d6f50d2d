/*
 * Edits a credential's name and the rights and factors assigned to it, and hands the result back
 * through mOnCredentialSettingsEditComplete. The constructor stores the current right and factor
 * names and ids and seeds the integer selections checkedrightid and checkedid from those ids.
 * OnCreateView loads every right from the database and fills the rights and factors fields with
 * names joined by "; ". Tapping either field opens a ListDialog. Its semicolon-separated result
 * replaces the selection, and the field is rebuilt from names looked up per id. OK raises the
 * event with a new credential and both id lists; Cancel only dismisses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Net;
using Android.Text;
using Android.Util;

namespace keydepositor
{
    // Implements an interactive dialog box used to edit credential details 
    public class CredentialSettingsEditDialog : DialogFragment
    {
        //Storage of local data used by the dialog box 
        RACSCredential credential;
        /// <summary>
        /// Rights and factors currently assigned, as given to the constructor. The names fill the
        /// text fields at start, and the factor names and ids are concatenated side by side for the
        /// picker, so a position links a name to its id.
        /// </summary>
        List<long> rightIds;
        List<string> rightNames;
        List<long> factorIds;
        List<string> factorNames;
        /// <summary>
        /// Every right in the database, loaded in OnCreateView; these are the choices offered by
        /// the rights picker.
        /// </summary>
        List<long> allrightIds;
        List<string> allrightNames;

        // UI buttons used to control dialog box inerations 
        Button mButton;
        Button mButtonNegative;

        // UI controls for data input 
        EditText mNameEdit;
        EditText mIdEdit;
        TextView mRightEdit;
        TextView mFactorsEdit;
        Spinner mThreadSpinner;

        RACSDataBase _database;

        /// <summary>
        /// Holds the raw CheckedList text of the most recent picker result; the rights callback and
        /// the factors callback both overwrite it.
        /// </summary>
        string checkedids = "";
        string checkedrightids = "";
        /// <summary>
        /// Current factor and right selections, the values OK reports. Each picker result replaces
        /// the list as a whole instead of merging into it.
        /// </summary>
        List<int> checkedid;
        List<int> checkedrightid;

        // Represents a place holder for a *click* event call back when completin data edit. 
        public event EventHandler<CredentialSettingsEditDialogOK> mOnCredentialSettingsEditComplete;

        // Constructor  
        public CredentialSettingsEditDialog(RACSCredential cred, List<string> rightNames, List<long> rightIds, List<string> factorNames, List<long> factorIds)
        {
            credential = cred;

            this.rightNames = rightNames;
            this.rightIds = rightIds;
            this.factorIds = factorIds;
            this.factorNames = factorNames;

            // Seeding from the constructor ids means pressing OK without opening a picker reports
            // the original assignments. The (int) cast keeps only the low 32 bits of each long id.
            checkedid = this.factorIds.Select(i => (int)i).ToList();
            checkedrightid = this.rightIds.Select(i => (int)i).ToList();
        }


        // On event create method to initialize the UI with starting data and setup callback listeners for UI events 
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Initialize a local instance of the database connection used by this dialog box 
            _database = new RACSDataBase(LoginActivity.apcontext);

            // Define the views for the dialog box 
            var view = inflater.Inflate(Resource.Layout.CredentialSettingsEditLayout, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.btn_positive);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btn_negative);

            mNameEdit = view.FindViewById<EditText>(Resource.Id.et_name);
            mIdEdit = view.FindViewById<EditText>(Resource.Id.et_cred_id);
            mRightEdit = view.FindViewById<TextView>(Resource.Id.et_right);
            mFactorsEdit = view.FindViewById<TextView>(Resource.Id.et_factors);

            // Names and ids come from two separate queries; the picker pairs them by position.
            allrightNames = _database.DBGetRightsnames();
            allrightIds = _database.DBGetRightsIds();


            // Initialize the user interface with starting data from the object through the constructor 
            mNameEdit.Text = credential.Name;
            // Shown for reference only: mButtonClick takes the ID from credential, not from this
            // field.
            mIdEdit.Text = credential.ID.ToString();
            mRightEdit.Text = "";
            // Joins the names with "; ": for ["Front", "Back"] the loop builds "Front; Back; ",
            // and the trim below cuts it to "Front; Back". An empty list leaves "", which the
            // EndsWith test skips.
            foreach (string rightname in rightNames)
            {

                mRightEdit.Text += rightname + "; ";
            }
            if (mRightEdit.Text.EndsWith("; "))
            {
                mRightEdit.Text = mRightEdit.Text.Substring(0, mRightEdit.Text.Length - 2);
            }

            mFactorsEdit.Text = "";
            foreach (string factorname in factorNames)
            {
                mFactorsEdit.Text += factorname + "; ";
            }
            if (mFactorsEdit.Text.EndsWith("; "))
            {
                mFactorsEdit.Text = mFactorsEdit.Text.Substring(0, mFactorsEdit.Text.Length - 2);
            }


            List<string> levels = rightNames;
            List<string> threads = new List<string>();
            for (int i = 1; i < 17; i++)
            {
                threads.Add(i.ToString());
            }

            // Setup the basic dialog box made up above 
            Dialog.SetCanceledOnTouchOutside(false);
            // RequestFeature has to run before the dialog content is set, which is why it happens
            // here during view creation.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            mRightEdit.Click += mRightEditClick;
            mFactorsEdit.Click += mFactorsEditClick;

            // Setup callback controls for the UI to detect button clicking  
            mButton.Click += mButtonClick;
            // Cancel is wired separately so that dismissing raises no result.
            mButtonNegative.Click += MButtonNegativeClick;
            System.Console.WriteLine(credential.Name);
            return view;
        }


        /// <summary>
        /// Saving the edited credential  
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {
            // Only the name typed here reaches the result; the rights and factors travel as the id
            // lists checkedrightid and checkedid, not as field text.
            string stringname = this.mNameEdit.Text;
            string stringfactors = this.mFactorsEdit.Text;
            string stringright = this.mRightEdit.Text;
            int enablerPresent = 1;

            // Keeps the original ID (cast to int) and UserID and takes the edited name; the
            // remaining arguments are fixed values.
            RACSCredential ocredential = new RACSCredential((int)credential.ID, credential.UserID, true, stringname, enablerPresent, false, "", "", false, -1, 0);

            if (ocredential != null)
            {
                // The event is invoked directly, so a subscriber must be attached before OK is
                // pressed; with none, the invocation throws NullReferenceException.
                mOnCredentialSettingsEditComplete(this, new CredentialSettingsEditDialogOK(ocredential, checkedrightid, checkedid));
            }

            this.Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            // Picks made in this dialog are dropped with it, because nothing is raised.
            this.Dismiss();
        }


        /// <summary>
        /// Callback for selection of rights. 
        /// </summary>
        private void mRightEditClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            // Pre-checked rights are the current selection, which starts as the saved rights and
            // follows each pick made in this dialog.
            List<long> rightids = _database.DBGetRightsIdsByCredential(credential.ID);
            // Only the null test uses the database list. The pre-checked ids come from
            // checkedrightid.
            if (rightids != null)
            {
                int[] checkedids = checkedrightid.ToArray();
                ListDialog dialog = new ListDialog(this.allrightNames, this.allrightIds, checkedids, false);
                dialog.Show(ft, "tad");
                // The result arrives later through dialog_mDialogListChecked.
                dialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                if (this.allrightIds.Count > 0)
                {
                    // With no saved list, the picker opens with nothing pre-checked, provided the
                    // database has any rights at all.
                    ListDialog dialog = new ListDialog(this.allrightNames, this.allrightIds, null, false);
                    dialog.Show(ft, "tad");
                    dialog.mDialogListChecked += dialog_mDialogListChecked;
                }
                else
                {
                    Toast noneavailable = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_incorrect_factors), ToastLength.Long);
                    noneavailable.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                    noneavailable.Show();
                }

            }

        }

        // Callback for selection input events for rights
        void dialog_mDialogListChecked(object sender, DialogListChecked e)
        {
            // CheckedList is a semicolon-separated id string. It is stored in the checkedids field
            // that the factors callback also writes.
            checkedids = e.CheckedList;
            mRightEdit.Text = checkedrightids;

            // An empty CheckedList skips the parsing block, leaving no rights selected and the
            // field as set on the line above.
            checkedrightid = new List<int>();

            // For "3;7" the pieces are "3" and "7" and the selection becomes [3, 7]; any piece
            // that is not an int, such as an empty one, is skipped.
            string[] checkeditems = checkedids.Split(';');
            // Split returns at least one element, so the Length test on the string is the one that
            // decides.
            if (checkeditems.Length > 0)
                if (checkedids.Length > 0)
                {
                    int id;
                    foreach (string item in checkeditems)
                    {
                        if (int.TryParse(item, out id))
                        {
                            checkedrightid.Add(id);
                        }
                    }

                    // Collect names of all assigned rights to populate dialog box field 
                    mRightEdit.Text = "";

                    foreach (int sid in checkedrightid)
                    {

                        // One database lookup per selected id, in selection order.
                        RACSRights rightdata = _database.DBGetRight(sid);
                        string sep = "";
                        // The separator is added only after the first name, producing "Front;
                        // Back", the same format OnCreateView uses.
                        if (mRightEdit.Text.Length > 0)
                        {
                            sep = "; ";
                        }
                        mRightEdit.Text += sep + rightdata.Name;
                    }
                }

        }


        // Callback for adding factors when a user first clicks this field. 
        private void mFactorsEditClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            // Branches on the factors passed to the constructor, not on checkedid, so the picker
            // always pre-checks the original assignment even after an earlier pick.
            if (factorIds.Count > 0)
            {
                int[] checkedids = new int[factorIds.Count];
                for (int i = 0; i < factorIds.Count; i++)
                    checkedids[i] = (int)factorIds[i];

                // The choices are the assigned factors first, then every unassigned one; names and
                // ids are concatenated in the same order so positions stay matched.
                List<string> ofactorNames = _database.DBGetUnassignedFactorsnames();

                List<long> ofactorids = _database.DBGetUnassignedFactorsids();

                List<string> allfactorNames = factorNames.Concat(ofactorNames).ToList();

                List<long> allfactorIds = factorIds.Concat(ofactorids).ToList();

                ListDialog dialog = new ListDialog(allfactorNames, allfactorIds, checkedids, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog2_mDialogListChecked;

            }
            else
            {
                // With no current factors, only unassigned factors are offered; their names come
                // from a second query.
                List<long> ofactorids = _database.DBGetUnassignedFactorsids();

                if (ofactorids.Count > 0)
                {
                    ListDialog dialog = new ListDialog(_database.DBGetUnassignedFactorsnames(), ofactorids, null, false);
                    dialog.Show(ft, "tad");
                    dialog.mDialogListChecked += dialog2_mDialogListChecked;
                }
                else
                {
                    // Shown when there are no factors to offer.
                    Toast noneavailable = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_incorrect_factors), ToastLength.Long);
                    noneavailable.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                    noneavailable.Show();
                }
            }
        }


        // Callback for selection of factors for assignment 
        void dialog2_mDialogListChecked(object sender, DialogListChecked e)
        {
            // The field briefly shows the raw id text; the name rebuild below replaces it when the
            // text is not empty.
            this.mFactorsEdit.Text = e.CheckedList;

            checkedids = e.CheckedList;

            // Replaced as a whole, as with the rights; an empty result leaves no factors selected.
            this.checkedid = new List<int>();

            // Parsed the same way as the rights: non-int pieces are skipped.
            string[] checkeditems = checkedids.Split(';');
            if (checkeditems.Length > 0)
                if (checkedids.Length > 0)
                {
                    int id;
                    foreach (string item in checkeditems)
                    {
                        if (int.TryParse(item, out id))
                        {
                            checkedid.Add(id);
                        }
                    }

                    // Collect names of all assigned factors to populate dialog box field 
                    mFactorsEdit.Text = "";

                    foreach (int fid in checkedid)
                    {

                        // Looks up each factor by id and joins the names with "; ".
                        RACSFactor factordata = _database.DBGetFactor(fid);
                        string sep = "";
                        if (mFactorsEdit.Text.Length > 0)
                        {
                            sep = "; ";
                        }
                        mFactorsEdit.Text += sep + factordata.Name;
                    }
                }
        }

    }
}
