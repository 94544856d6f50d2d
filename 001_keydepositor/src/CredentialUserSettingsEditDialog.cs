/*
 * Edits an existing credential in the same layout as the add dialog, and defines the
 * CredentialUserSettingsEditDialogOK arguments it raises. The constructor gets the credential's
 * current rights and factors and seeds the id lists from them, so confirming without opening a
 * picker sends the current assignments back. OnCreateView prefills the form from the credential
 * and from its user record (fast-get, fob limit, groups), and joins the names into the labels. The
 * rights picker offers every right in the database, and the factor picker offers the current
 * factors followed by the unassigned ones. On OK, the name must be unique among non-deleted
 * credentials other than this one, and then mOnCredentialUserSettingsEditComplete carries the
 * rebuilt credential, the lists, fast-get and the limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
namespace keydepositor
{
	/// <summary>
	/// Event payload for a completed edit. Setters are public, so a handler can change any value
	/// before using it.
	/// </summary>
	public class CredentialUserSettingsEditDialogOK : EventArgs
	{
		private RACSCredential mEditCredential;
		private List<int> mRights;
		private List<int> mFactors;
		private List<int> mAddGroup;
		private bool mAddFastGet;
		private int mAddLimit;

		public RACSCredential EditCredential
		{
			get { return mEditCredential; }
			set { mEditCredential = value; }
		}

		public List<int> Rights
		{
			get { return mRights; }
			set { mRights = value; }
		}

		public List<int> Factors
		{
			get { return mFactors; }
			set { mFactors = value; }
		}
		public List<int> AddGroup
		{
			get { return mAddGroup; }
			set { mAddGroup = value; }
		}

		public bool AddFastGet
		{
			get { return mAddFastGet; }
			set { mAddFastGet = value; }
		}

		public int AddLimit
		{
			get { return mAddLimit; }
			set { mAddLimit = value; }
		}

		/// <summary>
		/// Stores the arguments as given. The lists are the dialog's own fields, not copies.
		/// </summary>
		public CredentialUserSettingsEditDialogOK(RACSCredential editcredential, List<int> rights, List<int> factors, List<int> Group,bool fastget,int limit)
		{
			EditCredential = editcredential;
			Rights = rights;
			Factors = factors;
			AddGroup = Group;
			AddFastGet = fastget;
			AddLimit = limit;
		}
	}

	public class CredentialUserSettingsEditDialog : DialogFragment
	{
		RACSCredential credential;
		List<long> rightIds;
		List<string> rightNames;
		List<long> factorIds;
		List<string> factorNames;
		/// <summary>
		/// Every right in the database, loaded in OnCreateView, so the rights picker can offer
		/// rights that are not yet assigned.
		/// </summary>
		List<long> allrightIds;
		List<string> allrightNames;
		List<long> groupIds;
		List<string> groupNames;
		/// <summary>
		/// Every user group, loaded in OnCreateView, used by the group picker when no groups were
		/// passed to the constructor.
		/// </summary>
		List<long> _allgroupIds;
		List<string> _allgroupNames;
		Android.Widget.Button mButton;
		Android.Widget.Button mButtonNegative;
		EditText mNameEdit;
		EditText mIdEdit;
		EditText mUserFobLimitEditText;
		TextView mRightEdit;
		TextView mFactorsEdit;
		CheckBox mUserFastGetCheckBox;
		CheckBox mUserMaster;
		CheckBox mCredentialExternalAllow;
		RACSDataBase _database;

		string checkedids = "";
		string checkedrightids = "";
		string grcheckedids = "";
		/// <summary>
		/// Right and factor id selections. The constructor seeds them and the picker results
		/// replace them, so they always hold the latest choice sent on OK.
		/// </summary>
		List<int> checkedid;
		List<int> checkedrightid;
		List<int> grcheckedid;
		public event EventHandler<CredentialUserSettingsEditDialogOK> mOnCredentialUserSettingsEditComplete;

		public CredentialUserSettingsEditDialog(RACSCredential cred, List<String> rightNames, List<long> rightIds, List<String> factorNames, List<long> factorIds, List<string> groupNames, List<long> groupID)
		{
			credential = cred;
			this.rightNames = rightNames;
			this.rightIds = rightIds;
			this.factorIds = factorIds;
			this.factorNames = factorNames;

			// The ids are narrowed from long to int to match the List<int> lists the event
			// carries.
			checkedid = new List<int>(factorIds.Select(i => (int)i).ToList());
			checkedrightid = new List<int>(rightIds.Select(i => (int)i).ToList());
			groupIds = groupID;
			this.groupNames = groupNames;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			base.OnCreateView(inflater, container, savedInstanceState);

			View view = inflater.Inflate(Resource.Layout.creduserdialog, container, false);

			_database = new RACSDataBase(LoginActivity.apcontext);

			mButton = view.FindViewById<Button>(Resource.Id.credthdialogbutton);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.credthdialogbuttonCancel);
			mNameEdit = view.FindViewById<EditText>(Resource.Id.credthdialoguser);
			mIdEdit = view.FindViewById<EditText>(Resource.Id.credserialidnumber);
			mRightEdit = view.FindViewById<TextView>(Resource.Id.credthdialogrightsnumber);
			// Loaded on every view creation, so the picker reflects the rights in the database at
			// that time.
			allrightNames = _database.DBGetRightsnames();
			allrightIds = _database.DBGetRightsIds();
			mFactorsEdit = view.FindViewById<TextView>(Resource.Id.credthdialogfactorsnumber);
			mUserFastGetCheckBox = view.FindViewById<CheckBox>(Resource.Id.USER_FAST_GETe);
			mUserFastGetCheckBox.Click +=nnUserFastGetCheckBoxClick;
			mUserFobLimitEditText = view.FindViewById<EditText>(Resource.Id.USER_FOB_LIMITe);
			mUserFobLimitEditText.TextChanged += (sender, e) =>{
				if (!mUserFobLimitEditText.Text.Equals("0"))
				{
					mUserFastGetCheckBox.Checked = false;
				}
			};

			mUserMaster = view.FindViewById<CheckBox>(Resource.Id.USER_MASTER);
			mCredentialExternalAllow = view.FindViewById<CheckBox>(Resource.Id.CREDENTIAL_EXTERNAL_ALLOW);



			
			// The ID field shows the existing ID, and the name starts as the current name instead
			// of a generated default.
			mNameEdit.Text = credential.Name;
			mIdEdit.Text = credential.ID.ToString();
			_allgroupIds = _database.DBGetUserGroupsIds();
			_allgroupNames = _database.DBGetUserGroupsNames();
			// If no user is found, fast-get and the limit keep their layout defaults and
			// grcheckedid stays null.
			RACSUser _user = _database.DBGetUser(credential.UserID);

			if (_user != null)
			{
				// The user's current groups are sent back unchanged, as the dialog has no group picker.
				grcheckedid = _database.DBGetUser2GroupAssignedtoUser(_user.ID).Select(i => (int)i).ToList();
				if (_user.FastGet)
				{
					// Only set to true here. A user without fast-get leaves the layout's initial
					// state.
					mUserFastGetCheckBox.Checked =true;
				}

				// The TextChanged handler is already attached, so this assignment unchecks
				// fast-get again unless the stored limit is "0".
				mUserFobLimitEditText.Text = _user.FobLimit.ToString();
			}

			if (credential.Master)
			{
				mUserMaster.Checked = true;
			}
			// ExternalAllow is an int, and only the value 1 checks the box.
			if (credential.ExternalAllow == 1)
			{
				mCredentialExternalAllow.Checked = true;
			}

			#region fill rights data
			// Builds the label from the names passed in. For example, "A" and "B" give "A; B; ",
			// which is trimmed to "A; B"; no names leave it empty.
			mRightEdit.Text = "";
			foreach (var item in rightNames)
			{
				mRightEdit.Text += item + "; ";
			}

			if (mRightEdit.Text.EndsWith("; "))
			{
				mRightEdit.Text = mRightEdit.Text.Substring(0, mRightEdit.Text.Length - 2);
			}
			#endregion

			// Same join and trim for the factor names.
			mFactorsEdit.Text = "";
			foreach (var item in factorNames)
			{
				mFactorsEdit.Text += item + "; ";
			}

			if (mFactorsEdit.Text.EndsWith("; "))
			{
				mFactorsEdit.Text = mFactorsEdit.Text.Substring(0, mFactorsEdit.Text.Length - 2);
			}



			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mRightEdit.Click += mRightEditClick;
			mFactorsEdit.Click += mFactorsEditClick;

			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;

			System.Console.WriteLine(credential.Name);


			return view;
		}

		void nnUserFastGetCheckBoxClick(object sender, EventArgs e)
		{

			if (mUserFastGetCheckBox.Checked)
			{
				if (!mUserFobLimitEditText.Text.Equals("0"))
				{
					if (mUserFobLimitEditText.Text.Length > 0)
					{
						mUserFastGetCheckBox.Checked = false;

						Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strfastgetdesc), ToastLength.Long);
						tst.View.SetBackgroundResource(Resource.Drawable.toast);
						tst.Show();
					}
				}
			}
		}

		/// <summary>
		/// The check skips this credential's own ID, so keeping the current name passes and only
		/// another live credential with that name blocks the save.
		/// </summary>
		void mButtonClick(object sender, EventArgs e)
		{
			string n = mNameEdit.Text;

			if (_database.DBGetCredentials().Where(n1 => n1.Name.Equals (n) && n1.ID != credential.ID && !n1.Deleted).ToList().Count > 0)
			{
				Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strusernameisindb), ToastLength.Long);
				tst.View.SetBackgroundResource(Resource.Drawable.toast);
				tst.Show();
			}
			else
			{
				string f = mFactorsEdit.Text;

				string r = mRightEdit.Text;

				int _credtype = 1;

				bool fastGet = mUserFastGetCheckBox.Checked;
				bool _master = mUserMaster.Checked;
				int fobLimit = 0;
				int externalAllow = 0;

				if (mCredentialExternalAllow.Checked)
					externalAllow = 1;
				// Written back to the caller's credential, and then used as-is for the new one
				// below.
				credential.ExternalAllow = externalAllow;

				// Non-numeric or empty limit text gives 0.
				int.TryParse(mUserFobLimitEditText.Text, out fobLimit);
				// Keeps the original ID and UserID and uses the entered name and master flag.
				RACSCredential _newcredential = new RACSCredential((int)credential.ID, credential.UserID, true, n, _credtype, _master, "", "", false, -1, credential.ExternalAllow);
				if (_newcredential != null)
				{
					// The order is rights, then factors, then groups, matching the constructor of
					// CredentialUserSettingsEditDialogOK.
					this.mOnCredentialUserSettingsEditComplete(this, new CredentialUserSettingsEditDialogOK(_newcredential, checkedrightid, checkedid, grcheckedid, fastGet, fobLimit));
				}
				Dismiss();

			}
		}

		void MButtonNegativeClick(object sender, EventArgs e)
		{
			Dismiss();
		}

		/// <summary>
		/// Preselection is the current selection, so picks made earlier in this dialog stay checked. A
		/// non-null but empty stored result still opens the picker.
		/// </summary>
		void mRightEditClick(object sender, EventArgs e)
		{
			// The picker always lists every right. The database lookup only decides whether
			// checkedrightid is used as the preselection.
			Android.App.FragmentTransaction ft = FragmentManager.BeginTransaction();

			List<long> credentialRightIds = _database.DBGetRightsIdsByCredential(credential.ID);
			if (credentialRightIds != null)
			{
				int[] checkedid = checkedrightid.ToArray();
				ListDialog dialog = new ListDialog(allrightNames, allrightIds, checkedid, false);

				dialog.Show(ft, "tad");

				dialog.mDialogListChecked += dialog_mDialogListChecked;
			}
			else
			{
				// With no stored result, the picker opens unselected if rights exist, otherwise a
				// toast is shown.
				if (allrightIds.Count > 0)
				{
					ListDialog dialog = new ListDialog(allrightNames, allrightIds, null, false);

					dialog.Show(ft, "tad");

					dialog.mDialogListChecked += dialog_mDialogListChecked;

				}
				else
				{
					Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strnodefineright), ToastLength.Long);
					tst.View.SetBackgroundResource(Resource.Drawable.toast);
					tst.Show();
				}
			}
		}

		/// <summary>
		/// Preselects the group ids given to the constructor over a fresh list of all groups. With
		/// none given, it falls back to _allgroupIds with nothing preselected, or a toast when no
		/// groups exist.
		/// </summary>
		void mUserGroupEditClick(object sender, EventArgs e)
		{
			Android.App.FragmentTransaction ft = FragmentManager.BeginTransaction();

			if (groupIds.Count > 0)
			{
				int[] checkedid = new int[groupIds.Count];
				for (int i = 0; i < groupIds.Count; i++)
				{
					checkedid[i] = (int)groupIds[i];
				}

				List<string> _names = _database.DBGetUserGroupsNames();
				List<long> _ids = _database.DBGetUserGroupsIds();

				ListDialog dialog = new ListDialog(_names, _ids, checkedid, false);
				dialog.Show(ft, "tad");

				dialog.mDialogListChecked += dialog_mDialogListChecked;

			}
			else
			{
				if (_allgroupIds.Count > 0)
				{
					ListDialog dialog = new ListDialog(_allgroupNames, _allgroupIds, null, false);

					dialog.Show(ft, "tad");

					dialog.mDialogListChecked += dialog_mDialogListChecked;

				}
				else
				{
					Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strnodefineright), ToastLength.Long);
					tst.View.SetBackgroundResource(Resource.Drawable.toast);
					tst.Show();
				}

			}
		}

		/// <summary>
		/// Replaces checkedrightid with the parsed ids. For example, "2;5" gives 2 and 5 and the
		/// label "NameA; NameB", while an empty result empties the list and the label.
		/// </summary>
		void dialog_mDialogListChecked(object sender, DialogListChecked e)
		{
			checkedids = e.CheckedList;
			mRightEdit.Text = checkedrightids;
			checkedrightid = new List<int>();

			string[] strarray = checkedids.Split(';');
			if (strarray.Length > 0 && checkedids.Length > 0)
			{
				int ss;
				foreach (var item in strarray)
				{
					if (int.TryParse(item, out ss))
					{
						checkedrightid.Add(ss);
					}
				}
				mRightEdit.Text = "";
				foreach (var item in checkedrightid)
				{
					RACSRights rr = _database.DBGetRight(item);

					string separador = "";

					if (mRightEdit.Text.Length > 0)
						separador = "; ";

					mRightEdit.Text += separador + rr.Name;

				}
			}
		}

		/// <summary>
		/// With current factors, the list is those factors followed by the unassigned ones, with
		/// the current ones checked. For example, current 4 plus unassigned 9 and 11 gives ids 4, 9
		/// and 11 with 4 preselected. The preselection comes from the constructor's factorIds, not
		/// from later picks.
		/// </summary>
		void mFactorsEditClick(object sender, EventArgs e)
		{
			Android.App.FragmentTransaction ft = FragmentManager.BeginTransaction();

			if (factorIds.Count > 0)
			{
				int[] checkedid = new int[factorIds.Count];
				for (int i = 0; i < factorIds.Count; i++)
				{
					checkedid[i] = (int)factorIds[i];
				}
				List<string> allfactorNames = _database.DBGetUnassignedFactorsnames();
				List<long> allfactorIds = _database.DBGetUnassignedFactorsids();

				List<string> allnames = factorNames.Concat(allfactorNames).ToList();
				List<long> allids = factorIds.Concat(allfactorIds).ToList();

				ListDialog dialog = new ListDialog(allnames, allids, checkedid, false);
				dialog.Show(ft, "tad");
				dialog.mDialogListChecked += dialog2_mDialogListChecked;
			}
			else
			{
				// With no current factors, only unassigned factors are offered, unselected, or a
				// toast is shown when none remain.
				List<long> allfactorIds = _database.DBGetUnassignedFactorsids();
				if (allfactorIds.Count > 0)
				{
					ListDialog dialog = new ListDialog(_database.DBGetUnassignedFactorsnames(), allfactorIds, null, false);
					dialog.Show(ft, "tad");
					dialog.mDialogListChecked += dialog2_mDialogListChecked;
				}
				else
				{
					Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strnodefineright), ToastLength.Long);
					tst.View.SetBackgroundResource(Resource.Drawable.toast);
					tst.Show();
				}
			}
		}

		/// <summary>
		/// Replaces checkedid entirely. An empty result clears the list and the label, so OK then
		/// sends no factors.
		/// </summary>
		void dialog2_mDialogListChecked(object sender, DialogListChecked e)
		{

			mFactorsEdit.Text = e.CheckedList;
			
			
			checkedids = e.CheckedList;
			checkedid = new List<int>();
			
			string[] strarray = checkedids.Split(';');
			if (strarray.Length > 0 && checkedids.Length > 0)
			{
				int ss;
				foreach (var item in strarray)
				{
					if (int.TryParse (item,out ss))
					{
						checkedid.Add(ss);
					} 
				}
				mFactorsEdit.Text = "";
				foreach (var item in checkedid)
				{
					// Names come from the database by id, so the label shows stored factor names
					// rather than the raw result string.
					RACSFactor factor = _database.DBGetFactor(item);

					string separador = "";

					if (mFactorsEdit.Text.Length > 0)
						separador = "; ";

					mFactorsEdit.Text += separador + factor.Name;

				}
			}

		}
	}

}
