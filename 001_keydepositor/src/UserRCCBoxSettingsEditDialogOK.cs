/*
 * Carries the result of a user edit dialog to its subscribers: the credential, factor ids, group
 * ids, box ids and a master flag, all set by the constructor and each exposed through a settable
 * property.
 */
using System;
using Android.OS;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.App;

namespace keydepositor
{
	public class UserRCCBoxSettingsEditDialogOK : EventArgs
	{
		private RACSCredential mAddCredential;
		private List<int> mAddFactor;
		private List<int> mAddGroup;
		private bool mAddFastGet;
		private List<int> mAddBox;

        public List<int> AddFactor
        {
            get { return mAddFactor; }
            set { mAddFactor = value; }
        }

        public RACSCredential AddCredential
		{
			get { return mAddCredential; }
			set { mAddCredential = value; }
		}

		public List<int> AddGroup
		{
			get { return mAddGroup; }
			set { mAddGroup = value; }
		}

		public List<int> AddBox
		{
			get { return mAddBox; }
			set { mAddBox = value; }
		}

		/// <summary>
		/// The master flag is stored in mAddFastGet.
		/// </summary>
		public bool AddMaster
		{
			get { return mAddFastGet; }
			set { mAddFastGet = value; }
		}

		/// <summary>
		/// The lists are stored as given, not copied, so the receiver shares them with the sender.
		/// </summary>
		public UserRCCBoxSettingsEditDialogOK( RACSCredential addcredential, List<int> Factors, List<int> Group, bool master, List<int> BoxId)
		{

			AddCredential = addcredential;
			AddFactor = Factors;
			AddBox = BoxId;
			AddGroup = Group;
			AddMaster = master;
		}
	}
}
