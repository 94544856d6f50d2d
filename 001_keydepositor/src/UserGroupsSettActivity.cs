/*
 * Lists key groups as "[id] name" rows and manages them. A tap shows a read-only summary with the
 * group's rights, the context menu edits or deletes a group, and the add menu item opens a
 * creation dialog with the next free ID. Each dialog reports back through an event; the handler
 * writes the group and its links to rights into the database, then rebuilds the list. mIds holds
 * group IDs in row order, so a row position picks the group.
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
	[Activity(Label = "RightSettingsActivity")]
	public class UserGroupsSettActivity : Activity
	{
		List<string> mItems;
		List<long> mIds;
		ListView mListView;
		RACSDataBase _database;
		BaseUserInterface _ui;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.RightsSett);
			Title = GetString (Resource.String.Keygroupspermissions);

			mListView = FindViewById<ListView>(Resource.Id.base_listView1);

			_ui = new BaseUserInterface();

			_database = new RACSDataBase(this);

			// OnResume follows OnCreate and calls UpdateList, which reloads mItems and mIds with
			// the groups before any row can be used.
			mItems = _database.DBGetRightsnames();
			mIds = _database.DBGetRightsIds();

			mListView.ItemClick += MListView_ItemClick;
			RegisterForContextMenu(mListView);
		}

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.base_listView1)
			{
				var info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				string[] menuItems = Resources.GetStringArray(Resource.Array.menu_array);
				for (int i = 0; i < menuItems.Length; i++)
				{
					menu.Add(0, i, i, menuItems[i]);
				}
			}
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			var info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			int menuItemIndex = item.ItemId;

			// The group is read before the menu choice is checked; item 0 of menu_array edits and
			// item 1 deletes.
			RACSUserGroup use = _database.DBGetUserGroup(mIds[info.Position]);

			if (menuItemIndex == 0)
				DialogEditUGroup(use);

			if (menuItemIndex == 1)
				DialogDeleteUGroup(use);

			return true;
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Refreshing here also picks up changes made while another screen was in front.
			UpdateList();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.addmenu, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The new group gets one above the highest stored ID: with a highest ID of 7, the add
			// dialog proposes 8. The lookup runs for every menu item, not only the add item.
			long position = _database.DBGetUserGroupMaxId ();
			int id = item.ItemId;
			if (id == Resource.Id.mAdd)
				DialogAddUGroup(position + 1);
			return base.OnOptionsItemSelected(item);
		}

		private void MListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			RACSUserGroup ugrp = _database.DBGetUserGroup(mIds[e.Position]);
			DialogUGroup(ugrp);
		}

		private void DialogAddUGroup(long x)
		{
			// The group starts with an empty name; the add dialog fills in its own default name.
			RACSUserGroup ugroup = new RACSUserGroup(x, "");
			var trans = FragmentManager.BeginTransaction();

			List<string> rnames = _database.DBGetRightsnames();
			List<long> rids = _database.DBGetRightsIds();

			UserGroupsSettingsAddDialog dialog = new UserGroupsSettingsAddDialog(ugroup, rnames, rids);
			dialog.Show(trans, "tad");
			dialog.mUserGroupsSettingsAddOK += new EventHandler<UserGroupsSettingsAddOK>(dialog_mUserGroupsSettingsAddOK);
		}

		private void DialogEditUGroup(RACSUserGroup group)
		{
			List<string> rnames = new List<string>();
			// The group's current right IDs, possibly null. Names are read one by one in the same
			// order, so the edit dialog gets matching lists, and a null ID list is passed on as
			// is.
			List<long> rids = _database.DBGetRightFromUserGroup2Right(group.ID);
			if (rids != null)
			{
				foreach (long l in rids)
				{
					rnames.Add (_database.DBGetRight (l).Name); 
				}
			}

			var trans = FragmentManager.BeginTransaction();
			UserGroupsSettingsEditDialog dialog = new UserGroupsSettingsEditDialog(group, rnames, rids);
			dialog.Show(trans, "tad");
			dialog.mUserGroupsSettingsEditOK += new EventHandler<UserGroupsSettingsEditOK>(dialog_mUserGroupsSettingsEditOK);
		}
		private void DialogDeleteUGroup(RACSUserGroup group)
		{
			string confirm = "[" + group.ID.ToString() + "] " + group.Name;
			_ui.ShowDialog(this, confirm, GetString (Resource.String.Deletegroup), true, "OK", GetString (Resource.String.Cancel),
				() =>
				{
					// Deletes the group and then all its links to rights before refreshing.
					_database.DBDelUserGroup(group.ID);
					_database.DBDeluserGroup2RightByUserGroup (group.ID);
					UpdateList();

				}, () =>
				{
					//do nothing
				});
			// Runs right after the dialog is shown, before the user answers; the confirm callback
			// refreshes again after deleting.
			UpdateList();
		}

		private void DialogUGroup(RACSUserGroup group)
		{
			string rights = "";
			List<long> right = _database.DBGetRightFromUserGroup2Right(group.ID);
			if (right != null)
			{
				foreach (long r in right)
				{
					RACSRights ri = _database.DBGetRight (r); 
					rights = rights + ri.Name + ", ";
				}	
			}

			// Any right makes the text nonempty. The heading is prepended and the trailing ", "
			// dropped, so rights A and B end as "A, B" under the Permissions heading.
			if (rights.Length > 1)
			{
				rights = "\r\n\r\n" + GetString(Resource.String.Permissions) + "\r\n\t" + rights;
				rights = rights.Substring(0, rights.Length - 2);
			}
			string txt = GetString(Resource.String.Id) + "\r\n\t" + group.ID + "\r\n\r\n" + GetString(Resource.String.Name) + "\r\n\t" +
				group.Name + rights;

			_ui.ShowDialog(this, txt, GetString (Resource.String.Keygroup), false, "OK", () =>
				{
					//Do nothing
				});
		}

		void dialog_mUserGroupsSettingsAddOK(object sender, UserGroupsSettingsAddOK e)
		{
			_database.DBAddUserGroups(e.AddUGroup);
			List<int> rright = e.AddRight;

			if (rright != null)
			{
				foreach (int r in rright)
				{
					// Each picked right is linked to the new group's ID. A null list means the
					// picker was never used, and no links are written.
					_database.DBAddUserGroup2Right(e.AddUGroup.ID, r);
				}
			}

			UpdateList();
		}

		void dialog_mUserGroupsSettingsEditOK(object sender, UserGroupsSettingsEditOK e)
		{
			_database.DBEditUserGroups(e.EditUGroup);
			// Edits replace the links: every existing link of the group is deleted, then the
			// returned list is written, so an empty list leaves the group with no rights.
			_database.DBDeluserGroup2RightByUserGroup (e.EditUGroup.ID);
			List<int> rright = e.EditUGroupRight;

			if (rright != null)
			{
				foreach (int r in rright)
				{
					_database.DBAddUserGroup2Right(e.EditUGroup.ID, r);
				}
			}

			UpdateList();
		}

		private void UpdateList()
		{
			mItems = _database.DBGetUserGroupsNames();
			List<string> items = new List<string>();
			mIds = _database.DBGetUserGroupsIds();
			int i = 0;
			foreach (string s in mItems)
			{
				// Names and IDs are paired by index, so both queries must return groups in the
				// same order and count. Group 3 named Admins shows as "[3] Admins".
				items.Add("[" + mIds[i].ToString () + "] " + mItems[i]);
				i++;
			}

			UserListAdapter users_adapter = new UserListAdapter(this, items);
			mListView.Adapter = users_adapter;
		}
	}
}
