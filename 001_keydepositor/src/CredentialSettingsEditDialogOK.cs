    /*
     * Carries the result of a credential edit to its subscribers: the edited credential and the
     * chosen right and factor ID lists. The lists are stored by reference, exactly as passed in,
     * with no checks, so any of them may be null.
     */
    using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace keydepositor
{
    public class CredentialSettingsEditDialogOK : EventArgs
    {
        RACSCredential mEditCredential;
        List<int> mRights;
        List<int> mFactors;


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

        /// <summary>
        /// Argument order is credential, rights, factors; swapping the two lists at a call site
        /// compiles silently.
        /// </summary>
        public CredentialSettingsEditDialogOK(RACSCredential editcredential, List<int> rights, List<int> factors)
        {
            EditCredential = editcredential;
            Rights = rights;
            Factors = factors;
        }

    }
}
