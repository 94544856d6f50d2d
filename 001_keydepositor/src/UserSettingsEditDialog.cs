/*
 * Builds a dialog for editing an existing user. It fills the form from the user and from the
 * credential and group names passed in, lets the user re-pick both sets, and on OK raises an event
 * with a rebuilt RACSUser and the final ID lists. The credential picker offers the user's current
 * credentials followed by unassigned ones, and the group picker offers every group. If a picker
 * was never answered, OK falls back to the IDs given to the constructor, so an untouched selection
 * is kept. OnCreateView must run first, since it creates the database helper and loads the full
 * group lists.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace keydepositor
{
    public class UserSettingsEditDialog : DialogFragment
    {
        RACSUser user;
        /// <summary>
        /// The user's current assignments as parallel lists; they set the initial field text and
        /// are the fallback on OK.
        /// </summary>
        List<long> credentialIds;
        List<string> credentialNames;
        List<long> groupIds;
        List<string> groupNames;

        /// <summary>
        /// Every group, loaded once in OnCreateView; used only when the user has no current group.
        /// </summary>
        List<long> _allgroupIds;
        List<string> _allgroupNames;

        Button mButton;
        Button mButtonNegative;
        EditText mUserNameEdit;
        EditText mUserIdEdit;
        TextView mUserCredentialEdit;
        TextView mUserGroupEdit;
        CheckBox mUserFastGet;

        /// <summary>
        /// Group IDs from the last group pick; null means that picker was never answered, so OK
        /// sends groupIds instead.
        /// </summary>
        List<int> checkedgroupid;
        /// <summary>
        /// Credential IDs from the last credential pick; null means OK sends credentialIds instead.
        /// </summary>
        List<int> checkedid;
        string checkedgroupids = "";
        string checkedids = "";

        RACSDataBase _database;

        public event EventHandler<UserSettingsEditDialogOK> mOnUserSettingsEditComplete;

        public UserSettingsEditDialog(RACSUser usr, List<string> credNames, List<long> credIds, List<string> groupNames, List<long> groupID)
        {
            this.user = usr;
            this.credentialNames = credNames;
            this.credentialIds = credIds;
            this.groupIds = groupID;
            this.groupNames = groupNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);

            View view = inflater.Inflate(Resource.Layout.user_settings_edit_dlg, container, false);
            _database = new RACSDataBase(LoginActivity.apcontext);

            mButton = view.FindViewById<Button>(Resource.Id.btnCommand);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btnCommandNegative);
            mUserNameEdit = view.FindViewById<EditText>(Resource.Id.tx);
            mUserIdEdit = view.FindViewById<EditText>(Resource.Id.txId);

            mUserGroupEdit = view.FindViewById<TextView>(Resource.Id.group);

            mUserFastGet = view.FindViewById<CheckBox>(Resource.Id.fast_get);

            // Loaded here because the group click handler reads these lists when the user has no
            // groups yet.
            _allgroupIds = _database.DBGetUserGroupsIds();
            _allgroupNames = _database.DBGetUserGroupsNames();

            mUserCredentialEdit = view.FindViewById<TextView>(Resource.Id.credential);

            mUserCredentialEdit.Text = "";
            // Joins names with "; " and then trims the trailing separator: ["A","B"] gives "A; B;
            // " and then "A; B", while an empty list leaves the field empty.
            foreach (string c in credentialNames)
            {
                mUserCredentialEdit.Text = mUserCredentialEdit.Text + c + "; ";
            }
            if (mUserCredentialEdit.Text.EndsWith("; "))
            {
                mUserCredentialEdit.Text = mUserCredentialEdit.Text.Substring(0, mUserCredentialEdit.Text.Length - 2);
            }

            mUserNameEdit.Text = user.Name;
            mUserIdEdit.Text = user.ID.ToString();

            mUserGroupEdit.Text = "";
            // The box is only ever set to true here; for a user without fast-get it keeps the
            // layout's default state.
            if (user.FastGet)
            {
                mUserFastGet.Checked = true;
            }

            foreach (string f in groupNames)
            {
                mUserGroupEdit.Text = mUserGroupEdit.Text + f + "; ";
            }
            if (mUserGroupEdit.Text.EndsWith("; "))
            {
                mUserGroupEdit.Text = mUserGroupEdit.Text.Substring(0, mUserGroupEdit.Text.Length - 2);
            }

            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            mUserCredentialEdit.Click += mUserCredentialEditClick;
            mUserGroupEdit.Click += mUserGroupEditClick;

            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            Console.WriteLine(user.Name);


            return view;
        }

        void mButtonClick(object sender, EventArgs e)
        {

            // OK is refused if the typed name exactly equals (case-sensitive) the Name of any
            // stored credential: the fskd toast is shown and the dialog stays open.
            string name = mUserNameEdit.Text;
            var test = _database.DBGetCredentials().Where(n => n.Name.Equals(name)).ToList();

            if (test.Count > 0)
            {
                Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fskd), ToastLength.Long);
                t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                t.Show();
                return;
            }

            bool fastget = mUserFastGet.Checked;

            // The rebuilt user keeps its ID and takes its name and fast-get flag from the form;
            // every other RACSUser argument is fixed, so whatever values the original held there
            // are not carried over.
            RACSUser mu = new RACSUser(user.ID, name, fastget, -1, 0, 0, "");
            if (mu != null)
            {
                // A null pick list means the picker was never answered, so the current IDs are
                // narrowed from long to int with an unchecked cast and sent. An answered picker
                // sends its own list, even an empty one, so clearing a selection clears it on OK.
                ICollection<int> credids = new List<int>();
                if (checkedid == null)
                {
                    foreach (long l in credentialIds)
                    {
                        credids.Add((int)l);
                    }
                }
                else
                {
                    credids = checkedid;
                }

                ICollection<int> groupids = new List<int>();
                if (checkedgroupid == null)
                {
                    foreach (long l in groupIds)
                    {
                        groupids.Add((int)l);
                    }
                }
                else
                {
                    groupids = checkedgroupid;
                }

                // Both branches leave a List<int> behind each ICollection variable, so these casts
                // succeed. The event is invoked directly and needs a subscriber.
                mOnUserSettingsEditComplete(this, new UserSettingsEditDialogOK(mu, (List<int>)credids, (List<int>)groupids));
            }
            Dismiss();
        }

        void MButtonNegativeClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        void mUserCredentialEditClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();

            if (credentialIds.Count > 0)
            {
                // The current IDs are copied into an int array and passed as ListDialog's third
                // argument, where the add dialogs pass null.
                int[] ids = new int[credentialIds.Count];
                for (int i = 0; i < credentialIds.Count; i++)
                {
                    ids[i] = (int)credentialIds[i];
                }

                List<string>unassignedNames = _database.DBGetUnassignedCredentialsnames();
                List<long> idn = _database.DBGetUnassignedCredentialsids();

                // Names and IDs are concatenated in the same order, current entries first and
                // unassigned ones after, so index i still pairs a name with its ID as long as each
                // source pair lines up.
                List<string> newnames = credentialNames.Concat<string>(unassignedNames).ToList();
                List<long> newids = credentialIds.Concat(idn).ToList();

                ListDialog dialog = new ListDialog(newnames, newids, ids, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog_mDialogCredChecked;
            }
            else
            {
                // With no current credentials, only unassigned ones are offered; if there are none
                // of those either, the toast from Resource.String.fsdd is shown.
                var idn = _database.DBGetUnassignedCredentialsids();
                if (idn.Count > 0)
                {
                    ListDialog dialog = new ListDialog(_database.DBGetUnassignedCredentialsnames(), idn, null, false);
                    dialog.Show(ft, "tad");
                    dialog.mDialogListChecked += dialog_mDialogCredChecked;
                }
                else
                {
                    Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                    t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                    t.Show();
                }
            }
        }

        void mUserGroupEditClick(object sender, EventArgs e)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            if (groupIds.Count > 0)
            {
                int[] ids = new int[groupIds.Count];
                for (int i = 0; i < groupIds.Count; i++)
                {
                    ids[i] = (int)groupIds[i];
                }

                List<string> names;
                List<long> allids;

                // With existing groups, the full group lists are fetched from the database again
                // rather than reused from the lists loaded in OnCreateView.
                names = _database.DBGetUserGroupsNames();
                allids = _database.DBGetUserGroupsIds();

                ListDialog dialog = new ListDialog(names, allids, ids, false);
                dialog.Show(ft, "tad");
                dialog.mDialogListChecked += dialog_mDialogListChecked;
            }
            else
            {
                // With no current group, the picker uses the lists loaded in OnCreateView, or the
                // toast is shown if the database has no groups.
                if (_allgroupIds.Count > 0)
                {
                    ListDialog dialog = new ListDialog(_allgroupNames, _allgroupIds, null, false);
                    dialog.Show(ft, "tad");
                    dialog.mDialogListChecked += dialog_mDialogListChecked;
                }
                else
                {
                    Toast t = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.fsdd), ToastLength.Long);
                    t.View.SetBackgroundResource(Resource.Drawable.toastErrorFrame);
                    t.Show();
                }
            }
        }

        /// <summary>
        /// Parses the group reply the same way as the add dialog, but an empty reply clears the
        /// field, which matches the empty checkedgroupid that OK will send.
        /// </summary>
        void dialog_mDialogListChecked(object sender, DialogListChecked e)
        {
            checkedgroupids = e.CheckedList;
            checkedgroupid = new List<int>();
            var parts = checkedgroupids.Split(';', StringSplitOptions.None);
            // "2;5" becomes [2, 5]. An empty reply gives one empty part and goes to the else
            // branch. int.Parse throws FormatException on any non-numeric part.
            if (parts.Length > 0 && checkedgroupids.Length > 0)
            {
                foreach (string s in parts)
                {
                    checkedgroupid.Add(int.Parse(s));
                }

                mUserGroupEdit.Text = "";
                foreach (int h in checkedgroupid)
                {
                    // One lookup per picked group; the names are joined with "; ".
                    RACSUserGroup hc = _database.DBGetUserGroup(h);
                    string semi = "";
                    if (mUserGroupEdit.Text.Length > 0)
                    {
                        semi = "; ";
                    }
                    mUserGroupEdit.Text = mUserGroupEdit.Text + semi + hc.Name;
                }
            }
            else
            {
                mUserGroupEdit.Text = "";
            }
        }

        /// <summary>
        /// Mirrors the group handler for credentials, filling checkedid and clearing the credential
        /// field when the reply is empty.
        /// </summary>
        void dialog_mDialogCredChecked(object sender, DialogListChecked e)
        {
            checkedids = e.CheckedList;
            checkedid = new List<int>();
            var parts = checkedids.Split(';', StringSplitOptions.None);
            if (parts.Length > 0 && checkedids.Length > 0)
            {
                foreach (string s in parts)
                {
                    checkedid.Add(int.Parse(s));
                }

                mUserCredentialEdit.Text = "";
                foreach (int h in checkedid)
                {
                    // Each picked credential ID, whether current or unassigned, is resolved to its
                    // name with one database lookup.
                    RACSCredential hc = _database.DBGetCredential(h);
                    string semi = "";
                    if (mUserCredentialEdit.Text.Length > 0)
                    {
                        semi = "; ";
                    }
                    mUserCredentialEdit.Text = mUserCredentialEdit.Text + semi + hc.Name;
                }
            }
            else
            {
                mUserCredentialEdit.Text = "";
            }
        }
    }
}
