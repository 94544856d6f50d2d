/*
 * Shows users from the RACS database in a list and lets them be viewed, added, edited and deleted
 * through dialogs and menus. Row positions map to user IDs through mIds, which UpdateList fills in
 * parallel with the displayed labels and which every click and menu handler uses to load the user.
 * Add and edit dialogs report back through completion events, whose handlers write the user, its
 * credential assignments and its group links, then rebuild the list. Deleting goes through a
 * confirmation dialog that first releases the user's credentials before removing the user and its
 * group links.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace keydepositor {
	[Activity(Label = "UserSettingsActivity")]
	public class UserSettingsActivity : Android.App.Activity	{
		#region Variables
		
		List<string> mItems;
		/// <summary>
		/// User IDs in the same order as the list rows, so mIds[position] is the user behind a
		/// tapped row; it must be rebuilt together with the adapter or positions point at the wrong
		/// user.
		/// </summary>
		List<long> mIds;
		ListView mListView;

		RACSUser temp;
		RACSDataBase _database;
		BaseUserInterface _ui;
		#endregion Variables
		#region Methods

		/// <summary>
		/// Sets up the view, database and click handling only; the list itself is filled in
		/// OnResume, which Android runs after OnCreate and on every return to this screen.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_ui = new BaseUserInterface ();
			SetContentView(Resource.Layout.UserSettingsActivity);

			Title = GetString (Resource.String.agtUserSettings);
			mListView = FindViewById<ListView>(Resource.Id.userSettings_listView);

			_database = new RACSDataBase (this);

			mListView.ItemClick += MListView_ItemClick;
			RegisterForContextMenu (mListView);
		}


		/// <summary>
		/// Each context menu entry gets its index in the string array as item ID, so the array
		/// order decides which entry OnContextItemSelected treats as edit (0) and delete (1).
		/// </summary>
		public override void OnCreateContextMenu (IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.userSettings_listView) {

				AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
				string[] menuItems = Resources.GetStringArray(Resource.Array.listContextMenu);
				for (int i = 0; i < menuItems.Length; i++) {
					menu.Add(0, i, i, menuItems[i]);
				}
			}
		}


		public override bool OnContextItemSelected (IMenuItem item)
		{
			AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
			int menuItemIndex = item.ItemId;
			// info.Position is the long-pressed row, translated to a user ID through mIds.
			RACSUser user = _database.DBGetUser (mIds [info.Position]);

			if (menuItemIndex == 0) {
				DialogEditUser (user);
			}
			if (menuItemIndex == 1) {
				DialogDeleteUser (user);
			}
			// Returning true marks the selection as handled.
			return true;
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			Console.WriteLine ("onresume");
			UpdateList ();
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.menu_useraction, menu);
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			switch (item.ItemId) {
			case Resource.Id.action_user_plus:
				// The new user's ID is one past the highest existing ID, e.g. a maximum of 7 gives
				// 8.
				long newID = _database.DBGetUserMaxId ();
				DialogAddUser (newID + 1);
				break;
			}
			return base.OnOptionsItemSelected (item);
		}


		void MListView_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{	
			RACSUser user = _database.DBGetUser(mIds[e.Position]);
			DialogUser (user);
		}

		/// <summary>
		/// Shows a popup anchored to the row view with change and delete actions that reuse the
		/// edit and delete dialogs.
		/// </summary>
		void MListView_ItemLongClick (object sender, AdapterView.ItemLongClickEventArgs e)
		{	
			RACSUser user = _database.DBGetUser(mIds[e.Position]);

			PopupMenu popupMenu = new PopupMenu(this, mListView.GetChildAt(e.Position));
			popupMenu.Inflate (Resource.Menu.popupmenu);
			popupMenu.MenuItemClick += (object s, PopupMenu.MenuItemClickEventArgs a) => {
				switch(a.Item.ItemId){
				case Resource.Id.menu_change:
					DialogEditUser(user);
					return;
				case Resource.Id.menu_delete:
					DialogDeleteUser(user);
					return;
				}
			};
			popupMenu.Show ();
		}

		/// <summary>
		/// Builds a blank user with the given ID and opens the add dialog with the credentials not
		/// yet assigned to anyone and all user groups, each passed as parallel name and ID lists;
		/// the result arrives in dialog_mOnUserSettingsAddComplete.
		/// </summary>
		void DialogAddUser (long x) {
			RACSUser user = new RACSUser (x, "", false, -1, 0, 0, "");

			FragmentTransaction ft = FragmentManager.BeginTransaction ();

			List<string> cCommKey = new List<string>();
			List<long> cCommKey2 = new List<long>();
			cCommKey = _database.DBGetUnassignedCredentialsnames ();
			cCommKey2 = _database.DBGetUnassignedCredentialsids ();

			List<string> uCommKey3 = new List<string>();
			List<long> uCommKey4 = new List<long>();
			uCommKey3 = _database.DBGetUserGroupsNames ();
			uCommKey4 = _database.DBGetUserGroupsIds ();
				
			UserSettingsAddDialog infoDialog = new UserSettingsAddDialog(user,cCommKey, cCommKey2, uCommKey3, uCommKey4);
			infoDialog.Show (ft, "tad");
			infoDialog.mOnUserSettingsAddComplete += dialog_mOnUserSettingsAddComplete;

		}

		void DialogDeleteUser (RACSUser user) {
			string userinfo = "[" + user.ID.ToString() + "] " + user.Name;
			_ui.ShowDialog (this, userinfo, GetString (Resource.String.askUserDel), true, "OK", GetString(Resource.String.btnCancel), 
			() => 
				{
					// Each credential held by the user is set to user 0 before the user row is
					// removed, so no credential keeps the deleted ID.
					List<long> usercreds = _database.DBGetAssignedCredentialsids((int)user.ID);
					foreach (long i in usercreds) {
						_database.DBCredentialAssignUser ((int)i, 0);
					}
					_database.DBDelUser ((int)user.ID);
					_database.DBDelUser2GroupByUser (user.ID);
					UpdateList();
				}	
			,
			() => {});
		}

		/// <summary>
		/// Opens the edit dialog preloaded with the credentials and groups currently linked to the
		/// user; group names are looked up one by one so they line up with the IDs in uCommKey4.
		/// </summary>
		void DialogEditUser (RACSUser user) {
			FragmentTransaction ft = FragmentManager.BeginTransaction ();

			List<string> cCommKey = new List<string>();
			List<long> cCommKey2 = new List<long>();

			List<string> uCommKey3 = new List<string>();
			List<long> uCommKey4 = new List<long>();

			_database.DBGetUserGroupsNames ();
			_database.DBGetUserGroupsIds ();

			uCommKey4 = _database.DBGetUser2GroupAssignedtoUser (user.ID);
			foreach (long i in uCommKey4) {
				uCommKey3.Add(_database.DBGetUserGroup(i).Name);
			}

			cCommKey2 = _database.DBGetAssignedCredentialsids ((int)user.ID);
			cCommKey = _database.DBGetAssignedCredentialsnames ((int)user.ID);

			UserSettingsEditDialog infoDialog = new UserSettingsEditDialog(user, cCommKey, cCommKey2, uCommKey3, uCommKey4);
			infoDialog.Show (ft, "tad");
			infoDialog.mOnUserSettingsEditComplete += dialog_mOnUserSettingsEditComplete;
		}

		/// <summary>
		/// Builds a read-only text summary of the user and shows it in a general dialog.
		/// </summary>
		void DialogUser (RACSUser user) {
			List<long> cCommKey2 = new List<long>();
			cCommKey2 = _database.DBGetAssignedCredentialsids ((int)user.ID);

			// Names are joined with a trailing "; " after each, e.g. A and B give "A; B; ", and
			// the last separator is cut off to leave "A; B"; credentials the database does not
			// return are skipped.
			string Creds = "";
			if (cCommKey2 != null) {
				foreach (long i in cCommKey2) {
					RACSCredential c = _database.DBGetCredential (i);
					if (c != null)
						Creds = Creds + c.Name + "; ";
				}
			}
			if (Creds.EndsWith("; ")) {
				Creds = Creds.Substring (0, Creds.Length - 2);
			}

			List<long> uCommKey4 = new List<long>();

			string Groups = "";
			uCommKey4 = _database.DBGetUser2GroupAssignedtoUser (user.ID);
			if (uCommKey4 != null) {
				foreach (long i in uCommKey4) {
					RACSUserGroup ug = _database.DBGetUserGroup (i);
					if(ug != null)
						Groups = Groups + ug.Name + "; ";
				}
			}
			// Any non-empty result ends in "; " because every appended name adds it, so dropping
			// two characters removes it.
			if (Groups.Length > 0) {
				Groups = Groups.Substring (0, Groups.Length - 2);
			}

			string fastget = GetString (Resource.String.lblNo);
			if (user.FastGet) {
				fastget = GetString (Resource.String.lblYes);
			}

			string message = GetString (Resource.String.lblUserId)
							+ "\r\n\t"
							+ user.ID
							+ "\r\n\r\n"
							+ GetString (Resource.String.lblName)
							+ "\r\n\t"
							+ user.Name
							+ "\r\n\r\n"
							+ GetString (Resource.String.lblUserCredential)
							+ "\r\n\t"
							+ Creds
							+ "\r\n\r\n"
							+ GetString (Resource.String.lblUserGroup)
							+ "\r\n\t"
							+ Groups
							+ "\r\n\r\n"
							+ GetString (Resource.String.lblFastget)
							+ "\r\n\t"
							+ fastget;
							

								
			FragmentTransaction ft = FragmentManager.BeginTransaction ();
			GeneralDialog2 infoDialog = new GeneralDialog2(message);
			infoDialog.Show (ft, "tad");
		}

		/// <summary>
		/// Saves the dialog's user fields, then replaces all credential and group links with the
		/// dialog's selection.
		/// </summary>
		void dialog_mOnUserSettingsEditComplete (object sender, UserSettingsEditDialogOK e)
		{
			RACSUser editedUser = e.UpdateUser;
			List<int> updatedUserCreds = e.UpdateCred;
			List<int> updatedUserGroup = e.UpdateGroup;

			Android.Util.Log.Debug ("#########", editedUser.ID.ToString());
			Android.Util.Log.Debug ("#########", editedUser.Name);
			_database.DBEditUser((int)editedUser.ID,editedUser.Name,"False",editedUser.Group,editedUser.FastGet,editedUser.BoxId,editedUser.FobLimit, 0, "");

			// All current credentials are released before the selected ones are assigned,
			// otherwise credentials deselected in the dialog would stay with the user.
			foreach (long i in _database.DBGetAssignedCredentialsids ((int)editedUser.ID)) {
				_database.DBCredentialAssignUser ((int)i, 0);
			}
			if (updatedUserCreds != null) {
				foreach (int i in updatedUserCreds) {
					_database.DBCredentialAssignUser (i, (int)editedUser.ID);
				}
			}
			// Group links are likewise deleted and rebuilt from the selection; a null selection
			// leaves the user in no group.
			_database.DBDelUser2GroupByUser(editedUser.ID);
			if (updatedUserGroup != null) {
				foreach (int i in updatedUserGroup) {
					_database.DBAddUser2Group (editedUser.ID, i);
				}
			}
			UpdateList ();
		}

		/// <summary>
		/// Inserts the new user, then links each selected credential and group to its ID; null
		/// selections add no links.
		/// </summary>
		void dialog_mOnUserSettingsAddComplete (object sender, UserSettingsAddDialogOK e)
		{
			RACSUser addedUser = e.AddUser;
			List<int> addedUserCreds = e.AddCred;
			List<int> addedUserGroup = e.AddGroup;

			_database.DBAddUser((int)addedUser.ID,addedUser.Name,"False",addedUser.Group,addedUser.FastGet,-1,addedUser.FobLimit, 0, "");

			if (addedUserCreds != null) {
				foreach (int i in addedUserCreds) {
					_database.DBCredentialAssignUser (i, (int)addedUser.ID);
				}
			}
			if (addedUserGroup != null) {
				foreach (int i in addedUserGroup) {
					_database.DBAddUser2Group (addedUser.ID, i);
				}
			}
			UpdateList ();
		}


		// ***** Hilfsmethoden
		void UpdateList () {
			
			// Names and IDs come as two lists that are paired by index; both are expected to be
			// equal in length and order.
			mItems = _database.DBGetUsersnamesNodel ();
			List<string> mItems2 = new List<string>();
			mIds = _database.DBGetUsersIdsNodel ();

			int i = 0;
			foreach (string s in mItems) {
				// Each label has the form "[ID] name", e.g. ID 3 becomes "[3] " followed by the
				// name.
				mItems2.Add ("[" + mIds.ToArray () [i].ToString () + "] " + mItems.ToArray () [i]);
				i++;
			}

			// A fresh adapter replaces the old one, so the list shows exactly the rows matching
			// the new mIds.
			UserListAdapter listAdapter = new UserListAdapter (this, mItems2);
			mListView.Adapter = listAdapter;
		}
		#endregion Methods
	}
}
