/*
 * Lists access rights in a ListView and lets the user view, add, edit and delete them through
 * dialogs backed by RACSDataBase. OnResume calls UpdateList, which reloads the names and IDs into
 * the parallel lists mItems and mIds; the click handlers turn a row position into a right ID
 * through mIds, so those lists must match the adapter's rows. The add and edit dialogs raise
 * events whose handlers show a progress dialog and run ProceedAdd or ProceedEdit on a pool thread.
 * Those methods write the right's rules, right-to-rule links and function links, then refresh the
 * list on the UI thread. Deleting removes the right's rules and link rows before the right itself.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Threading;
using System.Linq;
using Android;
using System;

namespace keydepositor {
  [Activity(Label = "RightSettingsActivity")]
  public class RightAccessRuleSettingsActivity : Activity {
    /// <summary>
    /// Right names and IDs, parallel by index: mItems[i] is the name of the right whose ID is
    /// mIds[i]; UpdateList replaces both with the non-deleted rights.
    /// </summary>
    private List<string> mItems;
    private List<long> mIds;
    private ListView mListView;
    private RACSDataBase _database;
    private BaseUserInterface _ui;
    private ProgressDialog progress;

    protected override void OnCreate(Bundle savedInstanceState) {
      // Clears the shared dialog lock on entry so DialogAddRight can open its dialog; the add
      // dialog sets it and clears it again when it closes.
      ControllerStates.Instance._dialogLock = false;
      base.OnCreate(savedInstanceState);
      ActionBar.SetDisplayHomeAsUpEnabled(true);
      // Create your application here
      SetContentView(Resource.Layout.RightListView);
      Title = GetString(Resource.String.mRightTitle);

      mListView = FindViewById<ListView>(Resource.Id.mRightsListView);
      _ui = new BaseUserInterface();
      _database = new RACSDataBase(this);
      // These lists are replaced by UpdateList in OnResume, which runs after OnCreate, so the rows
      // shown come from the NoDel queries.
      mItems = _database.DBGetRightsnames();
      mIds = _database.DBGetRightsIds();
      mListView.ItemClick += MListView_ItemClick;

      // A long press opens the menu built in OnCreateContextMenu; its item IDs are indices of the
      // RightsMenu array, read back in OnContextItemSelected as 0 for edit and 1 for delete.
      RegisterForContextMenu(mListView);
    }

    public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) {
      if (v.Id == Resource.Id.mRightsListView) {
        var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
        String[] menuItems = Resources.GetStringArray(Resource.Array.RightsMenu);
        // Each entry gets its array index as both item ID and order.
        for (int i = 0; i < menuItems.Length; i++) {
          menu.Add(0, i, i, menuItems[i]);
        }
      }
    }

    public override bool OnContextItemSelected(IMenuItem item) {
      AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
      var menuItemIndex = item.ItemId;
      // info.Position is the row in the adapter built by UpdateList, so it indexes mIds to give
      // the right's ID.
      RACSRights justselected = _database.DBGetRight(mIds[info.Position]);

      if (menuItemIndex == 0) {
        DialogEditRight(justselected);
      }
      if (menuItemIndex == 1) {
        DialogDeleteRight(justselected);
      }
      return true;
    }

    protected override void OnResume() {
      base.OnResume();
      UpdateList();
    }

    public override bool OnCreateOptionsMenu(IMenu menu) {
      // Inflate the menu; this adds items to the action bar if it is present.
      MenuInflater.Inflate(Resource.Menu.ListSetAdd, menu);
      return base.OnCreateOptionsMenu(menu);
    }

    public override bool OnOptionsItemSelected(IMenuItem item) {
      // The add dialog is offered the current maximum right ID plus one, e.g. a maximum of 7 gives
      // a new right with ID 8.
      long newid = _database.DBGetRightMaxId();
      switch (item.ItemId) {
        case Android.Resource.Id.Home:    // Press back button in action bar
          OnBackPressed();
          break;
        case Resource.Id.ListSetAdd:
          DialogAddRight(newid + 1);
          break;
      }
      return base.OnOptionsItemSelected(item);
    }

    private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e) {
      System.Console.WriteLine(mIds[e.Position]);
      // Looks up the tapped right by ID and shows its read-only summary.
      RACSRights where = _database.DBGetRight(mIds[e.Position]);
      DialogRight(where);
      System.Console.WriteLine(where.Name);
    }

    private void MListView_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e) {
      RACSRights rig = _database.DBGetRight(mIds[e.Position]);
      PopupMenu menu = new PopupMenu(this, ((ViewGroup)mListView).GetChildAt(e.Position));
      menu.Inflate(Resource.Menu.ListPopup);
      // Popup entries lead to the same edit and delete dialogs as the context menu.
      menu.MenuItemClick += (s, a) => {
        switch (a.Item.ItemId) {
          case Resource.Id.action_set_edit:
            DialogEditRight(rig);
            break;
          case Resource.Id.action_set_delete:
            DialogDeleteRight(rig);
            break;
        }
      };
      menu.Show();
    }

    private void DialogDeleteRight(RACSRights right) {
      string message;
      List<long> CredList = _database.DBGetCredentialByRightId(right.ID);
      // With no credentials using the right, the message is just "[ID] Name", e.g. "[4] Staff".
      if (CredList == null || CredList.Count == 0) {
        message = "[" + right.ID.ToString() + "] " + right.Name;
      }
      else {
        string CredListString = "";
        foreach (long l in CredList) {
          RACSCredential Cred = _database.DBGetCredential(l);
          if (Cred != null) {
            // Joins credential names with ", " and skips IDs whose lookup returns null, e.g.
            // credentials A and B give "A, B".
            if (CredListString.Length > 0) CredListString += ", ";
            CredListString += Cred.Name;
          }
        }
        message = "[" + right.ID.ToString() + "] " + right.Name + "\n" + GetString(Resource.String.DialogCRDelRightUsedBy) + "\n" + CredListString + "\n" + GetString(Resource.String.DialogCRDelRightAskFurther);
      }
      _ui.ShowDialog(this, message, GetString(Resource.String.DialogCRDelRight), true, "OK", GetString(Resource.String.tabNoBtn), () => {
        // Order on confirm: the right's rules, then its right-to-rule, credential-to-right and
        // right-to-function links, and the right row last; the rule IDs are read before any link
        // row is deleted.
        List<long> rulesIdList = _database.DBGetRulesIdsByRight(right.ID);
        foreach (long l in rulesIdList) { _database.DBDelRule(l); }
        _database.DBDelRight2RulebyRight(right.ID);
        _database.DBDelCredential2RightByRight(right.ID);
        _database.DBDelRight2FunctionByRight(right.ID);
        _database.DBDelRight(right.ID);
        // Refreshes the rows so mIds no longer holds the deleted ID.
        UpdateList();
        return;
      }, () => {
        return;
      });
    }

    /// <summary>
    /// Collects location names and IDs in matching order, the schedule lists and the spinner
    /// position of the right's current schedule, then shows the edit dialog; its OK event reaches
    /// ProceedEdit through dialog_mRightSettingsEditOK.
    /// </summary>
    private void DialogEditRight(RACSRights x) {
      List<string> cbnames = new List<string>();
      List<long> cbIds = _database.DBGetAccessDoorKeyFobIds();
      foreach (long id in cbIds) {
        cbnames.Add(_database.DBGetAccessDoorKeyFob(id).Name);
      }
      List<string> cbprogramnames = _database.DBGetSchedulesnames();
      List<long> cbprogramIds = _database.DBGetSchedulesIds();
      FragmentTransaction transaction = FragmentManager.BeginTransaction();
      int cbprogrampos = 0;
      // -1 means no current schedule; if the right has no rules or its schedule is not in
      // cbprogramIds, the spinner position stays 0. ProceedAdd and ProceedEdit give every rule of
      // a right the same schedule, so the first rule's schedule stands for all of them.
      long ProgramId = -1;
      List<long> ARRulesList = _database.DBGetRulesIdsByRight(x.ID);
      if (ARRulesList.Count > 0) { ProgramId = _database.DBGetRule(ARRulesList[0]).Schedule; }
      int i = 0;
      // Finds the index of ProgramId, e.g. IDs [3, 7, 9] and ProgramId 7 give position 1.
      foreach (long scheduleId in cbprogramIds) {
        if (scheduleId == ProgramId) { cbprogrampos = i; }
        i++;
      }
      RightAccessRuleSettingsEditDialog dialogFragment = new RightAccessRuleSettingsEditDialog(x, cbnames, cbIds, cbprogramnames, cbprogramIds, cbprogrampos);
      dialogFragment.Show(transaction, "tad");
      // The event is raised only when the user saves, which happens after this handler is
      // attached.
      dialogFragment.mRightAccessRuleSettingsEditOK += dialog_mRightSettingsEditOK;
    }

    private void DialogAddRight(long x) {
      // While the lock is set, further requests are ignored, so repeated taps don't open a second
      // add dialog; the dialog clears the lock on save, discard or cancel.
      if (!ControllerStates.Instance._dialogLock) {
        ControllerStates.Instance._dialogLock = true;
        // The new right carries the ID passed in and an empty name; the dialog prefills the name
        // as "Right " plus that ID.
        RACSRights newright = new RACSRights((int)x, "", true, "", "", false,false);
        FragmentTransaction transaction = FragmentManager.BeginTransaction();
        List<string> cbnames = _database.DBGetAccessDoorKeyFobnames();
        List<long> cbIds = _database.DBGetAccessDoorKeyFobIds();
        List<string> cbprogramnames = _database.DBGetSchedulesnames();
        List<long> cbprogramIds = _database.DBGetSchedulesIds();
        RightAccessRuleSettingsAddDialog dialogFragment = new RightAccessRuleSettingsAddDialog(newright, cbnames, cbIds, cbprogramnames, cbprogramIds);
        dialogFragment.Show(transaction, "tad");
        dialogFragment.mRightAccessRuleSettingsAddOK += dialog_mRightSettingsAddOK;
      }
    }

    /// <summary>
    /// Builds a text summary of the right (ID, name, up to 20 location names from its rules, the
    /// schedule of its first rule and its function names) and shows it in GeneralDialog2.
    /// </summary>
    private void DialogRight(RACSRights right) {
      List<long> rulesIdList = _database.DBGetRulesIdsByRight(right.ID);
      List<RACSAccessDoorKeyFob> listlocat = _database.DBGetAccessDoorKeyFobs();
      int i = 0;
      String locats = "";
      RACSRules ARRule = null;
      String program = "";
      RACSSchedule programschedule = null;
      if (rulesIdList.Count > 0) {
        long programid = _database.DBGetRule(rulesIdList[0]).Schedule;
        programschedule = _database.DBGetSchedule(programid);
        if (programschedule != null) program = programschedule.Name;
      } else {
        // With no rules, the schedule shown is the one with ID 1, or nothing if that lookup
        // returns null.
        programschedule = _database.DBGetSchedule(1);
        if (programschedule != null) program = programschedule.Name;
      }
      foreach (long rid in rulesIdList) {
        ARRule = _database.DBGetRule(rid);
        // Rules whose location is not among the loaded locations are skipped and not counted.
        RACSAccessDoorKeyFob locat = listlocat.FirstOrDefault(name => name.ID == ARRule.Location);
        // Adds at most 20 names; i counts the names added, so reaching 20 appends the ellipsis
        // below, e.g. 25 matching rules show 20 names followed by "...".
        if (locat != null && i < 20) {
          locats = locats + locat.Name + "; ";
            i++;
        }
      }
      // Drops the final "; " so names read "A; B".
      if (locats.EndsWith("; ")) { locats = locats.Substring(0, locats.Length - 2); }
      if (i > 19) locats = locats + "...";
      List<long> fctrIdList = _database.DBGetFunctionbyRight(right.ID);
      string fct = "";
      // Function ID 5 shows only the master label; otherwise each of IDs 1 to 4 adds its own
      // label, joined with "; ".
      foreach (long fctrid in fctrIdList) {
        if (fctrid == 5) { fct = GetString(Resource.String.ListRightFunMaster); }
      }
      if (fct.Equals("")) {
        foreach (long fctrid in fctrIdList) {
          if (fctrid == 1) { fct = fct + GetString(Resource.String.ListRightFunSetting) + "; "; }
          if (fctrid == 3) { fct = fct + GetString(Resource.String.ListRightFunKey) + "; "; }
          if (fctrid == 2) { fct = fct + GetString(Resource.String.ListRightFunEvent) + "; "; }
          if (fctrid == 4) { fct = fct + GetString(Resource.String.ListRightFunReservation) + "; "; }
        }
      }
      if (fct.EndsWith("; ")) { fct = fct.Substring(0, fct.Length - 2); }
      string message = GetString(Resource.String.DialogCRRightInfoRightID)+"\r\n\t"+ right.ID + "\r\n\r\n" + GetString(Resource.String.DialogCRRightInfoRightName) + "\r\n\t" + right.Name + "\r\n\r\n" + GetString(Resource.String.DialogCRRightInfoLocationList) + "\r\n\t" + locats + "\r\n\r\n" + GetString(Resource.String.ListScheduleTitle) + "\r\n\t" + program+"\r\n\r\n"+GetString(Resource.String.DialogCredentialFunction)+"\r\n\t"+fct;
      FragmentTransaction ft = FragmentManager.BeginTransaction();
      GeneralDialog2 dialog = new GeneralDialog2(message);
      dialog.Show(ft, "tad");
    }

    private void dialog_mRightSettingsAddOK(object sender, RightAccessRuleSettingsAddOK e) {
      progress = ProgressDialog.Show(this, GetString(Resource.String.ProgressDialogDBTitle), GetString(Resource.String.ProgressDialogDBMessage), false);
      // The database writes run on a pool thread so the UI thread stays responsive; ProceedAdd
      // posts back to it when done.
      ThreadPool.QueueUserWorkItem(o => ProceedAdd(e));
    }

    /// <summary>
    /// Inserts the right, then one rule per chosen location, each with the chosen schedule and the
    /// right's name and each linked to the right, then the function links; finally refreshes the
    /// list and dismisses the progress dialog on the UI thread.
    /// </summary>
    private void ProceedAdd(RightAccessRuleSettingsAddOK e) {
      RACSRights tmpRights = e.AddRight;
      List<long> ruleIdLocation = e.AddLocalisation;
      List<int> fctrIdFunction = e.AddFunctions;
      long newid = 0;
      _database.DBAddRight((int)tmpRights.ID, tmpRights.Name, true, "", "", false, false);
      if (ruleIdLocation != null) {
        // Rule IDs continue from the current maximum, e.g. a maximum of 10 and three locations
        // give rules 11, 12 and 13.
        newid = _database.DBGetRuleMaxId() + 1;
        List<RACSRules> ListARRule = new List<RACSRules>();
        List<Right2Rule> ListRight2Rule = new List<Right2Rule>();
        foreach (long l in ruleIdLocation) {
          ListARRule.Add(new RACSRules(newid, tmpRights.Name, true, e.AddSchedule, l, false));
          ListRight2Rule.Add(new Right2Rule(tmpRights.ID, newid));
          newid++;
        }
        // Rules and links are inserted in batches rather than one call per location.
        if (ListARRule.Count > 0) { _database.DBAddRuleMass(ListARRule); }
        if (ListRight2Rule.Count > 0) { _database.DBAddRight2RuleMass(ListRight2Rule); }
      }
      if (fctrIdFunction != null) {
        foreach (int l in fctrIdFunction) {
          _database.DBAddRight2Function(tmpRights.ID, l);
        }
      }
      // Views may be touched only on the UI thread, so the refresh and the dismissal are posted
      // there.
      RunOnUiThread(() => {
        UpdateList();
        progress.Dismiss();
        return;
      });
    }

    private void dialog_mRightSettingsEditOK(object sender, RightAccessRuleSettingsEditOK e) {
      progress = ProgressDialog.Show(this, GetString(Resource.String.ProgressDialogDBTitle), GetString(Resource.String.ProgressDialogDBMessage), false);
      ThreadPool.QueueUserWorkItem(o => ProceedEdit(e));
    }

    /// <summary>
    /// Updates the right, removes its old rules and their links, replaces its function links with
    /// the chosen ones, and recreates one rule per chosen location as ProceedAdd does; a null
    /// location list leaves the right with no rules.
    /// </summary>
    private void ProceedEdit(RightAccessRuleSettingsEditOK e) {
      RACSRights tmpRights = e.EditRight;
      List<long> ruleIdLocation = e.EditLocalisation;
      List<int> fctrIdFunction = e.EditFunctions;
      long newid = 0;
      _database.DBEditRight(tmpRights);
      List<long> oldrules = _database.DBGetRulesIdsByRight(tmpRights.ID);
      if (oldrules != null) {
        foreach (long l in oldrules) {
          _database.DBDelRight2RulebyRight(tmpRights.ID);
          _database.DBDelRule(l);
        }
      }
      // Function links are cleared and rewritten, so functions that are no longer checked
      // disappear.
      _database.DBDelRight2FunctionByRight(tmpRights.ID);
      if (fctrIdFunction != null) {
        foreach (int l in fctrIdFunction) {
          _database.DBAddRight2Function(tmpRights.ID, l);
        }
      }
      if (ruleIdLocation != null) {
        // New rule IDs start after the highest ID left once the old rules are deleted.
        newid = _database.DBGetRuleMaxId() + 1;
        List<RACSRules> ListARRule = new List<RACSRules>();
        List<Right2Rule> ListRight2Rule = new List<Right2Rule>();
        foreach (long l in ruleIdLocation) {
          ListARRule.Add(new RACSRules(newid, tmpRights.Name, true, e.EditSchedule, l, false));
          ListRight2Rule.Add(new Right2Rule(tmpRights.ID, newid));
          newid++;
        }
        if (ListARRule.Count > 0) { _database.DBAddRuleMass(ListARRule); }
        if (ListRight2Rule.Count > 0) { _database.DBAddRight2RuleMass(ListRight2Rule); }
      }
      RunOnUiThread(() => {
        UpdateList();
        progress.Dismiss();
        return;
      });
    }

    /// <summary>
    /// Shows a progress dialog, then a new thread posts two actions to the UI thread, run in order:
    /// the first reloads the non-deleted rights into mItems and mIds and sets a fresh adapter, the
    /// second hides the dialog.
    /// </summary>
    private void UpdateList() {
      ProgressDialog progressDialog = ProgressDialog.Show(this, GetString(Resource.String.ProgressDialogDBTitle), GetString(Resource.String.ProgressDialogDBMessage), true);
      new Thread(new ThreadStart(delegate {
        //LOAD METHOD TO GET NEW DATA    
        RunOnUiThread(() => {
          mItems = _database.DBGetRightsnamesNoDel();
          List<string> rightNames = new List<string>();
          mIds = _database.DBGetRightsIdsNoDel();
          int i = 0;
          foreach (string a in mItems) {
            // Rows read "[ID] Name", e.g. ID 3 named Staff gives "[3] Staff"; row i matches
            // mIds[i], which the click handlers rely on.
            rightNames.Add("[" + mIds[i].ToString() + "] " + mItems[i]);
              i++;
          }
          UserListAdapter mAdapter = new UserListAdapter(this, rightNames);
          mListView.Adapter = mAdapter;
        });
        RunOnUiThread(() => {
          progressDialog.Hide();
        });
      })).Start();
    }
  }

}
