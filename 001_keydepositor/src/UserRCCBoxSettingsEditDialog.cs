using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Linq;
using keydepositor.Controller;
using static Android.Views.View;

namespace keydepositor
{
    /// <summary>
    /// Dialog fragment for editing a credential's name, master flag, assigned factors and box
    /// assignment. The chosen values stay in fields until OK, when they are packed into a new
    /// credential and sent through mUserRCCBoxSettingsEditDialogOK. Cancel only dismisses and
    /// raises nothing.
    /// </summary>
    public class UserRCCBoxSettingsEditDialog : DialogFragment
    {

        /// <summary>
        /// Source credential. Its ID and UserID are copied unchanged into the credential built on
        /// OK, so only the name and master flag come from the inputs.
        /// </summary>
        RACSCredential credential;
        /// <summary>
        /// Chooses how OnCreateView builds the box choices and whether mBoxEditClick opens a
        /// single-choice or multi-choice list. Values 1 to 4 are handled, with _Multi splitting
        /// mode 4. Any other value leaves the box list empty, and tapping the box field then does
        /// nothing.
        /// </summary>
        int _mode;
        bool _Multi;
        /// <summary>
        /// Parallel to factorNames by index. These are the factors already assigned, offered
        /// preselected when the factor field is tapped.
        /// </summary>
        List<long> factorIds;
        List<string> factorNames;
        List<long> groupIds;
        List<string> groupNames;
        Button mButton;
        Button mButtonNegative;
        EditText mNameEdit;
        EditText mIdEdit;
        TextView mFactorsEdit;
        TextView mBoxEdit;
        CheckBox mUserMaster;
        RACSDataBase _database;
        /// <summary>
        /// Factor IDs sent on OK. It starts as factorIds with each long cast to int, which matches
        /// the int IDs parsed back from the factor picker. It is replaced each time that picker
        /// returns.
        /// </summary>
        List<int> checkedid;
        string checkedids = "";
        string boxcheckedids = "";
        /// <summary>
        /// Selected boxes stored as BoxId + 1, the same offset used in mEmptyBoxListId, so BoxId 0
        /// is stored as 1. It is sent on OK as it stands and preselects entries in the box picker.
        /// </summary>
        List<int> boxcheckedid = new List<int>();
        List<int> checkedrightid;
        string checkedrightids = "";
        List<int> grcheckedid;
        string grcheckedids = "";
        /// <summary>
        /// Parallel lists shown by the box picker, with names here and offset IDs in
        /// mEmptyBoxListId. Each populating mode puts "none" with ID -1 at index 0. The +1 offset
        /// keeps real boxes, including BoxId 0, apart from that entry.
        /// </summary>
        List<string> mEmptyBoxList = new List<string>();
        List<long> mEmptyBoxListId = new List<long>();
        /// <summary>
        /// Parallel lists of the IDs and names of Type 0 boxes from the database, filled at the
        /// start of OnCreateView. GetBoxName reads them, so names resolve only after that step.
        /// </summary>
        List<long> allIds = new List<long>();
        List<string> allNames = new List<string>();

        /// <summary>
        /// Raised by mButtonClick with the edited credential and the selected factor, group and box
        /// IDs.
        /// </summary>
        public event EventHandler<UserRCCBoxSettingsEditDialogOK> mUserRCCBoxSettingsEditDialogOK;


        public UserRCCBoxSettingsEditDialog(RACSCredential cred, List<string> factorNames, List<long> factorIds, List<string> groupNames, List<long> groupID, int Mode, bool Multi)
        {
            credential = cred;
            this.factorIds = factorIds;
            this.factorNames = factorNames;
            checkedid = (from i in factorIds select (int)i).ToList();
            groupIds = groupID;
            this.groupNames = groupNames;
            _mode = Mode; _Multi = Multi;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.UserCredentialEditDialog, container, false);
            // The factor picker and the factor name lookup reuse this database handle, so
            // OnCreateView must run before those click handlers.
            _database = new RACSDataBase(LoginActivity.apcontext);
            var boxes = _database.DBGetBoxes();
            foreach (var box in boxes)
            {
                // Only Type 0 boxes supply display names. Boxes of other types fall back to the
                // numeric label built in GetBoxName.
                if (box.Type == 0)
                {
                    allIds.Add(box.Id);
                    allNames.Add(box.Name);
                }
            }


            mButton = view.FindViewById<Button>(Resource.Id.uperButton);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.cancelButton);
            mNameEdit = view.FindViewById<EditText>(Resource.Id.nameEdit);
            mIdEdit = view.FindViewById<EditText>(Resource.Id.idEdit);
            mFactorsEdit = view.FindViewById<TextView>(Resource.Id.factorsNameEdit);
            mBoxEdit = view.FindViewById<TextView>(Resource.Id.boxNameEdit);
            mUserMaster = view.FindViewById<CheckBox>(Resource.Id.checkboxIsUserMaster);
            // Only a true Master checks the box; otherwise it keeps the layout's default state.
            if (credential.Master == true)
            {
                mUserMaster.Checked = true;
            }

            mNameEdit.Text = credential.Name;
            mIdEdit.Text = "" + credential.ID;
            // All users from the database. The mode branches use them to find occupied boxes and
            // the box of this credential, which is a row whose ID equals credential.UserID.
            var rows = _database.DBGetUsers();
            if (_mode == 1)
            {
                #region Abre caja: En caja se reconoce a través de un boxuser, y en ese boxuser el mBoxEdit se llena con la de usuario. Tambien se marca en el boxcheckedid
                #region llena la lista de cajas sin usuario
                // Mode 1 offers "none", then the boxes this credential holds through a BoxUser
                // entry, then boxes that no BoxUser of another user and no user row point at.
                mEmptyBoxList.Add("none");
                mEmptyBoxListId.Add(-1);
                foreach (keydepositor.Controller.DepoBox item in keydepositor.Controller.BoxControllerStates.Instance._DepoBox)
                {
                    foreach (BoxUser BoxU in keydepositor.Controller.BoxControllerStates.Instance._BoxUser)
                    {
                        // A held box is added to the list, shown in the field and marked selected.
                        // If several boxes match, all are marked but the field shows only the last
                        // one.
                        if (BoxU.UserId == credential.UserID && item.BoxId == BoxU.BoxId)
                        {
                            mEmptyBoxList.Add(GetBoxName(BoxU.BoxId));
                            mEmptyBoxListId.Add(BoxU.BoxId + 1);
                            mBoxEdit.Text = GetBoxName(BoxU.BoxId);
                            boxcheckedid.Add((int)(BoxU.BoxId + 1));
                        }
                    }
                    List<BoxUser> users = keydepositor.Controller.BoxControllerStates.Instance._BoxUser.FindAll(x => x.BoxId == item.BoxId && x.UserId != credential.ID);
                    List<RACSUser> cusers = rows.FindAll(x => x.BoxId == item.BoxId);
                    if (users.Count() <= 0 && cusers.Count() <= 0)
                    {
                        mEmptyBoxList.Add(GetBoxName(item.BoxId));
                        mEmptyBoxListId.Add(item.BoxId + 1);
                    }
                }
                // A user row for this credential also marks its BoxId as selected. The same box
                // can therefore appear twice in boxcheckedid when a BoxUser entry has already
                // added it.
                foreach (var item in rows)
                {
                    if (credential.UserID == item.ID)
                    {
                        boxcheckedid.Add(item.BoxId + 1);
                    }
                }
                #endregion
                #endregion
            }
            // Mode 2 and multi-select mode 4 offer every DepoBox, whoever holds it.
            if (_mode == 2 || (_mode == 4 && _Multi == true))
            {
                mEmptyBoxList.Add("none");
                mEmptyBoxListId.Add(-1);
                foreach (keydepositor.Controller.DepoBox item in keydepositor.Controller.BoxControllerStates.Instance._DepoBox)
                {

                    mEmptyBoxList.Add(GetBoxName(item.BoxId));
                    mEmptyBoxListId.Add(item.BoxId + 1);
                }
                foreach (var item in rows)
                {
                    if (credential.UserID == item.ID)
                    {
                        boxcheckedid.Add(item.BoxId + 1);
                        // Names are appended with no separator, so two matching rows show as one
                        // run-together string.
                        mBoxEdit.Text += GetBoxName(item.BoxId);
                    }
                }
            }
            // Mode 3 takes the current selection from DBGetBoxByUser and shows the box names
            // joined with "; ".
            if (_mode == 3)
            {
                mEmptyBoxList.Add("none");
                mEmptyBoxListId.Add(-1);
                foreach (keydepositor.Controller.DepoBox item in keydepositor.Controller.BoxControllerStates.Instance._DepoBox)
                {

                    mEmptyBoxList.Add(GetBoxName(item.BoxId));
                    mEmptyBoxListId.Add(item.BoxId + 1);
                }
                List<long> usersboxes = _database.DBGetBoxByUser(credential.UserID);
                // The factor block below always rebuilds this text, so this clearing has no
                // lasting effect.
                mFactorsEdit.Text = "";
                foreach (long item in usersboxes)
                {
                    // Each database box ID gets the same +1 offset as the picker IDs, so box 4
                    // becomes 5.
                    boxcheckedid.Add((int)item + 1);
                    mBoxEdit.Text += GetBoxName(item) + "; ";
                }
                // Drops the trailing separator, so "A; B; " becomes "A; B".
                if (mBoxEdit.Text.EndsWith("; "))
                {
                    mBoxEdit.Text = mBoxEdit.Text.Substring(0, mBoxEdit.Text.Length - "; ".Length);
                }
            }
            // Mode 4 single-select works like mode 1, except that a box with any BoxPin entry is
            // also left out of the free boxes.
            if (_mode == 4 && _Multi == false)
            {
                #region Abre caja: En caja se reconoce a través de un boxuser, y en ese boxuser el mBoxEdit se llena con la de usuario. Tambien se marca en el boxcheckedid
                #region llena la lista de cajas sin usuario
                mEmptyBoxList.Add("none");
                mEmptyBoxListId.Add(-1);
                foreach (keydepositor.Controller.DepoBox item in keydepositor.Controller.BoxControllerStates.Instance._DepoBox)
                {
                    foreach (BoxUser BoxU in keydepositor.Controller.BoxControllerStates.Instance._BoxUser)
                    {
                        if (BoxU.UserId == credential.UserID && item.BoxId == BoxU.BoxId)
                        {
                            mEmptyBoxList.Add(GetBoxName(BoxU.BoxId));
                            mEmptyBoxListId.Add(BoxU.BoxId + 1);
                            mBoxEdit.Text = GetBoxName(BoxU.BoxId);
                            boxcheckedid.Add((int)(BoxU.BoxId + 1));
                        }
                    }
                    List<BoxUser> users = keydepositor.Controller.BoxControllerStates.Instance._BoxUser.FindAll(x => x.BoxId == item.BoxId && x.UserId != credential.ID);
                    List<RACSUser> cusers = rows.FindAll(x => x.BoxId == item.BoxId);
                    bool paso = false;
                    // paso records that some BoxPin refers to this box. The loop keeps scanning
                    // after a match, which does not change the result.
                    foreach (keydepositor.Config.BoxPin item2 in keydepositor.Controller.BoxControllerStates.Instance._BoxPin)
                    {
                        if (item2.BoxId == item.BoxId)
                        {
                            paso = true;
                        }
                    }
                    if (users.Count() <= 0 && cusers.Count() <= 0 && paso == false)
                    {
                        mEmptyBoxList.Add(GetBoxName(item.BoxId));
                        mEmptyBoxListId.Add(item.BoxId + 1);
                    }
                }
                foreach (var item in rows)
                {
                    if (credential.UserID == item.ID)
                    {
                        boxcheckedid.Add(item.BoxId + 1);
                    }
                }
                #endregion
                #endregion
            }
            {
                // Runs in every mode and shows the assigned factor names joined with "; ". For
                // example, ["Card","Pin"] gives "Card; Pin", and an empty list leaves the field
                // blank.
                mFactorsEdit.Text = "";
                foreach (string item in factorNames)
                {
                    mFactorsEdit.Text += item+"; ";
                }if (mFactorsEdit.Text.EndsWith("; "))
                {
                    mFactorsEdit.Text = mFactorsEdit.Text.Substring(0, mFactorsEdit.Text.Length - "; ".Length);
                }
            }

            // The dialog can be closed only with its buttons, not by tapping outside it.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            // The handlers are attached after all lists are filled, so any tap sees the prepared
            // box and factor data.
            mFactorsEdit.Click += mFactorsEditClick;
            mBoxEdit.Click += mBoxEditClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            Console.WriteLine(credential.Name);
            return view;
        }

        /// <summary>
        /// Maps a BoxId without the offset to a display name: the name of a matching Type 0 box, or
        /// else the text of id + 1. For example, id 2 with no Type 0 match gives "3". The loop does
        /// not stop at a match, so a duplicate ID takes the last name.
        /// </summary>
        private string GetBoxName(long id)
        {
            string Name = "";
            Name = (id + 1).ToString();
            for (int i = 0; i < allIds.Count; i++)
            {
                if (allIds[i] == id)
                {
                    Name = allNames[i];
                }
            }
            return Name;
        }

        void mButtonClick(object sender, EventArgs e)
        {

            string name = mNameEdit.Text;
            bool master = mUserMaster.Checked;
            // The constructor's remaining arguments are fixed values, so whatever the original
            // credential held in those positions is not carried over.
            RACSCredential credential2 = new RACSCredential((int)this.credential.ID, this.credential.UserID, false, name, 0, master, "", "", false, -1, 0);
            if (credential2 != null)
            {
                // Selections are passed as they stand. If a picker was never opened, checkedid
                // still holds the initial factor IDs and boxcheckedid holds the IDs found in
                // OnCreateView.
                mUserRCCBoxSettingsEditDialogOK(this, new UserRCCBoxSettingsEditDialogOK(credential2, checkedid, grcheckedid, false, boxcheckedid));
            }

            // The dialog dismisses only after the event is raised, so subscribers run while it is
            // still shown.
            Dismiss();

        }
        void MButtonNegativeClick(object sender, EventArgs e)
        {

            Dismiss();

        }
        void mFactorsEditClick(object sender, EventArgs e)
        {

            var trans = FragmentManager.BeginTransaction();
            if (factorIds.Count > 0)
            {
                // The current factor IDs preselect entries. Names and IDs are concatenated in the
                // same order, assigned first and unassigned after, so each index pairs a name with
                // its ID.
                int[] checkeds = new int[factorIds.Count];
                for (int index = 0; index < factorIds.Count; index++)
                {
                    checkeds[index] = (int)factorIds[index];
                }
                List<string> unassignedFactorsNames = _database.DBGetUnassignedFactorsnames();
                List<long> unassignedFactorsIds = _database.DBGetUnassignedFactorsids();
                List<string> completenamelist = factorNames.Concat(unassignedFactorsNames).ToList();
                List<long> completeidlist = factorIds.Concat(unassignedFactorsIds).ToList();
                ListDialog dialog = new ListDialog(completenamelist, completeidlist, checkeds, false);
                dialog.Show(trans, "tad");
                dialog.mDialogListChecked += dialog2_mDialogListChecked;
            }
            else
            {
                // With no assigned factors, only unassigned ones are offered, none preselected. If
                // there are none either, a toast appears instead of a picker.
                List<long> unassignedFactorsIds = _database.DBGetUnassignedFactorsids();
                if (unassignedFactorsIds.Count > 0)
                {
                    List<string> unassignedFactorsNames = _database.DBGetUnassignedFactorsnames();
                    ListDialog dialog = new ListDialog(unassignedFactorsNames, unassignedFactorsIds, null, false);
                    dialog.Show(trans, "tad");
                    dialog.mDialogListChecked += dialog2_mDialogListChecked;
                }
                else
                {
                    Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.emptyfactorlist__ededitdialog2), ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Drawable.toast_bg);
                    toast.Show();
                }
            }

        }
        void mBoxEditClick(object sender, EventArgs e)
        {
            // With no DepoBox entries, no picker opens and a toast shows the empty factor list
            // message.
            if (keydepositor.Controller.BoxControllerStates.Instance._DepoBox.Count > 0)
            {
                // Modes 1, 2 and single-select 4 get a single-choice picker; mode 3 and
                // multi-select 4 get a multi-choice one. Mode 2 builds its list like multi-select
                // mode 4 but still gets the single-choice picker here.
                if (_mode == 1 || _mode == 2 || (_mode == 4 && _Multi == false))
                {
                    int[] checkeds = new int[boxcheckedid.Count];
                    for (int index = 0; index < boxcheckedid.Count; index++)
                    {
                        checkeds[index] = boxcheckedid[index];
                    }
                    var trans = FragmentManager.BeginTransaction();
                    ListDialogSingle dialog = new ListDialogSingle(mEmptyBoxList, mEmptyBoxListId, checkeds);
                    dialog.Show(trans, "tad");
                    dialog.mDialogListSingleChecked += dialog20_mDialogListSingleChecked;
                }
                else if (_mode == 3 || (_mode == 4 && _Multi == true))
                {
                    int[] checkeds = new int[boxcheckedid.Count];
                    for (int index = 0; index < boxcheckedid.Count; index++)
                    {
                        checkeds[index] = boxcheckedid[index];
                    }
                    var trans = FragmentManager.BeginTransaction();
                    ListDialog dialog = new ListDialog(mEmptyBoxList, mEmptyBoxListId, checkeds, true);
                    dialog.Show(trans, "tad");
                    dialog.mDialogListChecked += dialog20_mDialogListChecked;
                }
            }
            else
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.emptyfactorlist__ededitdialog2), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_bg);
                toast.Show();
            }
        }

        /// <summary>
        /// Receives the chosen offset IDs as a ';'-separated string and rebuilds boxcheckedid and
        /// the field text from it. For example, "1;3" gives boxcheckedid [1, 3] and shows the names
        /// of BoxId 0 and 2 joined by "; ".
        /// </summary>
        void dialog20_mDialogListSingleChecked(object sender, DialogListSingleChecked e)
        {
            string getchekedname = e.CheckedList;
            mBoxEdit.Text = getchekedname;
            boxcheckedids = e.CheckedList;
            boxcheckedid = new List<int>();
            // Pieces that are not integers are skipped. An empty string leaves boxcheckedid empty
            // and the field blank, because the text was already set to that string.
            string[] cidarray = boxcheckedids.Split(';');
            if (cidarray.Length > 0 && boxcheckedids.Length > 0)
            {
                int numero;
                foreach (string item in cidarray)
                {
                    bool resultado = Int32.TryParse(item, out numero);
                    if (resultado == true)
                        boxcheckedid.Add(numero);
                }
                mBoxEdit.Text = "";
                foreach (int item in boxcheckedid)
                {
                    string separator = "";
                    if (mBoxEdit.Text.Length > 0)
                        separator = "; ";
                    mBoxEdit.Text += separator + (GetBoxName(item - 1));
                }
            }
        }

        /// <summary>
        /// Multi-choice counterpart of the single-choice handler, with the same parsing, the same
        /// +1 offset and the same handling of an empty string.
        /// </summary>
        void dialog20_mDialogListChecked(object sender, DialogListChecked e)
        {
            string getchekedname = e.CheckedList;
            mBoxEdit.Text = getchekedname;
            boxcheckedids = e.CheckedList;
            boxcheckedid = new List<int>();
            string[] cidarray = boxcheckedids.Split(';');
            if (cidarray.Length > 0 && boxcheckedids.Length > 0)
            {
                int numero;
                foreach (string item in cidarray)
                {
                    bool resultado = Int32.TryParse(item, out numero);
                    if (resultado == true)
                        boxcheckedid.Add(numero);
                }
                mBoxEdit.Text = "";
                foreach (int item in boxcheckedid)
                {
                    string separator = "";
                    if (mBoxEdit.Text.Length > 0)
                        separator = "; ";
                    // Undoes the +1 offset before looking up the name, as the single-choice
                    // handler does.
                    mBoxEdit.Text += separator + (GetBoxName(item - 1));
                }
            }
        }

        /// <summary>
        /// Replaces the factor selection by parsing the ';'-separated IDs into checkedid and
        /// showing each factor's name from the database. For example, "7;9" gives checkedid [7, 9]
        /// and the names of factors 7 and 9 joined by "; ".
        /// </summary>
        void dialog2_mDialogListChecked(object sender, DialogListChecked e)
        {
            string getchekedname = e.CheckedList;
            mFactorsEdit.Text = getchekedname;
            checkedids = e.CheckedList;
            checkedid = new List<int>();
            string[] cidarray = checkedids.Split(';');
            if (cidarray.Length > 0 && checkedids.Length > 0)
            {
                checkedid.Clear();
                int numero;
                foreach (string item in cidarray)
                {
                    bool resultado = Int32.TryParse(item, out numero);
                    if (resultado == true)
                        checkedid.Add(numero);
                }
                mFactorsEdit.Text = "";
                foreach (int item in checkedid)
                {
                    // One database lookup per selected ID; the shown name is read straight from
                    // the returned factor.
                    RACSFactor currentRACSFactor = _database.DBGetFactor(item);
                    string separator = "";
                    if (mFactorsEdit.Text.Length > 0)
                        separator = "; ";
                    mFactorsEdit.Text += separator + currentRACSFactor.Name;
                }
            }
        }
    }
}
