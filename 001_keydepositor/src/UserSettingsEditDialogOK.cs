using System;
using System.Collections.Generic;

namespace keydepositor
{
    /// <summary>
    /// Event arguments for an edited user. UpdateCred and UpdateGroup hold the credential and
    /// group ids the user keeps after the edit.
    /// </summary>
    public class UserSettingsEditDialogOK : EventArgs
    {
        RACSUser mUpdateUser;
        List<int> mUpdateCred;
        List<int> mUpdateGroup;

        public RACSUser UpdateUser
        {
            get { return mUpdateUser; }
            set { mUpdateUser = value; }
        }
        public List<int> UpdateCred
        {
            get { return mUpdateCred; }
            set { mUpdateCred = value; }
        }
        public List<int> UpdateGroup
        {
            get { return mUpdateGroup; }
            set { mUpdateGroup = value; }
        }

        public UserSettingsEditDialogOK(RACSUser updateuser, List<int> Cred, List<int> Group)
        {
            UpdateUser = updateuser;
            UpdateCred = Cred;
            UpdateGroup = Group;
        }
    }
}
