/*
 * Lets the user edit one access rule's name and pick a schedule and a location for it from two
 * spinners, then hands back the result as an event. The caller passes the rule plus two pairs of
 * parallel lists; the spinners show the name lists, and the chosen spinner position is used as an
 * index into the matching id list. An empty list swaps the spinner's adapter for a touch handler
 * that only shows a toast. On OK a new RACSRules is built and raised through
 * mOnAccessRuleSettingsAddComplete before the dialog closes; Cancel just closes it.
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
    /// Event payload carrying the rule built when the access rule dialog is confirmed.
    /// </summary>
    public class AccessRulesSettingsAddDialogOK : EventArgs
    {
        RACSRules mAddRule;

        public RACSRules AddRule
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }


        public AccessRulesSettingsAddDialogOK(RACSRules addrule)
        {
            this.AddRule = addrule;
        }
    }

    /// <summary>
    /// Dialog fragment for entering an access rule; its result reaches the caller only through
    /// mOnAccessRuleSettingsAddComplete.
    /// </summary>
    public class AccessRulesSettingsAddDialog : DialogFragment
    {
        RACSRules rule;
        List<long> scheduleIds;
        List<string> scheduleNames;
        List<long> locationIds;
        List<string> locationNames;

        Button mButton;
        Button mButtonNegative;
        EditText mAccessRuleNameEdit;
        EditText mAccessRuleIdEdit;
        Spinner mAccessRuleScheduleSpinner;
        Spinner mAccessRuleLocationSpinner;

        /// <summary>
        /// Raised once from mButtonClick, with the new rule, just before the dialog dismisses
        /// itself.
        /// </summary>
        public event EventHandler<AccessRulesSettingsAddDialogOK> mOnAccessRuleSettingsAddComplete;

        /// <summary>
        /// Name and id lists are read as parallel: position i in ScheduleNames pairs with position
        /// i in ScheduleIds, and likewise for locations, because mButtonClick indexes the id list
        /// with the spinner position.
        /// </summary>
        public AccessRulesSettingsAddDialog(RACSRules Rule, List<string> ScheduleNames, List<long> ScheduleIds, List<string> locationNames, List<long> locationIds)
        {

            rule = Rule;
            scheduleIds = ScheduleIds;
            scheduleNames = ScheduleNames;
            this.locationNames = locationNames;
            this.locationIds = locationIds;

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.AccessRuleDialog, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.mButton);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.mButtonNegative);
            mAccessRuleNameEdit = view.FindViewById<EditText>(Resource.Id.mAccessRulesName);
            mAccessRuleIdEdit = view.FindViewById<EditText>(Resource.Id.mAccessRulesId);
            mAccessRuleScheduleSpinner = view.FindViewById<Spinner>(Resource.Id.mRuleSchedule);
            mAccessRuleLocationSpinner = view.FindViewById<Spinner>(Resource.Id.mRuleLocation);

            // Fields start from the passed rule; the id field only displays it, since mButtonClick
            // takes the id from rule.ID.
            mAccessRuleNameEdit.Text = rule.Name;
            mAccessRuleIdEdit.Text = (rule.ID).ToString();

            List<string> mScheduleList = this.scheduleNames;
            List<string> mLocationList = this.locationNames;

            // With no schedules the spinner gets no adapter; a press shows the toast, and both
            // press and release are marked handled so the spinner itself does not react to them.
            if (mScheduleList.Count == 0)
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.No_rules), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_print);
                mAccessRuleScheduleSpinner.Touch += (s, e) =>
                {
                    bool handle = false;
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        toast.Show();
                        handle = true;
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        handle = true;
                    }
                    e.Handled = handle;
                };
            }
            else
            {
                // Adapter positions match mScheduleList positions, which mButtonClick relies on
                // when it looks up scheduleIds.
                mAccessRuleScheduleSpinner.Adapter = new ArrayAdapter<string>(this.Activity.BaseContext, Resource.Layout.SimpleSpinnerLayout, mScheduleList);
            }

            // Same empty-list handling for the location spinner, with its own toast.
            if (mLocationList.Count == 0)
            {
                Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.No_rules), ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast_print);
                mAccessRuleLocationSpinner.Touch += (s, e) =>
                {
                    bool handle = false;
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        toast.Show();
                        handle = true;
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        handle = true;
                    }
                    e.Handled = handle;
                };
            }
            else
            {
                mAccessRuleLocationSpinner.Adapter = new ArrayAdapter<string>(this.Activity.BaseContext, Resource.Layout.SimpleSpinnerLayout, mLocationList);
            }
            // Tapping outside does not close the dialog, so it closes only through one of the two
            // buttons.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            return view;
        }

        /// <summary>
        /// Shows the same no-rules toast that the empty-spinner touch handlers show.
        /// </summary>
        private void EmptySpinnerClick(object sender, EventArgs e)
        {
            Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.No_rules), ToastLength.Long);
            toast.View.SetBackgroundResource(Resource.Drawable.toast_print);
            toast.Show();
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            string name = mAccessRuleNameEdit.Text;
            long scheduleid = 0;
            long locationid = 0;
            // A spinner without an adapter reports position -1, so it is clamped to 0 before
            // indexing.
            int location = mAccessRuleLocationSpinner.SelectedItemPosition;
            if (location < 0)
                location = 0;
            try
            {
                // An empty id list makes index 0 throw; the catch then leaves the id at 0, so 0
                // means no location was chosen.
                locationid = this.locationIds[location];
            }
            catch
            {
                locationid = 0;
            }

            int schedule = mAccessRuleScheduleSpinner.SelectedItemPosition;
            if (schedule < 0)
                schedule = 0;
            try
            {
                scheduleid = this.scheduleIds[schedule];
            }
            catch
            {
                scheduleid = 0;
            }
            // The id comes from the rule passed to the constructor, not from the text in
            // mAccessRuleIdEdit.
            RACSRules newactrule = new RACSRules(rule.ID, name, true, scheduleid, locationid, false);
            if (newactrule != null)
                this.mOnAccessRuleSettingsAddComplete(this, new AccessRulesSettingsAddDialogOK(newactrule));

            // Closed after the event, so handlers run while the dialog is still showing.
            this.Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            this.Dismiss();
        }

    }

    /// <summary>
    /// Event payload that carries an edited rule, held in EditRule.
    /// </summary>
    public class AccessRulesSettingsEditDialogOK : EventArgs
    {
        RACSRules mEditRule;

        public RACSRules EditRule
        {
            get { return mEditRule; }
            set { mEditRule = value; }
        }


        public AccessRulesSettingsEditDialogOK(RACSRules addrule)
        {
            this.EditRule = addrule;
        }
    }

}
