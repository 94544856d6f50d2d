/*
 * Lets the user create a user entry from a credential: a name, an admin flag, a set of factors and
 * one or more deposit boxes. OnCreateView loads Type 0 boxes from the database for naming, then
 * builds the box choices according to the mode. Tapping the factor or box field opens a picker,
 * and its handler parses the returned semicolon-separated ids into int lists kept on the dialog.
 * Save wraps a new credential and those lists in UserRCCBoxSettingsAddDialogOK and raises the
 * event. Save, cancel and back each reset ControllerStates._dialogLock.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using keydepositor.Config;
using keydepositor.Controller;
using System.Linq;

namespace keydepositor
{
	public class UserRCCBoxSettingsAddDialog : DialogFragment
	{
		private RACSCredential credential;

		/// <summary>
		/// Raised by the save button and invoked directly, so a subscriber must be attached before
		/// save is tapped.
		/// </summary>
		public event EventHandler<UserRCCBoxSettingsAddDialogOK> mUserRCCBoxSettingsAddDialogOK;

		/// <summary>
		/// _mode sets how the box choices are built and whether the box picker is single-select (1,
		/// 2, 4) or multi-select (3); _Multi matters only in mode 4.
		/// </summary>
		private int _mode;
		private bool _Multi;
		/// <summary>
		/// Raw semicolon-separated strings last returned by the pickers; the parsed int lists below
		/// are what gets sent.
		/// </summary>
		private string checkedids = "";
		private string boxcheckedids = "";
		private string checkedrightids = "";
		private string grcheckedids = "";


		private List<long> factorIds;
		private List<string> factorNames;
		private List<long> groupIds;
		private List<string> groupNames;

		/// <summary>
		/// Parallel lists fed to the box picker: index 0 is "none" with id -1, and later entries
		/// carry BoxId + 1, so box 0 appears as id 1.
		/// </summary>
		private List<string> mEmptyBoxList = new List<string>();
		private List<long> mEmptyBoxListId = new List<long>();

		private Button mButton;
		private Button mButtonNegative;
		private EditText mNameEdit;
		private EditText mIdEdit;

		private TextView mFactorsEdit;
		private TextView mBoxEdit;

		private CheckBox mUserMaster;

		private RACSDataBase _database;

		/// <summary>
		/// Parsed picker results; each stays null until its picker returns, and each new pick
		/// replaces it rather than merging into it.
		/// </summary>
		private List<int> checkedid;
		private List<int> boxcheckedid;
		private List<int> checkedrightid;
		private List<int> grcheckedid;

		/// <summary>
		/// Ids and names of Type 0 boxes from the database, kept in step by index for GetBoxName.
		/// </summary>
		private List<long> allIds = new List<long>();
		private List<string> allNames = new List<string>();

		public UserRCCBoxSettingsAddDialog(RACSCredential cred, List<string> factorNames, List<long> factorIds, 
			List<string> groupNames, List<long> groupID, int Mode, bool Multi)
		{
			credential = cred;
			this.factorIds = factorIds;
			this.factorNames = factorNames;
			groupIds = groupID;
			this.groupNames = groupNames;
			_mode = Mode;
			_Multi = Multi;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			View view = inflater.Inflate(Resource.Layout.widgetuserrccboxsettingaddix, container, false);

			_database = new RACSDataBase(LoginActivity.apcontext);

			var boxes = _database.DBGetBoxes();
			foreach (var box in boxes)
			{
				if (box.Type == 0)
				{
					allIds.Add(box.Id);
					allNames.Add(box.Name);
				}
			}
			mButton = view.FindViewById<Button>(Resource.Id.button_save);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.button_cancel);
			mNameEdit = view.FindViewById<EditText>(Resource.Id.name_edit);
			mIdEdit = view.FindViewById<EditText>(Resource.Id.id_edit);
			mFactorsEdit = view.FindViewById<TextView>(Resource.Id.factor_edit);
			mBoxEdit = view.FindViewById<TextView>(Resource.Id.box_edit);
			mUserMaster = view.FindViewById<CheckBox>(Resource.Id.user_admin);

			mNameEdit.Text = "User " + credential.ID;
			mIdEdit.Text = credential.ID + "";

			List<RACSUser> users = _database.DBGetUsers();

			// Mode 1 offers only boxes that have no BoxUser entry and no database user bound to
			// them.
			if (_mode == 1)
			{
				mEmptyBoxList.Add("none");
				mEmptyBoxListId.Add(-1);
				foreach (DepoBox item in BoxControllerStates.Instance._DepoBox)
				{

					List<BoxUser> cb = BoxControllerStates.Instance._BoxUser.FindAll(x => x.BoxId == item.BoxId);
					List<RACSUser> cb2 = users.FindAll(x => x.BoxId == item.BoxId);
					if (cb.Count() <= 0 && cb2.Count() <= 0)
					{
						mEmptyBoxList.Add(GetBoxName(item.BoxId));
						mEmptyBoxListId.Add(item.BoxId + 1);
					}
				}


			}

			// Modes 2 and 3, and mode 4 when multi is set, offer every box with no filtering.
			if (_mode == 2)
			{
				mEmptyBoxList.Add("none");
				mEmptyBoxListId.Add(-1);
				foreach (DepoBox item in BoxControllerStates.Instance._DepoBox)
				{
					mEmptyBoxList.Add(GetBoxName(item.BoxId));
					mEmptyBoxListId.Add(item.BoxId + 1);
				}
			}

			if ((_mode == 3) || ((_mode == 4) && _Multi))
			{
				mEmptyBoxList.Add("none");
				mEmptyBoxListId.Add(-1);
				foreach (DepoBox item in BoxControllerStates.Instance._DepoBox)
				{
					mEmptyBoxList.Add(GetBoxName(item.BoxId));
					mEmptyBoxListId.Add(item.BoxId + 1);
				}
			}

			// Single-select mode 4 uses mode 1's filter plus one more rule: a box with any BoxPin
			// entry is also left out.
			if ((_mode == 4) && (!_Multi))
			{
				bool exist = false;
				mEmptyBoxList.Add("none");
				mEmptyBoxListId.Add(-1);
				foreach (DepoBox item in BoxControllerStates.Instance._DepoBox)
				{

					List<BoxUser> cb = BoxControllerStates.Instance._BoxUser.FindAll(x => x.BoxId == item.BoxId);
					List<RACSUser> cb2 = users.FindAll(x => x.BoxId == item.BoxId);
					if (cb.Count() <= 0 && cb2.Count() <= 0)
					{
						exist = false;
						foreach (BoxPin bx in BoxControllerStates.Instance._BoxPin)
						{
							if (bx.BoxId == item.BoxId)
								exist = true;
						}

						if (!exist)
						{
							mEmptyBoxList.Add(GetBoxName(item.BoxId));
							mEmptyBoxListId.Add(item.BoxId + 1);
						}
			
					}

				}
		
			}

			// Outside taps must not close the dialog. The buttons and the back key (OnCancel) clear
			// _dialogLock.
			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mFactorsEdit.Click += mFactorsEditClick;
			mBoxEdit.Click += mBoxEditClick;
			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;


			Console.WriteLine(credential.Name);
			
			return view;
		}

		/// <summary>
		/// Finds the database name of a box by its BoxId; if none matches, it returns the id plus
		/// one, so an unknown id 4 gives "5". With duplicate ids, the last match wins.
		/// </summary>
		private string GetBoxName(long id)
		{
			string boxname = (id + 1).ToString();
			for (int i = 0; i < allIds.Count; i++)
			{
				if (allIds[i] == id)
				{
					boxname = allNames[i];
				}
			}
			return boxname;
		}

		/// <summary>
		/// Builds a fresh credential from the original ID, the edited name and the admin flag, with
		/// the remaining fields fixed, then passes it on with the parsed factor and box ids.
		/// </summary>
		private void mButtonClick(object sender, EventArgs e)
		{
			string addname = mNameEdit.Text;
			bool master = mUserMaster.Checked;

			RACSCredential addcredential = new RACSCredential((int)credential.ID, 0, false, addname, 0, master, "", "",false,-1,0);

			if (addcredential != null)
			{
				mUserRCCBoxSettingsAddDialogOK(this, new UserRCCBoxSettingsAddDialogOK(addcredential, checkedid, grcheckedid, false,boxcheckedid));
			}

			ControllerStates.Instance._dialogLock = false;
			Dismiss();
		}

		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			ControllerStates.Instance._dialogLock = false;
		}

		private void MButtonNegativeClick(object sender, EventArgs e)
		{

			ControllerStates.Instance._dialogLock = false;
			Dismiss();
		}

		/// <summary>
		/// Opens a multi-select list of factors; when there are no factors, it shows a toast
		/// instead.
		/// </summary>
		private void mFactorsEditClick(object sender, EventArgs e)
		{
			if (factorIds.Count > 0)
			{
				FragmentTransaction transaction = FragmentManager.BeginTransaction();
				ListDialog dialog = new ListDialog(factorNames, factorIds, null, false);
				dialog.Show(transaction, "tad");
				dialog.mDialogListChecked += dialog2_mDialogListChecked;
			}

			else
			{
				Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.Database_FactorNone), ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.toast_custom_background);
				toast.Show();
			}
		}


		private void mBoxEditClick(object sender, EventArgs e)
		{
			// Modes 1, 2 and 4 pick one box and mode 3 picks several; any other mode does nothing
			// on tap.
			if (BoxControllerStates.Instance._DepoBox.Count() > 0)
			{
				if ((_mode == 1) || (_mode == 2) || (_mode == 4))
				{
					FragmentTransaction transaction = FragmentManager.BeginTransaction();
					ListDialogSingle dialog = new ListDialogSingle(mEmptyBoxList, mEmptyBoxListId, null);
					dialog.Show(transaction, "tad");
					dialog.mDialogListSingleChecked += dialog20_mDialogListSingleChecked;
				}
	
				else if (_mode == 3)
				{
					FragmentTransaction transaction = FragmentManager.BeginTransaction();
					ListDialog dialog = new ListDialog(mEmptyBoxList, mEmptyBoxListId, null, true);
					dialog.Show(transaction, "tad");
					dialog.mDialogListChecked += dialog20_mDialogListChecked;
				}


			}
			else
			{
				Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.Database_FactorNone), ToastLength.Long);
				toast.View.SetBackgroundResource(Resource.Drawable.toast_custom_background);
				toast.Show();
			}
		}

		/// <summary>
		/// Parses the picked ids by splitting on ';' and dropping pieces that are not integers, so
		/// "3;x;5" gives [3, 5]. The field then shows the ids themselves, still carrying the +1
		/// offset, joined by "; ".
		/// </summary>
		void dialog20_mDialogListSingleChecked(object sender, DialogListSingleChecked e)
		{
			string text = e.CheckedList;

			mBoxEdit.Text = text;
			boxcheckedids = e.CheckedList;

			boxcheckedid = new List<int>();
			string[] ids = boxcheckedids.Split(';');
			// An empty result leaves an empty list and shows the empty text unchanged.
			if (ids.Length > 0 && boxcheckedids.Length > 0)
			{
				int temp;
				foreach (string id in ids)
				{
					if (int.TryParse(id, out temp)){
						boxcheckedid.Add(temp);
					}
				}

				mBoxEdit.Text = "";
				foreach (int id in boxcheckedid)
				{
					string spacer = "";
					if (mBoxEdit.Text.Length > 0)
					{
						spacer = "; ";
					}
					mBoxEdit.Text = mBoxEdit.Text + spacer + id;
				}
			}

		}

		/// <summary>
		/// Multi-select counterpart of the single-box handler, with the same parsing. It shows box
		/// names, undoing the +1 offset, as the edit dialog does.
		/// </summary>
		void dialog20_mDialogListChecked(object sender, DialogListChecked e)
		{
			string text = e.CheckedList;

			mBoxEdit.Text = text;
			boxcheckedids = e.CheckedList;

			boxcheckedid = new List<int>();
			string[] ids = boxcheckedids.Split(';');
			if (ids.Length > 0 && boxcheckedids.Length > 0)
			{
				int temp;
				foreach (string id in ids)
				{
					if (int.TryParse(id, out temp))
					{
						boxcheckedid.Add(temp);
					}
				}

				mBoxEdit.Text = "";
				foreach (int id in boxcheckedid)
				{
					string spacer = "";
					if (mBoxEdit.Text.Length > 0)
					{
						spacer = "; ";
					}
					// A picked id of 3 looks up BoxId 2; the "none" entry, -1, looks up -2 and so
					// falls back to the text "-1".
					mBoxEdit.Text = mBoxEdit.Text + spacer + GetBoxName(id - 1);
				}
			}

		}





		/// <summary>
		/// Parses factor ids the same way as the box handlers, then looks each one up in the
		/// database so the field lists factor names.
		/// </summary>
		void dialog2_mDialogListChecked(object sender, DialogListChecked e)
		{
			string text = e.CheckedList;

			mFactorsEdit.Text = text;
			checkedids = e.CheckedList;

			checkedid = new List<int>();
			string[] ids = checkedids.Split(';');
			if (ids.Length > 0 && checkedids.Length > 0)
			{
				int temp;
				foreach (string id in ids)
				{
					if (int.TryParse(id, out temp))
					{
						checkedid.Add(temp);
					}
				}

				mFactorsEdit.Text = "";
				foreach (int id in checkedid)
				{
					// Makes one database query for each picked factor.
					RACSFactor f1 = _database.DBGetFactor(id);
					string spacer = "";
					if (mFactorsEdit.Text.Length > 0)
					{
						spacer = "; ";
					}
					mFactorsEdit.Text = mFactorsEdit.Text + spacer + f1.Name;
				}
			}
		}
	}
}
