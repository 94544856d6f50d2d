/*
 * Dialog that collects the settings for a new user credential: the name, the fob limit, the
 * fast-get, master and external-allow flags, and the rights and factors chosen in ListDialog
 * pickers. OnCreateView inflates the layout, opens the database, prefills the name from the
 * credential ID and attaches the handlers. Each picker sends back a semicolon-separated id string,
 * which is parsed into an id list and shown as names looked up in the database. On OK, if no
 * non-deleted credential has the same name, a new RACSCredential and the chosen lists are raised
 * through mCredentialUserSettingsAddDialogOK. The OK, cancel and back-cancel paths all clear
 * ControllerStates.Instance._dialogLock when the dialog closes.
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
using Android.Graphics;
using Android.Content;

namespace keydepositor
{
	public class CredentialUserSettingsAddDialog : DialogFragment
	{
		/// <summary>
		/// Supplies the ID used for the default name and for the new credential; its ExternalAllow
		/// is also overwritten when OK succeeds.
		/// </summary>
		RACSCredential credential;
		/// <summary>
		/// Parallel lists handed to the rights picker as they are; an empty rightIds shows a toast
		/// instead of the picker.
		/// </summary>
		List<long> rightIds;
		List<string> rightNames;
		List<long> factorIds;
		List<string> factorNames;
		List<long> groupIds;
		List<string> groupNames;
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

		/// <summary>
		/// Raw result string from whichever picker returned last; both result handlers overwrite
		/// it.
		/// </summary>
		string checkedids = "";
		string checkedrightids = "";
		string grcheckedids = "";
		/// <summary>
		/// Factor ids (checkedid) and right ids (checkedrightid) stay null until the matching
		/// picker returns, so confirming before picking passes null lists in the event.
		/// </summary>
		List<int> checkedid;
		List<int> checkedrightid;
		List<int> grcheckedid;
		public event EventHandler<CredentialUserSettingsAddDialogOK> mCredentialUserSettingsAddDialogOK;
	
		/// <summary>
		/// Keeps references to the caller's lists rather than copies.
		/// </summary>
		public CredentialUserSettingsAddDialog(RACSCredential cred, List<string> rightNames, List<long> rightIds, List<string> factorNames, List<long> factorIds, List<string> groupNames, List<long> groupID)
		{
			credential = cred;
			this.rightNames = rightNames;
			this.rightIds = rightIds;
			this.factorIds = factorIds;
			this.factorNames = factorNames;
			groupIds = groupID;
			this.groupNames = groupNames;
		}
	
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
	
			View view = inflater.Inflate(Resource.Layout.creduserdialog, container, false);

			// The database is created here, so the handlers below can only run after the view
			// exists.
			_database = new RACSDataBase(LoginActivity.apcontext);

			mButton = view.FindViewById<Button>(Resource.Id.credthdialogbutton);
			mButtonNegative = view.FindViewById<Button>(Resource.Id.credthdialogbuttonCancel);
			mNameEdit = view.FindViewById<EditText>(Resource.Id.credthdialoguser);
			mIdEdit = view.FindViewById<EditText>(Resource.Id.credserialidnumber);
			mRightEdit = view.FindViewById<TextView>(Resource.Id.credthdialogrightsnumber);

			mFactorsEdit = view.FindViewById<TextView>(Resource.Id.credthdialogfactorsnumber);
			mUserFastGetCheckBox = view.FindViewById<CheckBox>(Resource.Id.USER_FAST_GETe);
			mUserFastGetCheckBox.Click +=nnUserFastGetCheckBoxClick;
			mUserFobLimitEditText = view.FindViewById<EditText>(Resource.Id.USER_FOB_LIMITe);
			// Any fob limit text other than exactly "0" unchecks fast-get. For example, typing "5"
			// or clearing the field to "" both uncheck it.
			mUserFobLimitEditText.TextChanged += (sender, e) =>{
				if (!mUserFobLimitEditText.Text.Equals("0"))
				{
					mUserFastGetCheckBox.Checked = false;
				}
			};

			mUserMaster = view.FindViewById<CheckBox>(Resource.Id.USER_MASTER);
			mCredentialExternalAllow = view.FindViewById<CheckBox>(Resource.Id.CREDENTIAL_EXTERNAL_ALLOW);

			// For a credential with ID 42 this gives the name "User 42" and the ID field "42".
			mNameEdit.Text = "User "+credential.ID.ToString();
			mIdEdit.Text = credential.ID.ToString();

			// Tapping outside does not cancel the dialog, so it closes only through the two
			// buttons or back, and all three clear the dialog lock.
			Dialog.SetCanceledOnTouchOutside(false);
			Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

			mRightEdit.Click += mRightEditClick;
			mFactorsEdit.Click += mFactorsEditClick;

			mButton.Click += mButtonClick;
			mButtonNegative.Click += MButtonNegativeClick;

			System.Console.WriteLine(credential.Name);

			return view;
		}

		/// <summary>
		/// Refuses to check fast-get while the limit is non-empty and not "0". A limit of "3"
		/// unchecks the box again and shows a toast, while "" or "0" lets it stay checked.
		/// </summary>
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

		void MUserFastGetCheckBoxClick(object sender, EventArgs e)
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
		/// The name check uses exact, case-sensitive Equals against non-deleted credentials. On a
		/// match, a toast is shown and the dialog stays open for another try.
		/// </summary>
		void mButtonClick(object sender, EventArgs e)
		{
			string n = mNameEdit.Text;

			if (_database.DBGetCredentials().Where(n1 => n1.Name.Equals (n) && !n1.Deleted).ToList().Count > 0)
			{
				Toast tst = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.strusernameisindb), ToastLength.Long);
				tst.View.SetBackgroundResource(Resource.Drawable.toast);
				tst.Show();
			}
			else
			{
				int _credtype = 1;

				bool fastGet = mUserFastGetCheckBox.Checked;
				bool _master = mUserMaster.Checked;
				int fobLimit = 0;
				int externalAllow = 0;

				// The checkbox maps to 1 or 0 because the credential stores this flag as an int.
				if (mCredentialExternalAllow.Checked)
					externalAllow = 1;

				// This changes the caller's credential object as well as the new one built below.
				credential.ExternalAllow = externalAllow;

				// TryParse sets fobLimit to 0 when the text is empty or not numeric, for example
				// "" or "abc".
				int.TryParse(mUserFobLimitEditText.Text, out fobLimit);
				// The new credential reuses the original ID, with user ID 0 and the entered name.
				RACSCredential _newcredential = new RACSCredential((int)credential.ID, 0, false, n, _credtype, _master, "", "", false, -1, externalAllow);
				if (_newcredential != null)
				{
					this.mCredentialUserSettingsAddDialogOK(this, new CredentialUserSettingsAddDialogOK(_newcredential, checkedid, checkedrightid, grcheckedid, fastGet, fobLimit));
				}
				// The lock is released before Dismiss, and only on the success path.
				ControllerStates.Instance._dialogLock = false;
				Dismiss();

			}
		}

		void MButtonNegativeClick(object sender, EventArgs e)
		{
			ControllerStates.Instance._dialogLock = false;
			Dismiss();
		}

		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			ControllerStates.Instance._dialogLock = false;
		}

		/// <summary>
		/// Opens the rights picker with nothing preselected, or shows a toast when no rights are
		/// defined.
		/// </summary>
		void mRightEditClick(object sender, EventArgs e)
		{

			if (rightIds.Count > 0)
			{
				Android.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
				ListDialog dialog = new ListDialog(rightNames, rightIds, null, false);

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

		/// <summary>
		/// Parses the picked ids. For example, "3;7;" splits to "3", "7" and "", TryParse skips the
		/// empty piece, and the label becomes the two right names joined by "; ". An empty result
		/// leaves checkedrightid empty and sets the label to checkedrightids.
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
					// Each id is looked up again so the label shows the stored right names, not
					// the raw ids.
					RACSRights rr = _database.DBGetRight(item);

					string separador = "";

					if (mRightEdit.Text.Length > 0)
						separador = "; ";

					mRightEdit.Text += separador + rr.Name;

				}
			}
		}
	

		/// <summary>
		/// Same flow as the rights picker, over the factor lists, with the same toast string when
		/// none exist.
		/// </summary>
		void mFactorsEditClick(object sender, EventArgs e)
		{

			if (factorIds.Count > 0)
			{
				
				Android.App.FragmentTransaction ft = FragmentManager.BeginTransaction();
				ListDialog dialog = new ListDialog(factorNames, factorIds, null, false);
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

		/// <summary>
		/// The raw id string is shown first and then replaced with factor names when the result is
		/// non-empty. An empty result leaves both the label and checkedid empty.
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
					if (int.TryParse(item ,out ss))
					{
						checkedid.Add(ss);
					} 
				}
				mFactorsEdit.Text = "";
				foreach (var item in checkedid)
				{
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
