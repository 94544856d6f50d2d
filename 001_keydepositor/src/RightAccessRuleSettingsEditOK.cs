/*
 * Event data for saving an edited right: the right, its location IDs, function IDs and schedule
 * ID, which ProceedEdit uses to rewrite the right's rules and function links. It has the same
 * shape as the add event, and its fields keep their mAdd names while backing the Edit properties.
 */
using System.Collections.Generic;
namespace keydepositor {
  public class RightAccessRuleSettingsEditOK : System.EventArgs {

      private RACSRights mAddRight;
      /// <summary>
      /// If this list is null, ProceedEdit deletes the old rules and creates none, leaving the
      /// right without rules.
      /// </summary>
      public List<long> mAddRules;
      public List<int> mAddFun;
      public long mAddSch;

      public RACSRights EditRight {
        get { return mAddRight; }
        set {
          mAddRight = value;
        }
      }

      public List<long> EditLocalisation {
        get { return mAddRules; }
        set {
          mAddRules = value;
        }
      }
      public List<int> EditFunctions {
        get { return mAddFun; }
        set {
          mAddFun = value;
        }
      }

      public long EditSchedule {
        get { return mAddSch; }
        set {
          mAddSch = value;
        }
      }

      public RightAccessRuleSettingsEditOK(RACSRights addright, List<long> rulesids, List<int> functionsid, long scheduleid) {
        EditRight = addright;
        EditLocalisation = rulesids;
        EditFunctions = functionsid;
        EditSchedule = scheduleid;
      }
  }
}
