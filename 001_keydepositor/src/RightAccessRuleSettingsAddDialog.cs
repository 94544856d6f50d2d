/*
 * Dialog fragment for creating a right: the user names it, ticks functions, picks a schedule in a
 * spinner and chooses locations in a nested ListDialog. The activity passes in location and
 * schedule names with their IDs in matching order. The chosen locations come back as a
 * ";"-separated string that is parsed into checkedid. On save, the name is checked against
 * existing rights, the checkboxes become function IDs and the spinner position becomes a schedule
 * ID, and the result is raised as mRightAccessRuleSettingsAddOK. Save, discard and cancel each
 * clear the shared dialog lock the activity set.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using keydepositor;

namespace keydepositor {
  public class RightAccessRuleSettingsAddDialog : Android.App.DialogFragment {
    private RACSRights right = null;
    private List<string> _LocationNames = null;
    private List<long> _LocationIds = null;
    private List<long> _scheduleIds = null;
    private List<string> _scheduleNames = null;

    private Button mButton;
    private Button mButtonNegative;
    private EditText mRightNameEdit;
    private EditText mRightIdEdit;
    private CheckBox mRightFunSett;
    private CheckBox mRightFunEvent;
    private CheckBox mRightFunKeyStat;
    private CheckBox mRightFunMaster;
    private CheckBox mRightFunReservation;
    private TextView mRightRulesLocation;
    private Spinner mAccessRuleScheduleSpinner;

    /// <summary>
    /// IDs of the locations chosen in ListDialog; null until a choice is made and passed as it is
    /// to the event, in which case ProceedAdd creates no rules.
    /// </summary>
    List<long> checkedid = null;
    string checkedids = "";

    private RACSDataBase _database;

    /// <summary>
    /// Raised on save with the new right, location IDs, function IDs and schedule ID.
    /// </summary>
    public event System.EventHandler<RightAccessRuleSettingsAddOK> mRightAccessRuleSettingsAddOK;

    public RightAccessRuleSettingsAddDialog(RACSRights fctr, List<string> LocationNames, List<long> LocationIds, List<string> ScheduleNames, List<long> ScheduleIds) {
      right = fctr;
      _LocationIds = LocationIds;
      _LocationNames = LocationNames;
      _scheduleIds = ScheduleIds;
      _scheduleNames = ScheduleNames;
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
      base.OnCreateView(inflater, container, savedInstanceState);

      View view = inflater.Inflate(Resource.Layout.RightSetDialog, container, false);
      mButton = view.FindViewById<Button>(Resource.Id.Save);
      mButtonNegative = view.FindViewById<Button>(Resource.Id.Discard);
      mRightNameEdit = view.FindViewById<EditText>(Resource.Id.RightSetChangeName);
      mRightIdEdit = view.FindViewById<EditText>(Resource.Id.RightSetReadOnlyId);
      mRightFunSett = view.FindViewById<CheckBox>(Resource.Id.RightCheckSett);
      mRightFunEvent = view.FindViewById<CheckBox>(Resource.Id.RightCheckAudit);
      mRightFunKeyStat = view.FindViewById<CheckBox>(Resource.Id.RightCheckStat);
      mRightFunMaster = view.FindViewById<CheckBox>(Resource.Id.RightCheckMaster);
      mRightFunReservation = view.FindViewById<CheckBox>(Resource.Id.RightCheckResv);
      mRightRulesLocation = view.FindViewById<TextView>(Resource.Id.RightSetRules);
      mAccessRuleScheduleSpinner = view.FindViewById<Spinner>(Resource.Id.RightSetSchedule);

      List<string> cbprogramnames = _scheduleNames;
      // With FobFixedId the key function checkbox is forced off and locked.
      if (ControllerStates.Instance.FobFixedId) {
        mRightFunKeyStat.Checked = false;
        mRightFunKeyStat.Enabled = false;
      }
      // With no schedules the spinner gets no adapter, and touches on it are consumed and show a
      // toast instead of opening the dropdown.
      if (cbprogramnames.Count == 0) {
        Toast noitem = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.DialogCRNoScheduleToAssign), ToastLength.Long);
        noitem.View.SetBackgroundResource(Resource.Color.DarkGrey);
        mAccessRuleScheduleSpinner.Touch += (s, e) => {
          var handled = false;
          if (e.Event.Action == MotionEventActions.Down) {
            noitem.Show();
            handled = true;
          }
          else if (e.Event.Action == MotionEventActions.Up) {
            handled = true;
          }
          e.Handled = handled; //false will allow to expand the dropdown.
        };
      }
      else {
        mAccessRuleScheduleSpinner.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.SpinnerTextView, cbprogramnames);
      }
      // Master checks and locks all other functions; unchecking it clears and unlocks them all.
      // With FobFixedId the key function stays unchecked and locked either way.
      mRightFunMaster.Click += (o, e) => {
        if (mRightFunMaster.Checked) {
          mRightFunSett.Checked = true;
          mRightFunSett.Enabled = false;
          mRightFunEvent.Checked = true;
          mRightFunEvent.Enabled = false;
          mRightFunKeyStat.Checked = !ControllerStates.Instance.FobFixedId;
          mRightFunKeyStat.Enabled = false;
          mRightFunReservation.Checked = true;
          mRightFunReservation.Enabled = false;
        }
        else {
          mRightFunSett.Checked = false;
          mRightFunSett.Enabled = true;
          mRightFunEvent.Checked = false;
          mRightFunEvent.Enabled = true;
          mRightFunKeyStat.Checked = false;
          mRightFunKeyStat.Enabled = !ControllerStates.Instance.FobFixedId;
          mRightFunReservation.Checked = false;
          mRightFunReservation.Enabled = true;
        }
      };
      mRightNameEdit.Text = "Right " + right.ID.ToString();
      mRightIdEdit.Text = right.ID.ToString();
      // Touching outside the dialog does not close it, so it ends through the buttons or a cancel.
      Dialog.SetCanceledOnTouchOutside(false);
      Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
      mRightRulesLocation.Click += mRightRulesClick;

      mButton.Click += mButtonClick;
      mButtonNegative.Click += MButtonNegativeClick;

      // Opened with the app-wide context; the save handler and the location callback use it.
      _database = new RACSDataBase(LoginActivity.apcontext);
      return view;
    }

    private void mButtonClick(object sender, System.EventArgs e) {
      string name = mRightNameEdit.Text;
      // The name must differ from every right returned by DBGetRights; string Equals is exact and
      // case-sensitive, so "Staff" is rejected when it exists but "staff" passes.
      List<RACSRights> existrulename = _database.DBGetRights().Where(n => n.Name.Equals(name)).ToList();
      if (existrulename.Count > 0) {
        Toast exitrulename = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.DialogCRAddHHcRightFail), ToastLength.Long);
        exitrulename.View.SetBackgroundResource(Resource.Color.DarkGrey);
        exitrulename.Show();
        return;
      }
      long newprogramid = 0;
      RACSRights RACSRights = new RACSRights(right.ID, name, true, "", "", false, false);
      List<int> fctrIdFunction = new List<int>();
      // Maps checkboxes to function IDs: settings 1, event 2, key 3, reservation 4, master 5;
      // ProceedAdd stores these as links and the activity's summary reads them back.
      if (mRightFunSett.Checked) { fctrIdFunction.Add(1); }
      if (mRightFunEvent.Checked) { fctrIdFunction.Add(2); }
      if (mRightFunKeyStat.Checked) { fctrIdFunction.Add(3); }
      if (mRightFunMaster.Checked) { fctrIdFunction.Add(5); }
      if (mRightFunReservation.Checked) { fctrIdFunction.Add(4); }
      int schedule = mAccessRuleScheduleSpinner.SelectedItemPosition;
      // Position -1 (nothing selected) falls back to index 0; with an empty schedule list the
      // lookup throws, and schedule ID 0 is used instead.
      if (schedule < 0) schedule = 0;
      try {
        newprogramid = _scheduleIds[schedule];
      }
      catch {
        newprogramid = 0;
      }
      if (RACSRights != null) { mRightAccessRuleSettingsAddOK.Invoke(this, new RightAccessRuleSettingsAddOK(RACSRights, checkedid, fctrIdFunction, newprogramid)); }
      // Clears the lock before dismissing so the activity can open another add dialog later.
      ControllerStates.Instance._dialogLock = false;
      Dismiss();
    }

    private void MButtonNegativeClick(object sender, System.EventArgs e) {
      ControllerStates.Instance._dialogLock = false;
      Dismiss();
    }

    /// <summary>
    /// A back press or other cancel runs neither button handler, so the lock is released here.
    /// </summary>
    public override void OnCancel(IDialogInterface dialog) {
      base.OnCancel(dialog);
      ControllerStates.Instance._dialogLock = false;
    }

    private void mRightRulesClick(object sender, System.EventArgs e) {
      // Opens the ListDialog only when there are locations; otherwise a toast is shown.
      if (_LocationIds.Count > 0) {
        Android.App.FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
        ListDialog dialogFragment = new ListDialog(_LocationNames, _LocationIds, null, false);
        dialogFragment.Show(transaction, "tad");
        dialogFragment.mDialogListChecked += dialog_mDialogListChecked;
      }
      else {
        Toast _noitem = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.DialogCRNoScheduleToAssign), ToastLength.Long);
        _noitem.View.SetBackgroundResource(Resource.Color.DarkGrey);
        _noitem.Show();
      }
    }

    private void dialog_mDialogListChecked(object sender, DialogListChecked e) {
      checkedids = e.CheckedList;
      checkedid = new List<long>();
      // Keeps only the pieces that parse as integers, e.g. "3;7;" gives [3, 7], then shows the
      // matching location names joined with "; ".
      string[] locationIds = checkedids.Split(';');
      int tmpid;
      if (locationIds.Length > 0) {
        foreach (string s in locationIds) {
          if (int.TryParse(s, out tmpid)) { checkedid.Add(tmpid); }
        }
        this.mRightRulesLocation.Text = "";
        foreach (long l in checkedid) {
          RACSAccessDoorKeyFob Location = _database.DBGetAccessDoorKeyFob(l);
          string separator = "";
          if (this.mRightRulesLocation.Text.Length > 0) separator = "; ";
          // IDs with no matching location stay in checkedid but are not shown.
          if (Location != null) { this.mRightRulesLocation.Text = this.mRightRulesLocation.Text + separator + Location.Name; }
        }
      }
    }
  }
}
