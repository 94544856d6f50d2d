/*
 * Lets the user change an existing right: its name, the functions it grants and the rules linked
 * to it, and reports the result as an event. On open, the rule ids passed in seed checkedid, the
 * rule names passed in fill the rules label, and the right's stored function ids tick the matching
 * checkboxes. Pressing the rules label opens a ListDialog over all rules from the database,
 * preselected with the rules stored for this right; its answer replaces checkedid and the label.
 * On OK the rebuilt right, checkedid and the function ids are raised through mRightSettingsEditOK.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;



namespace keydepositor
{
    /// <summary>
    /// Event payload with the edited right, its rule ids and its function ids.
    /// </summary>
    public class RightSettingsEditOK : EventArgs
    {
        RACSRights mEditRight;
        List<int> mEditRules;
        List<int> mEditFun;

        public RACSRights EditRight
        {
            get { return mEditRight; }
            set { mEditRight = value; }
        }

        public List<int> EditRules
        {
            get { return mEditRules; }
            set { mEditRules = value; }
        }

        public List<int> EditFunctions
        {
            get { return mEditFun; }
            set { mEditFun = value; }
        }

        public RightSettingsEditOK(RACSRights editright, List<int> editrules, List<int> editfun)
        {
            this.EditRight = editright;
            this.EditRules = editrules;
            this.EditFunctions = editfun;
        }
    }

    /// <summary>
    /// Dialog fragment for editing a right; results leave only through mRightSettingsEditOK.
    /// </summary>
    public class RightSettingsEditDialog : DialogFragment
    {
        RACSRights right;
        List<string> _RulesNames;
        List<long> _RulesIds;
        Button mButton;
        Button mButtonNegative;
        EditText mRightNameEdit;
        EditText mRightIdEdit;
        CheckBox mRightFunSett;
        CheckBox mRightFunEvent;
        CheckBox mRightFunKeyStat;
        CheckBox mRightFunMaster;
        CheckBox mRightFunReservation;
        TextView mRightRules;
        List<int> checkedid;
        RACSDataBase _database;
        /// <summary>
        /// Every rule in the database, used as the choices in the rule picker, loaded when the view
        /// is created.
        /// </summary>
        List<string> _AllRulesNames;
        List<long> _AllRulesIds;

        public event EventHandler<RightSettingsEditOK> mRightSettingsEditOK;

        string checkedids = "";

        /// <summary>
        /// RulesNames and RulesIds describe the rules the right already has: the names fill the
        /// label and the ids seed checkedid.
        /// </summary>
        public RightSettingsEditDialog(RACSRights fctr, List<string> RulesNames, List<long> RulesIds)
        {
            right = fctr;
            _RulesIds = RulesIds;
            _RulesNames = RulesNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.functiondialog, container, false);
            // Casts each current rule id to int; checkedid stays null when RulesIds is null or
            // empty, and that null is what OK sends if the picker is never used.
            if (this._RulesIds != null)
                foreach (var v in _RulesIds)
                {
                    if (checkedid == null)
                        checkedid = new List<int>();
                    checkedid.Add((int)v);
                }
            mButton = view.FindViewById<Button>(Resource.Id.mButton);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.mButtonNegative);
            mRightNameEdit = view.FindViewById<EditText>(Resource.Id.mRightName);
            mRightIdEdit = view.FindViewById<EditText>(Resource.Id.mRightId);
            mRightFunSett = view.FindViewById<CheckBox>(Resource.Id.mRightFunSett);
            mRightFunEvent = view.FindViewById<CheckBox>(Resource.Id.mRightFunEvent);
            mRightFunKeyStat = view.FindViewById<CheckBox>(Resource.Id.mRightFunKeyStat);
            mRightFunMaster = view.FindViewById<CheckBox>(Resource.Id.mRightFunMaster);
            mRightFunReservation = view.FindViewById<CheckBox>(Resource.Id.mRightFunReservation);

            // Checking master ticks and locks the other four boxes; unchecking it clears and
            // unlocks them. It reacts only to user clicks, so loading below does not trigger it.
            mRightFunMaster.Click += (s, e) =>
            {
                if (mRightFunMaster.Checked == true)
                {
                    mRightFunSett.Checked = true;
                    mRightFunSett.Enabled = false;
                    mRightFunEvent.Checked = true;
                    mRightFunEvent.Enabled = false;
                    mRightFunKeyStat.Checked = true;
                    mRightFunKeyStat.Enabled = false;
                    mRightFunReservation.Checked = true;
                    mRightFunReservation.Enabled = false;
                }
                else
                {
                    mRightFunSett.Checked = false;
                    mRightFunSett.Enabled = true;
                    mRightFunEvent.Checked = false;
                    mRightFunEvent.Enabled = true;
                    mRightFunKeyStat.Checked = false;
                    mRightFunKeyStat.Enabled = true;
                    mRightFunReservation.Checked = false;
                    mRightFunReservation.Enabled = true;
                }
            };

            mRightRules = view.FindViewById<TextView>(Resource.Id.mRightRules);
            _database = new RACSDataBase(LoginActivity.apcontext);
            // Ticks each box whose id is stored for this right (1 settings, 2 events, 3 key
            // status, 4 reservation, 5 master). A stored 5 ticks master and locks the others, but
            // leaves their checked state as loaded.
            List<long> mFunctions = _database.DBGetFunctionbyRight(right.ID);
            if (mFunctions != null)
                foreach (long functionId in mFunctions)
                {
                    if (functionId == 1)
                        mRightFunSett.Checked = true;
                    if (functionId == 2)
                        mRightFunEvent.Checked = true;
                    if (functionId == 3)
                        mRightFunKeyStat.Checked = true;
                    if (functionId == 4)
                        mRightFunReservation.Checked = true;
                    if (functionId == 5)
                    {
                        mRightFunMaster.Checked = true;
                        mRightFunSett.Enabled = false;
                        mRightFunEvent.Enabled = false;
                        mRightFunKeyStat.Enabled = false;
                        mRightFunReservation.Enabled = false;
                    }
                }

            mRightNameEdit.Text = right.Name;
            mRightIdEdit.Text = (right.ID).ToString();

            // Joins the current rule names: ["A", "B"] gives "A; B; ", cut to "A; B". With no
            // names the label keeps the layout's text.
            string jStr = "";
            foreach (string o in _RulesNames)
            {
                jStr = jStr + o + "; ";
            }
            if (jStr.EndsWith("; "))
                this.mRightRules.Text = jStr.Substring(0, jStr.Length - 2);
            
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mRightRules.Click += mRightRulesClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            // Loaded after the view is built; mRightRulesClick reads them when the label is
            // pressed.
            _AllRulesIds = _database.DBGetRulesIds();
            _AllRulesNames = _database.DBGetRulesnames();
            return view;
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            string name = mRightNameEdit.Text;
            // Same id mapping as when adding a right; master adds 5 before reservation adds 4.
            List<int> functionsid = new List<int>();
            if (mRightFunSett.Checked)
                functionsid.Add(1);
            if (mRightFunEvent.Checked)
                functionsid.Add(2);
            if (mRightFunKeyStat.Checked)
                functionsid.Add(3);
            if (mRightFunMaster.Checked)
                functionsid.Add(5);
            if (mRightFunReservation.Checked)
                functionsid.Add(4);
            // Keeps the right's original id; only the name comes from the edit field.
            RACSRights newright = new RACSRights(right.ID, name, true, "", "", false, false);
            if (newright != null)
                this.mRightSettingsEditOK(this, new RightSettingsEditOK(newright, checkedid, functionsid));

            this.Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        /// <summary>
        /// Preselection comes from the rules stored in the database for this right, not from picks
        /// made earlier in this dialog. When that lookup returns null, the picker opens empty if
        /// any rules exist, and otherwise a toast is shown.
        /// </summary>
        private void mRightRulesClick(object sender, EventArgs e)
        {
            List<long> Checked = _database.DBGetRulesIdsByRight(right.ID);
            FragmentTransaction tx = this.FragmentManager.BeginTransaction();
            if (Checked != null)
            {
                var temp = Checked.ConvertAll<int>(i => (int)i).ToArray();
                ListDialog listdialog = new ListDialog(this._AllRulesNames, this._AllRulesIds, temp, false);
                listdialog.Show(tx, "tad");
                listdialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                if (this._AllRulesIds.Count > 0)
                {
                    ListDialog listdialog = new ListDialog(this._AllRulesNames, this._AllRulesIds, null, false);
                    listdialog.Show(tx, "tad");
                    listdialog.mDialogListChecked += dialog_mDialogListChecked;
                }
                else
                {
                    Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.No_rules), ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Drawable.toast_print);
                    toast.Show();
                }
            }

        }
        /// <summary>
        /// Replaces checkedid with the picker's answer: "3;7" gives [3, 7], and "" gives an empty
        /// list, which also clears the label. Each id's rule name is read from the database and
        /// joined with "; ".
        /// </summary>
        private void dialog_mDialogListChecked(object sender, DialogListChecked e)
        {
            checkedids = e.CheckedList;
            checkedid = new List<int>();
            string[] checking = checkedids.Split(';');
            if (checking.Length > 0)
            {
                int ruleId;
                foreach (string s in checking)
                    if (Int32.TryParse(s, out ruleId))
                        checkedid.Add(ruleId);
                this.mRightRules.Text = "";
                foreach (int id in checkedid)
                {
                    RACSRules r = _database.DBGetRule(id);
                    string t = "";
                    if (this.mRightRules.Text.Length > 0)
                        t = "; ";
                    this.mRightRules.Text = this.mRightRules.Text + t + r.Name;
                }
            }
        }
    }

}
