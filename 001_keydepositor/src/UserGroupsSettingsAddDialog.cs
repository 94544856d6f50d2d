/*
 * Dialog for creating a key group. It shows the proposed ID and a default name and lets the user
 * pick rights through a ListDialog. On OK it raises mUserGroupsSettingsAddOK with a group built
 * from the entered name and the picked right IDs, which UserGroupsSettingsAddOK carries to the
 * handler. Cancel only closes the dialog, so nothing is stored unless OK is pressed.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;

namespace keydepositor
{
	public class UserGroupsSettingsAddOK : EventArgs
	{
		private RACSUserGroup mAddUGroup;
		private List<int> mAddRight;

		public RACSUserGroup AddUGroup
		{
			get { return mAddUGroup; }
			set { mAddUGroup = value; }
		}

		public List<int> AddRight
		{
			get { return mAddRight; }
			set { mAddRight = value; }
		}

		public UserGroupsSettingsAddOK(RACSUserGroup UG, List<int> Right)
			: base()
		{
			AddUGroup = UG;
			AddRight = Right;
		}
	}

	public class UserGroupsSettingsAddDialog : DialogFragment
	{
		private RACSUserGroup ugroup;
		private List<string> _RightsNames;
		private List<long> _RightsIds;
		private EditText mUGroupNameEdit, mUGroupIdEdit;
		private Button mButton;
		private Button mButtonNegative;
		private TextView mUGroupRights;
		private RACSDataBase _database;
		/// <summary>
		/// Stays null until the picker returns, so OK without picking sends null rights.
		/// </summary>
		private List<int> checkedid;

		public event EventHandler<UserGroupsSettingsAddOK> mUserGroupsSettingsAddOK;

		string checkedids = "";

		public UserGroupsSettingsAddDialog(RACSUserGroup group, List<string> RightNames, List<long> RightIds)
			: base()
		{
			ugroup = group;
			_RightsNames = RightNames;
			_RightsIds = RightIds;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.UserGroupsSettingsAddDialog, container, false);
			
			mButton = view.FindViewById<Button>(Resource.Id.mButton);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.mButtonNegative);
			mUGroupNameEdit = view.FindViewById<EditText>(Resource.Id.mUGroupNameEdit);
			mUGroupIdEdit = view.FindViewById<EditText>(Resource.Id.mUGroupIdEdit);
			mUGroupRights = view.FindViewById<TextView>(Resource.Id.mUGroupRights);

			// The default name is "Group " followed by the ID, for example "Group 8".
			mUGroupNameEdit.Text = "Group " + ugroup.ID.ToString();
			mUGroupIdEdit.Text = ugroup.ID.ToString();

			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mUGroupRights.Click += mUGroupRightsClick;
			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;


			_database = new RACSDataBase(LoginActivity.apcontext);

			return view;
		}

		void mButtonClick(object sender, EventArgs e)
		{
			string _name = mUGroupNameEdit.Text;
			// The ID cannot be changed here; only the name field is read back.
			RACSUserGroup ugroup_ = new RACSUserGroup(ugroup.ID, _name);

			if ( ugroup_ != null)
			{
				mUserGroupsSettingsAddOK.Invoke(this, new UserGroupsSettingsAddOK(ugroup_, checkedid));
			}
			Dismiss();
		}

		void MButtonNegativeClick(object sender, EventArgs e)
		{
			Dismiss();
		}

		private void mUGroupRightsClick(object sender, EventArgs e)
		{
			var trans = FragmentManager.BeginTransaction();
			// The picker opens with nothing preselected, even after an earlier pick.
			ListDialog dialog = new ListDialog(_RightsNames, _RightsIds, null, false);
			dialog.Show(trans, "tad");
			dialog.mDialogListChecked += new EventHandler<DialogListChecked>(dialog_mDialogListChecked);
		}

		void dialog_mDialogListChecked(object sender, DialogListChecked e)
		{
			checkedids = e.CheckedList;
			checkedid = new List<int>();

			// CheckedList is a semicolon-separated list of IDs: "2;5" gives 2 and 5, and the label
			// becomes the two right names joined by "; ". An empty string is skipped by the length
			// check, which leaves an empty list and the previous label. Int32.Parse throws on any
			// part that is not a number.
			string[] checkeds = checkedids.Split(';');
			if (checkeds.Length > 0 && checkedids.Length > 0)
			{
				foreach (string s in checkeds)
				{
					checkedid.Add(Int32.Parse(s));
				}

				mUGroupRights.Text = "";

				foreach (int cid in checkedid)
				{
					RACSRights right = _database.DBGetRight(cid);
					string semi = "";
					if (mUGroupRights.Text.Length > 0)
						semi = "; ";
					mUGroupRights.Text = mUGroupRights.Text + semi + right.Name;
				}
			}
		}
	}
}
