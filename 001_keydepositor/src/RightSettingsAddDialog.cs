/*
 * Lets the user name a new right, tick which functions it grants and choose the rules it uses,
 * then hands all three back as an event. The functions come from five checkboxes, each mapped to a
 * fixed id when OK is pressed; the master box forces and locks the other four. The rule choice is
 * made in a nested ListDialog, whose semicolon-separated id string is parsed into checkedid and
 * turned into rule names from the database for display. On OK the right, checkedid and the
 * function ids are raised through mRightSettingsAddOK.
 */
using System;
using System.Collections.Generic;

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
    /// Event payload with the new right, the chosen rule ids and the granted function ids.
    /// </summary>
    public class RightSettingsAddOK : EventArgs
    {
        RACSRights mAddRight;
        public List<int> mAddRules;
        public List<int> mAddFun;

        public RACSRights AddRight
        {
            get { return mAddRight; }
            set { mAddRight = value; }
        }

        public List<int> AddRules
        {
            get { return mAddRules; }
            set { mAddRules = value; }
        }

        public List<int> AddFunctions
        {
            get { return mAddFun; }
            set { mAddFun = value; }
        }

        public RightSettingsAddOK(RACSRights addright, List<int> rulesids, List<int> functionsid)
        {
            this.AddRight = addright;
            this.AddRules = rulesids;
            this.AddFunctions = functionsid;
        }
    }

    /// <summary>
    /// Dialog fragment for creating a right; results leave only through mRightSettingsAddOK.
    /// </summary>
    public class RightSettingsAddDialog : DialogFragment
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
        /// <summary>
        /// Stays null until the rule list dialog returns, so confirming without ever picking rules
        /// sends null as the rule list.
        /// </summary>
        List<int> checkedid;
        RACSDataBase _database;

        /// <summary>
        /// Raised once from mButtonClick, before the dialog dismisses itself.
        /// </summary>
        public event EventHandler<RightSettingsAddOK> mRightSettingsAddOK;

        string checkedids = "";

        /// <summary>
        /// RulesNames and RulesIds are parallel lists passed straight to the ListDialog.
        /// </summary>
        public RightSettingsAddDialog(RACSRights fctr, List<string> RulesNames, List<long> RulesIds)
        {
            right = fctr;
            _RulesIds = RulesIds;
            _RulesNames = RulesNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.functiondialog, container, false);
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
            // unlocks them all. It reacts to clicks only, not to Checked being set from code.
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

            // A new right starts named after its own id, for example "Right 7" for id 7.
            mRightNameEdit.Text = "Right " + right.ID.ToString();
            mRightIdEdit.Text = (right.ID).ToString();
            
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mRightRules = view.FindViewById<TextView>(Resource.Id.mRightRules);
            mRightRules.Click += mRightRulesClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            // The database is used later to turn chosen rule ids back into names.
            _database = new RACSDataBase(LoginActivity.apcontext);
            return view;
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            string name = mRightNameEdit.Text;
            RACSRights r = new RACSRights(right.ID, name, true, "", "", false, false);
            // Fixed function ids: 1 settings, 2 events, 3 key status, 4 reservation, 5 master.
            // With master ticked, all four other boxes are ticked too, so the list is [1, 2, 3, 5,
            // 4].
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
            if (r != null)
                this.mRightSettingsAddOK(this, new RightSettingsAddOK(r, checkedid, functionsid));

            this.Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            this.Dismiss();
        }

        /// <summary>
        /// Opens the rule picker with nothing preselected each time, even after an earlier pick;
        /// with no rules it shows a toast instead. The handler is attached after Show, which works
        /// because the picker raises its event only when its button is pressed.
        /// </summary>
        private void mRightRulesClick(object sender, EventArgs e)
        {
            if (this._RulesIds.Count > 0)
            {
                FragmentTransaction tx = this.FragmentManager.BeginTransaction();
                ListDialog listdialog = new ListDialog(this._RulesNames, this._RulesIds, null,false);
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
        /// <summary>
        /// Rebuilds checkedid from the returned string: "3;7" gives [3, 7], while "" splits into
        /// one empty part that does not parse, so checkedid ends up empty and the label is cleared.
        /// The label then lists each rule's name from the database, separated by "; ".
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
