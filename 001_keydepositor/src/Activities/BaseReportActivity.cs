/*
 * Shows every user in a list sorted by a natural-order key, and when a user is tapped builds a
 * tab-indented text report of that user's credentials and opens it in a GeneralDialog2. OnCreate
 * reads the users and the access tables (key fobs, rules, rights, schedules, schedule ranges,
 * credentials, factors and the two link tables) from RACSDataBase once, into in-memory lists. The
 * click handler then joins those lists with nested loops instead of querying again. mUsers and
 * mList are filled in the same order, so a tapped position indexes straight back into mUsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Widget;
using Android.Views;
using keydepositor.Adapters;
using keydepositor.Config;
using System.Text.RegularExpressions;

namespace keydepositor.Activities
{
    [Activity(Label = "BaseReportActivity")]
    public class BaseReportActivity : Activity
    {
        /// <summary>
        /// Sorted copy of the users; its index order must stay identical to mList, because the
        /// click handler maps the adapter position straight into this list.
        /// </summary>
        List<RACSUser> mUsers = new List<RACSUser>();
        private List<string> mList = new List<string>();
        List<RACSAccessDoorKeyFob> mFobs = new List<RACSAccessDoorKeyFob>();
        /// <summary>
        /// The lists from here down are loaded once in OnCreate and only read afterwards, so
        /// database changes made later are not seen until the activity is created again.
        /// </summary>
        private List<RACSRules> mRules = new List<RACSRules>();
        private List<RACSRights> mRights = new List<RACSRights>();
        private List<RACSSchedule> mSched = new List<RACSSchedule>();
        private List<RACSScheduleRange> mSchedRange = new List<RACSScheduleRange>();
        private List<RACSCredential> mCred = new List<RACSCredential>();
        private List<RACSFactor> mFactor = new List<RACSFactor>();
        private List<Right2Rule> mRight2Rule = new List<Right2Rule>();
        private List<Credential2Right> mCredential2Right = new List<Credential2Right>();

        private ListView mListView;
        private RACSDataBase _database;
        private BaseUserInterface _ui;
        private ProgressDialog progress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.UserList);
            Title = GetString(Resource.String.users);

            mListView = FindViewById<ListView>(Resource.Id.myListView);
            _ui = new BaseUserInterface();

            _database = new RACSDataBase(this);
            // Sorting by the padded key gives natural order: "Box 9" becomes "Box 0000000009" and
            // "Box 10" becomes "Box 0000000010", so 9 comes before 10 instead of after it as in
            // plain string order.
            mUsers = _database.DBGetUsers().OrderBy(x => PadNumbers(x.Name)).ToList();

            // Names are copied in sorted order, so row i of the adapter shows mUsers[i].
            foreach (RACSUser u in mUsers)
            {
                    mList.Add(u.Name);
            }

            mFobs = _database.DBGetAccessDoorKeyFobs();
            mRules = _database.DBGetRules();
            mRights = _database.DBGetRights();
            mSched = _database.DBGetSchedules();
            mSchedRange = _database.DBgetScheduleRanges();
            mCred = _database.DBGetCredentials();
            mFactor = _database.DBGetFactors();
            mRight2Rule = _database.DBGetRight2Rules();
            mCredential2Right = _database.DBGetCredential2Rights();

            UserListAdapter mUserAdapter = new UserListAdapter(this, mList);
            mListView.Adapter = mUserAdapter;

            mListView.ItemClick += MListView_ItemClick;
            RegisterForContextMenu(mListView);
        }

        /// <summary>
        /// Follows the links user to credentials, credential to factors, credential to rights (via
        /// Credential2Right), right to rules (via Right2Rule), and rule to fob location and
        /// schedule, appending each level one tab deeper. A user with no credentials gets only the
        /// "Name:" line.
        /// </summary>
        private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            RACSUser user = mUsers[e.Position];
            string result = user.Name + ":\n";
            // Declared outside all loops, so the Schedule line prints whichever name was assigned
            // last, across all credentials and rights; it stays empty until a schedule first
            // matches.
            string schedule = "";

            foreach (RACSCredential cred in mCred)
            {
                // Reset for each credential, so the "Location: " prefix is written at most once
                // per credential; every later matching fob name for that credential, even under
                // another right, is appended after it separated by ", ".
                bool empty = false;
                if (cred.UserID == user.ID)
                {
                    foreach(RACSFactor factor in mFactor)
                    {
                        if (factor.CredentialID == cred.ID)
                        {
                            result += "\tFactor: " + factor.Name + ",";
                        }
                    }
                    // Closes the factor line for this credential, whether or not any factor
                    // matched.
                    result += "\n";
                    foreach (Credential2Right c2r in mCredential2Right)
                    {
                        if (c2r.CredentialId == cred.ID)
                        {
                            foreach (RACSRights right in mRights)
                            {
                                // Only the right named by this link is reported; every other right
                                // is skipped.
                                if (c2r.RightId != right.ID)
                                {
                                    continue;
                                }
                                result += ("\t\tRight: " + right.Name + "\n");
                                foreach (Right2Rule r2r in mRight2Rule)
                                {
                                    if (r2r.RightId == right.ID)
                                    {
                                        foreach(RACSRules rule in mRules)
                                        {
                                            if (rule.ID == r2r.RuleId)
                                            {
                                                foreach (RACSAccessDoorKeyFob fob in mFobs)
                                                {
                                                    if (fob.ID == rule.Location)
                                                    {
                                                        if (!empty)
                                                        {
                                                            result += "\t\t\tLocation: ";
                                                            empty = true;
                                                        }
                                                        result += (fob.Name + ", ");
                                                    }
                                                }
                                            }
                                            // Runs once for every rule, but the rule.ID check
                                            // limits assignment to the rule linked by r2r; with
                                            // several matches the last one in mSched wins.
                                            foreach (RACSSchedule sched in mSched)
                                            {
                                                if (rule.ID == r2r.RuleId && sched.ID == rule.Schedule)
                                                {
                                                    schedule = sched.Name;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Written once per credential-to-right link, after all of that right's
                            // rules and locations have been appended.
                            result += ("\n\t\t\tSchedule: " + schedule);
                        }
                    }
                }
            }
            // The finished text is handed to GeneralDialog2 and shown through a fragment
            // transaction under the tag "tad".
            FragmentTransaction fragmentTransaction = FragmentManager.BeginTransaction();
            GeneralDialog2 CommonDialog2 = new GeneralDialog2(result);
            CommonDialog2.Show(fragmentTransaction, "tad");

        }

        /// <summary>
        /// Replaces each run of digits with the same digits left-padded with zeros to width 10,
        /// e.g. "A7B12" gives "A0000000007B0000000012". Runs longer than 10 digits are left as they
        /// are, because PadLeft never shortens. The result is used only as a sort key; the
        /// displayed names stay unchanged.
        /// </summary>
        public static string PadNumbers(string input)
        {
            return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
        }

    }
}
