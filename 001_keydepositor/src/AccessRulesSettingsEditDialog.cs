/*
 * Shows a dialog for editing an access rule. It fills a name field and an ID field from the given
 * RACSRules, and two spinners with the caller's schedule and location names. On OK it raises
 * mOnAccessRuleSettingsEditComplete with a new rule, then dismisses. Each name list is parallel to
 * its id list: the spinner position selected in a name list is used as the index into the matching
 * id list.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace keydepositor {
    public class AccessRulesSettingsEditDialog : DialogFragment {
        private RACSRules rule;
        private List<long> scheduleIds;
        private List<string> scheduleNames;
        private List<long> locationIds;
        private List<string> locationNames;
        /// <summary>
        /// Starting spinner selections, applied only when the matching name list is not empty.
        /// </summary>
        private int SchedulePosition;
        private int LocationPosition;
        private Button mButton;
        private Button mButtonNegative;
        private EditText mAccessRuleNameEdit;
        private EditText mAccessRuleIdEdit;
        private Spinner mAccessRuleScheduleSpinner;
        private Spinner mAccessRuleLocationSpinner;
        public AccessRulesSettingsEditDialog(RACSRules Rule, List<string> ScheduleNames, List<long> ScheduleIds, List<string> locationNames, List<long> locationIds, int SchedulePosition, int LocationPosition) {
            this.rule = Rule;
            this.scheduleIds = ScheduleIds;
            this.scheduleNames = ScheduleNames;
            this.locationNames = locationNames;
            this.locationIds = locationIds;
            this.SchedulePosition = SchedulePosition;
            this.LocationPosition = LocationPosition;
        }
       
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            base.OnCreateView(inflater, container, savedInstanceState);
            View mView = inflater.Inflate(Resource.Layout.access_rules_settings_edit, container, false);
            mButton = mView.FindViewById<Button>(Resource.Id.editRuleOK);
            mButtonNegative = mView.FindViewById<Button>(Resource.Id.editRuleCancel);
            mAccessRuleNameEdit = mView.FindViewById<EditText>(Resource.Id.editRuleName);
            mAccessRuleIdEdit = mView.FindViewById<EditText>(Resource.Id.editRuleID);
            mAccessRuleScheduleSpinner = mView.FindViewById<Spinner>(Resource.Id.editRuleSchedule);
            mAccessRuleLocationSpinner = mView.FindViewById<Spinner>(Resource.Id.editRuleLocation);
            // The ID is shown but never read back: on OK the ID comes from rule, so edits to this
            // field are discarded.
            mAccessRuleNameEdit.Text = rule.Name;
            mAccessRuleIdEdit.Text = rule.ID.ToString();
            
            var scheduleNames = this.scheduleNames;
            var locationNames = this.locationNames;
            // With no schedules the spinner gets no adapter. The touch handler marks both Down and
            // Up as handled, so the dropdown never opens, and Down shows the toast instead.
            if (scheduleNames.Count == 0) {
                var toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.NoSchedules), Android.Widget.ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.SnackBarShape);
                mAccessRuleScheduleSpinner.Touch += (s, e) => {
                    var handled = false;
                    if (e.Event.Action == MotionEventActions.Down) {
                        toast.Show();
                        handled = true;
                    }
                    else if (e.Event.Action == MotionEventActions.Up) {
                        handled = true;
                    }

                    e.Handled = handled;
                };
            }
            else {
                // Positions in this adapter line up with scheduleIds, which mButtonClick indexes
                // by SelectedItemPosition.
                mAccessRuleScheduleSpinner.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.SupportSimpleSpinnerDropDownItem, scheduleNames);
                mAccessRuleScheduleSpinner.SetSelection(SchedulePosition);
            }

            // Same empty-list handling as the schedule spinner, for locations.
            if (locationNames.Count == 0) {
                var toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.NoSchedules), Android.Widget.ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.SnackBarShape);
                mAccessRuleLocationSpinner.Touch += (s, e) => {
                    var handled = false;
                    if (e.Event.Action == MotionEventActions.Down) {
                        toast.Show();
                        handled = true;
                    }
                    else if (e.Event.Action == MotionEventActions.Up) {
                        handled = true;
                    }

                    e.Handled = handled;
                };
            }
            else {
                mAccessRuleLocationSpinner.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.SupportSimpleSpinnerDropDownItem, locationNames);
                mAccessRuleLocationSpinner.SetSelection(LocationPosition);

            }

            // Tapping outside the dialog does not cancel it, so OK or Cancel is the intended way
            // out.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            return mView;
        }
        /// <summary>
        /// Raised on OK with the rebuilt rule; Cancel never raises it.
        /// </summary>
        public event EventHandler<AccessRulesSettingsEditDialogOK> mOnAccessRuleSettingsEditComplete;
        void mButtonClick(object sender, EventArgs e)
        {
            var RuleID = this.rule.ID;
            var RuleName = mAccessRuleNameEdit.Text;
            long ScheduleID, LocationID;
            // SelectedItemPosition is -1 when nothing is selected, for example on a spinner with
            // no adapter, so it is clamped to 0. If locationIds is empty, index 0 throws and the
            // catch falls back to 0. For example, no locations gives -1, then 0, then an
            // exception, so LocationID is 0.
            var locationsPosition = mAccessRuleLocationSpinner.SelectedItemPosition;
            if (locationsPosition<0) locationsPosition = 0;
            try {
                LocationID = locationIds[locationsPosition];
            }catch {
                LocationID = 0;
            }
            // Schedule lookup uses the same clamp-and-fallback as the location lookup, so an empty
            // or short scheduleIds gives ScheduleID 0.
            var SchedulePosition = mAccessRuleScheduleSpinner.SelectedItemPosition;
            if (SchedulePosition < 0) SchedulePosition = 0;
            try {
                ScheduleID = scheduleIds[SchedulePosition];
            }
            catch {
                ScheduleID = 0;
            }
           

            // Built from the original ID, the edited name and the looked-up ids. The two boolean
            // arguments are fixed literals and are not taken from the original rule.
            var RuleAdd = new RACSRules(RuleID, RuleName, true, ScheduleID, LocationID, false);
            if (RuleAdd != null) {
                mOnAccessRuleSettingsEditComplete(this, new AccessRulesSettingsEditDialogOK(RuleAdd));
            }
            // Dismissed after the event, whether or not a rule was sent.
            this.Dismiss();
        }

        /// <summary>
        /// Closes without raising the event, so the caller's rule is left untouched.
        /// </summary>
        void MButtonNegativeClick(object sender, EventArgs e)
        {
            this.Dismiss();
        }


    }
}
