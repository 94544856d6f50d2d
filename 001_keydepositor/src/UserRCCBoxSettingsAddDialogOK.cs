/*
 * Event data for a box-settings add: a new credential with its factor and group IDs, a master
 * flag, and its box IDs. The box IDs are held as a list of ints rather than the single string that
 * UserRCC4SettingsAddDialogOK carries.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Config;

namespace keydepositor
{
    public class UserRCCBoxSettingsAddDialogOK : EventArgs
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
        /// AddMaster reads and writes the field named mAddFastGet.
        /// </summary>
        public bool AddMaster
        {
            get { return mAddFastGet; }
            set { mAddFastGet = value; }
        }

        public UserRCCBoxSettingsAddDialogOK(RACSCredential addcredential, List<int> Factors, List<int> Group, bool master, List<int> BoxId)
        {
            AddCredential = addcredential;
            AddFactor = Factors;
            AddBox = BoxId;
            AddGroup = Group;
            AddMaster = master;
        }
    }
}
