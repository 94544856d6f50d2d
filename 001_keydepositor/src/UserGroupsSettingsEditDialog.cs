/*
 * Dialog for editing a key group's name and rights. It starts with the group's current right names
 * and IDs, and the picker offers all rights from the database with the current selection checked.
 * On OK it raises mUserGroupsSettingsEditOK with the group under its unchanged ID, the entered
 * name and the selected right IDs; the handler uses these to replace every stored link.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Linq;

namespace keydepositor
{
	public class UserGroupsSettingsEditOK : EventArgs
	{
		private RACSUserGroup mAddUGroup;
		private List<int> mEditUGroupRight;
		private List<int> checkedrightid;

		public RACSUserGroup EditUGroup
		{
			get { return mAddUGroup; }
			set { mAddUGroup = value; }
		}

		public List<int> EditUGroupRight
		{
			get { return mEditUGroupRight; }
			set { mEditUGroupRight = value; }
		}

		public UserGroupsSettingsEditOK(RACSUserGroup editgroup, List<int> Right)
			: base()
		{
			EditUGroup = editgroup;
			EditUGroupRight = Right;
		}
	}

	public class UserGroupsSettingsEditDialog : DialogFragment
	{
		private RACSUserGroup ugroup;
		private List<string> _RightsNames;
		private List<long> _RightsIds;
		private Button mButton;
		private Button mButtonNegative;
		private EditText mUGroupNameEdit, mUGroupIdEdit;
		private TextView mUGroupRights;
		private RACSDataBase _database;
		private List<int> checkedrightid;

		public event EventHandler<UserGroupsSettingsEditOK> mUserGroupsSettingsEditOK;

		string checkedrightids = "";
		string checkedids = "";
		private List<long> allrightIds;
		private List<string> allrightNames;

		public UserGroupsSettingsEditDialog(RACSUserGroup group, List<string> RightNames, List<long> RightIds)
			: base()
		{
			ugroup = group;
			_RightsNames = RightNames;
			_RightsIds = RightIds;
			
			// Starts from the group's current right IDs narrowed to int, so OK without opening the
			// picker keeps the rights as they are; a null list becomes empty.
			checkedrightid = RightIds != null ? RightIds.Select(i => (int)i).ToList() : new List<int>();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			// Reuses the add dialog's layout, so the controls and their IDs are the same.
			View view = inflater.Inflate(Resource.Layout.UserGroupsSettingsAddDialog, container, false);
			
			mButton = view.FindViewById<Button>(Resource.Id.mButton);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.mButtonNegative);
			mUGroupNameEdit = view.FindViewById<EditText>(Resource.Id.mUGroupNameEdit);
			mUGroupIdEdit = view.FindViewById<EditText>(Resource.Id.mUGroupIdEdit);
			mUGroupRights = view.FindViewById<TextView>(Resource.Id.mUGroupRights);

			mUGroupNameEdit.Text = ugroup.Name;
			mUGroupIdEdit.Text = ugroup.ID.ToString();

			// Joins the current names with "; " and drops the final separator, so rights A and B
			// show as "A; B".
			foreach (string s in _RightsNames)
			{
				mUGroupRights.Text = mUGroupRights.Text + s + "; ";
			} 
			if (mUGroupRights.Text.EndsWith("; "))
			{
				mUGroupRights.Text = mUGroupRights.Text.Substring(0, mUGroupRights.Text.Length - 2);
			}

			_database = new RACSDataBase(LoginActivity.apcontext);
			// All rights, for the picker; the lists passed to the constructor cover only the
			// group's current rights.
			allrightNames = _database.DBGetRightsnames();
			allrightIds = _database.DBGetRightsIds();

			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mUGroupRights.Click += mUGroupRightsClick;
			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick; 

			return view;
		}

		void mButtonClick(object sender, EventArgs e)
		{
			string _name = mUGroupNameEdit.Text;
			RACSUserGroup ugroup_ = new RACSUserGroup(ugroup.ID, _name);

			if ( ugroup_ != null)
			{
				// The handler gets checkedrightid itself, holding whatever the last pick or the
				// constructor left in it.
				mUserGroupsSettingsEditOK.Invoke(this, new UserGroupsSettingsEditOK(ugroup_, checkedrightid));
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
			// If the group has rights, the picker opens with the current selection preselected. Otherwise it opens
			// only if any rights exist at all, and if none do a toast is shown.
			if (_RightsIds != null)
			{
				// The current selection is passed as the checked items; after a pick it holds the
				// picked IDs.
				int[] checkedarray = checkedrightid.ToArray();
				ListDialog dialog = new ListDialog(allrightNames, allrightIds, checkedarray, false);
				dialog.Show(trans, "tad");
				dialog.mDialogListChecked += new EventHandler<DialogListChecked>(dialog_mDialogListChecked);
			}
			else
			{
				if (allrightIds.Count > 0)
				{
					ListDialog dialog = new ListDialog(allrightNames, allrightIds, null, false);
					dialog.Show(trans, "tad");
					dialog.mDialogListChecked += new EventHandler<DialogListChecked>(dialog_mDialogListChecked);
				}
				else
				{
					Toast tost = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.Norightsfound), ToastLength.Long);
					tost.View.SetBackgroundResource(Resource.Drawable.toast_custom_background);
					tost.Show();
				}
			}
		}

		void dialog_mDialogListChecked(object sender, DialogListChecked e)
		{
			checkedids = e.CheckedList;
			// checkedrightids is never assigned in this class, so this clears the label. When
			// nothing is picked, the label and checkedrightid both stay empty, and OK then removes
			// every right of the group.
			mUGroupRights.Text = checkedrightids;

			checkedrightid = new List<int>();

			string[] checkeds = checkedids.Split(';');
			if (checkeds.Length > 0 && checkedids.Length > 0)
			{
				foreach (string s in checkeds)
				{
					int result;
					// TryParse skips parts that are not numbers instead of throwing: "2;x;5" keeps
					// 2 and 5.
					if (Int32.TryParse(s, out result))
					{
						checkedrightid.Add(result);
					}
				}

				mUGroupRights.Text = "";

				foreach (int cid in checkedrightid)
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
