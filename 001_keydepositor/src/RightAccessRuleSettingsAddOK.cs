/*
 * Event data that the add dialog hands to the activity: the new right, the chosen location IDs,
 * the function IDs and the schedule ID, all read by ProceedAdd. The properties only wrap the
 * fields, and the location list is null when no locations were chosen.
 */
using System.Collections.Generic;
namespace keydepositor {
  public class RightAccessRuleSettingsAddOK : System.EventArgs {
    private RACSRights mAddRight;
    public List<long> mAddRules;
    public List<int> mAddFun;
    public long mAddSch;

    public RACSRights AddRight {
      get { return mAddRight; }
      set {
        mAddRight = value;
      }
    }

    public List<long> AddLocalisation {
      get { return mAddRules; }
      set {
        mAddRules = value;
      }
    }
    public List<int> AddFunctions {
      get { return mAddFun; }
      set {
        mAddFun = value;
      }
    }

    public long AddSchedule {
      get { return mAddSch; }
      set {
        mAddSch = value;
      }
    }

    public RightAccessRuleSettingsAddOK(RACSRights addright, List<long> rulesids, List<int> functionsid, long scheduleid) {
      AddRight = addright;
      AddLocalisation = rulesids;
      AddFunctions = functionsid;
      AddSchedule = scheduleid;
    }
  }
}
