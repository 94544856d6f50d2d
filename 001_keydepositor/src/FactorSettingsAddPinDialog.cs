using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Net;
using Android.Text;
using Android.Util;

namespace keydepositor
{
    /// <summary>
    /// Event args carrying the new PIN factor to the subscriber; nothing is written to the database
    /// in this dialog.
    /// </summary>
    public class FactorSettingsAddPinDialogOK : System.EventArgs
    {
        //Parameters to be passed by this dialog box 
        RACSFactor mAddFactorPin;
        public RACSFactor AddFactorPin
        {
            get { return mAddFactorPin; }
            set { mAddFactorPin = value; }
        }
        public FactorSettingsAddPinDialogOK(RACSFactor addfactorpin)
        {
            AddFactorPin = addfactorpin;
        }
    }

    // Implements an interactive dialog box used to add a PIN as a factor  
    public class FactorSettingsAddPinDialog : DialogFragment
    {
        //Storage of local data used by the dialog box 
        RACSFactor factor;

        List<long> credentialIds;
        List<string> credentialNames;

        RACSDataBase _database;

        // UI buttons used to control dialog box inerations 
        Button mButton;
        Button mButtonNegative;

        // UI controls for data input 
        EditText mFactorNameEdit;
        EditText mFactorIdEdit;
        EditText mFactorValue;

        CheckBox mFactorOneUse;

        // Represents a place holder for a *click* event call back when completin data edit. 
        public event EventHandler<FactorSettingsAddPinDialogOK> mFactorSettingsAddPinDialogOK;

        /// <summary>
        /// The passed factor only supplies the ID and the starting name shown in the form.
        /// </summary>
        public FactorSettingsAddPinDialog(RACSFactor fctr)
        {
            factor = fctr;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Define the views for the dialog box  
            var view = inflater.Inflate(Resource.Layout.FactorSettingsAddPinLayout, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.btn_positive);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btn_negative);

            mFactorNameEdit = view.FindViewById<EditText>(Resource.Id.et_factor_name);
            mFactorIdEdit = view.FindViewById<EditText>(Resource.Id.et_factor_id);
            mFactorValue = view.FindViewById<EditText>(Resource.Id.et_factor_add_value);
            mFactorOneUse = view.FindViewById<CheckBox>(Resource.Id.cb_factor_single_use);


            // Initialize the user interface with starting data from the object through the constructor 
            mFactorNameEdit.Text = factor.Name;
            mFactorIdEdit.Text = factor.ID.ToString();

            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            // Setup callback controls for the UI to detect button clicking 
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            System.Console.WriteLine(factor.Name);

            // Created after the view is built; it is first used by the OK handler.
            _database = new RACSDataBase(LoginActivity.apcontext);
            return view;
        }


        # region onClick events 
        /// <summary>
        /// Adding a new factor (PIN) 
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {
            string stringfactorname = this.mFactorNameEdit.Text;

            // Names must match exactly (case-sensitive), and only non-deleted factors count, so
            // the name of a deleted factor can be reused.
            List<RACSFactor> factorclashes = _database.DBGetFactors().Where(n => n.Name.Equals(stringfactorname) && n.Deleted == false).ToList();

            if (factorclashes.Count > 0)
            {
                Toast namevalueclash = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorname), ToastLength.Long);
                namevalueclash.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                namevalueclash.Show();
            }
            else
            {
                string stringfactorvalue = this.mFactorValue.Text;
                // Length is checked before parsing, so "12a4" passes here and is rejected by the
                // numeric check below.
                if (stringfactorvalue.Length < 4)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue1char), ToastLength.Long);
                        namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        namevalueincorrect.Show();
                    });
                }
                else
                {
                    //check value as int parse


                    long tryint;
                    long longvalue = 0;

                    // TryParse with default styles accepts a leading sign and surrounding
                    // whitespace, and rejects values outside the long range. The return keeps the
                    // dialog open.
                    if (long.TryParse(stringfactorvalue, out tryint))
                    {
                        longvalue = long.Parse(stringfactorvalue);
                    }
                    else
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue), ToastLength.Long);
                            namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                            namevalueincorrect.Show();
                        });

                        return;
                    }


                    string longHex = longvalue.ToString("x").ToUpper();
                    // Duplicates are looked up by the text as typed and by the decimal form of the
                    // parsed value, e.g. "0042" is searched as "0042" and "42"; the factor below
                    // keeps the text as typed.
                    RACSFactor existingFactor = _database.FindFactor(stringfactorvalue) ?? _database.FindFactor(longvalue.ToString());

                    if (existingFactor == null)
                    {
                        // CredentialID 0, type 1 (shown as a PIN by the edit dialog) and status 0.
                        // The single-use flag comes from the checkbox.
                        RACSFactor ofactor = new RACSFactor((int)factor.ID, 0, false, stringfactorname, stringfactorvalue, 1, 0, mFactorOneUse.Checked, false);

                        if (ofactor != null)
                        {
                            // Invoked without a null check, so a subscriber must be attached
                            // before OK is pressed.
                            mFactorSettingsAddPinDialogOK(this, new FactorSettingsAddPinDialogOK(ofactor));
                        }
                        // The controller dialog lock is released on OK, on Cancel and on the back
                        // key. While a validation error keeps the dialog open, the lock is left as
                        // it was.
                        ControllerStates.Instance._dialogLock = false;
                        this.Dismiss();
                    }
                    else
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            Toast assignedcredential = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factor_assigned_to) + " " + existingFactor.Name, ToastLength.Long);
                            assignedcredential.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                            assignedcredential.Show();
                        });
                    }
                }
            }

        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            ControllerStates.Instance._dialogLock = false;
            this.Dismiss();
        }

        public override void OnCancel(Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            ControllerStates.Instance._dialogLock = false;
        }
        #endregion 
    }
}
