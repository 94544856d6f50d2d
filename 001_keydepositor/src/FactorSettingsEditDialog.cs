/*
 * Lets a user change an existing factor's name and value and hands an edited copy back through
 * mOnFactorSettingsEditComplete, carried by FactorSettingsEditDialogOK. Factors of type 254 are
 * cards: they get the RFID layout, their stored hex value is shown in decimal, and
 * HandleOnCDIReader is subscribed to the ControllerStates reader event so that a card read fills
 * the value field. OK checks the name against other factors, checks the value for blankness,
 * length and numeric form, and makes sure no other factor holds the value. It then builds a new
 * RACSFactor that keeps ID, CredentialID, Type and Status, raises the event and dismisses. A card
 * dialog drops the reader subscription on OK or Cancel, and OnCancel drops it for any factor.
 */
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
    /// Event payload carrying the single edited factor back to the subscriber.
    /// </summary>
    public class FactorSettingsEditDialogOK : System.EventArgs
    {
        //Parameters to be passed by this dialog box 
        RACSFactor mUpdateFactor;
        public RACSFactor UpdateFactor
        {
            get { return mUpdateFactor; }
            set { mUpdateFactor = value; }
        }
        public FactorSettingsEditDialogOK(RACSFactor updatefactor)
        {
            UpdateFactor = updatefactor;
        }
    }

    // Implements an interactive dialog box used to edit factor details 
    public class FactorSettingsEditDialog : DialogFragment
    {
        // Factor type of an RFID tag 
        const int FACTOR_RFID_TAG = 254;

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
        TextView mFactorType;
        EditText mFactorValue;

        /// <summary>
        /// Plays once for every reader event received while the dialog is attached.
        /// </summary>
        private SimpleSoundPlayer _sound;

        // Represents a place holder for a *click* event call back when completin data edit. 
        public event EventHandler<FactorSettingsEditDialogOK> mOnFactorSettingsEditComplete;

        // Constructor  
        public FactorSettingsEditDialog(RACSFactor factor)
        {
            this.factor = factor;
            _sound = new SimpleSoundPlayer(LoginActivity.apcontext, Resource.Raw.reader_pip);
        }

        // On event create method to initialize the UI with starting data and setup callback listeners for UI events  
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The PIN layout is inflated first and replaced for cards. Because the lookups below
            // are shared, both layouts must provide the same view ids.
            var view = inflater.Inflate(Resource.Layout.FactorSettingsEditPinLayout, container, false);

            if (factor.Type == FACTOR_RFID_TAG)
                view = inflater.Inflate(Resource.Layout.FactorSettingsEditRFIDLayout, container, false);

            // Define the views for the dialog box 
            mButton = view.FindViewById<Button>(Resource.Id.btn_positive);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btn_negative);

            mFactorNameEdit = view.FindViewById<EditText>(Resource.Id.et_factor_name);
            mFactorIdEdit = view.FindViewById<EditText>(Resource.Id.et_factor_id);
            mFactorType = view.FindViewById<TextView>(Resource.Id.et_factor_type);
            mFactorValue = view.FindViewById<EditText>(Resource.Id.et_factor_value);


            // Initialize the user interface with starting data from the object through the constructor 
            mFactorNameEdit.Text = factor.Name;
            mFactorIdEdit.Text = factor.ID.ToString();
            // A first fill that the type branch below overwrites.
            mFactorValue.Text = factor.Value;

            if (factor.Type == FACTOR_RFID_TAG)
            {

                try
                {
                    // A card's stored value is hex text, for example "1A2B" becomes 6699. If the
                    // parse fails, the field keeps the raw stored text set above.
                    long longValue = long.Parse(factor.Value, System.Globalization.NumberStyles.HexNumber);

                    mFactorValue.Text = longValue.ToString();
                }
                catch
                {

                }

            }
            else
            {
                mFactorValue.Text = factor.Value;
            }

            // Type 1 gets the PIN caption; every other type, 254 included, gets the card caption.
            if (factor.Type == 1)
            {
                mFactorType.Text = Resources.GetString(Resource.String.title_factor_val_pin);
            }
            else
            {
                mFactorType.Text = Resources.GetString(Resource.String.title_factor_val_card);
            }

            // Touches outside are ignored, so only the back key cancels and reaches OnCancel.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            // Setup callback controls for the UI to detect button clicking 
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            // Created before the reader subscription below, so HandleOnCDIReader always has a
            // database to query.
            _database = new RACSDataBase(LoginActivity.apcontext);
            System.Console.WriteLine(factor.Name);

            //validate if you are editing an RFID factor so that you can setup a CDI listener 
            if (factor.Type == FACTOR_RFID_TAG)
            {
                //Receive the RFID codes 
                ControllerStates.Instance.mControllerStatesCDIEvent += HandleOnCDIReader;
            }

            return view;
        }


        //*********************************************************************** 
        // Interface event Handlers  
        //*********************************************************************** 

        /// <summary>
        /// Editing an existing factor  
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {
            string stringfactorname = this.mFactorNameEdit.Text;

            // Factors with this factor's own ID are excluded, so keeping the same name passes.
            // Unlike the add dialogs, which skip Deleted factors, this check counts deleted
            // factors too.
            List<RACSFactor> factorclashes = _database.DBGetFactors().Where(n => n.Name.Equals(stringfactorname) && n.ID != factor.ID).ToList();

            if (factorclashes.Count > 0)
            {
                Toast namevalueclash = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorname), ToastLength.Long);
                namevalueclash.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                namevalueclash.Show();
            }
            else
            {
                string stringfactorvalue = this.mFactorValue.Text;

                //preserve existing data 
                if (stringfactorvalue.Equals("") || stringfactorvalue.Equals("****"))
                {
                    // A blank value or the masked "****" means the stored value is kept.
                    stringfactorvalue = factor.Value;

                    // RFID tags are stored as hex, so the stored value is read back as decimal.
                    long storedvalue;
                    // Converts a stored card value from hex to decimal, for example "1A2B" to
                    // "6699", so that the steps below turn it back into "1A2B". A stored value
                    // that is not hex stays as it is.
                    if (factor.Type == FACTOR_RFID_TAG && long.TryParse(stringfactorvalue, System.Globalization.NumberStyles.HexNumber, null, out storedvalue))
                    {
                        stringfactorvalue = storedvalue.ToString();
                    }
                }

                // This can still be empty only when the stored value itself was empty.
                if (stringfactorvalue.Equals(""))
                {
                    //these factors are blank  
                    Activity.RunOnUiThread(() =>
                    {
                        Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue_blank), ToastLength.Long);
                        namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        namevalueincorrect.Show();
                    });
                    return;
                }

                // A PIN needs at least 4 characters, so "123" is refused; card values are exempt.
                if (stringfactorvalue.Length < 4 && factor.Type != FACTOR_RFID_TAG)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue1char), ToastLength.Long);
                        namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        namevalueincorrect.Show();
                    });
                    return;
                }

                long tryint;
                long longvalue = 0;
                bool canconvert = true;

                // Plain decimal parse: "6699" gives 6699, while "12a" fails.
                if (long.TryParse(stringfactorvalue, out tryint))
                {
                    longvalue = tryint;
                }
                else
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue), ToastLength.Long);
                        namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        namevalueincorrect.Show();
                    });

                    canconvert = false;
                }

                // Numbers become uppercase hex, so 6699 becomes "1A2B". A value that is not
                // numeric shows the toast above without stopping the save, and it continues as
                // typed text.
                string finalString = "";
                if (canconvert)
                {
                    finalString = longvalue.ToString("x").ToUpper();
                }
                else
                {
                    finalString = stringfactorvalue;
                }




                //check rfid tag to ensure that you are not duplicating factors. 
                RACSFactor existingFactor = null;
                // Cards are looked up by hex text and PINs by decimal text. For example, a PIN
                // typed as "0042" is looked up as "42".
                if (factor.Type == FACTOR_RFID_TAG)
                {
                    existingFactor = _database.FindFactor(finalString);
                }
                else
                {
                    existingFactor = _database.FindFactor(canconvert ? longvalue.ToString() : finalString);
                }

                // A match on this factor's own ID counts as free, so saving the same value again
                // passes.
                if (existingFactor == null || existingFactor.ID == factor.ID)
                {
                    RACSFactor ofactor = null;
                    if (factor.Type == FACTOR_RFID_TAG)
                    {
                        // Cards are saved in hex; CredentialID, Type and Status are carried over
                        // from the original.
                        ofactor = new RACSFactor((int)factor.ID, factor.CredentialID, false, stringfactorname, finalString, factor.Type, factor.Status, false, false);
                    }
                    else
                    {
                        // PINs are saved in decimal when they parse, so "0042" is stored as "42";
                        // text that does not parse is stored as typed.
                        ofactor = new RACSFactor((int)factor.ID, factor.CredentialID, false, stringfactorname, canconvert ? longvalue.ToString() : finalString, factor.Type, factor.Status, false, false);
                    }

                    if (ofactor != null)
                    {
                        // A subscriber must be attached before OK is pressed; invoking the event
                        // with none throws.
                        mOnFactorSettingsEditComplete(this, new FactorSettingsEditDialogOK(ofactor));
                    }

                    // Only card dialogs subscribed in OnCreateView, so only they unsubscribe here.
                    if (factor.Type == FACTOR_RFID_TAG)
                    {
                        ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
                    }
                    this.Dismiss();
                }
                else
                {
                    // The value belongs to another factor: a toast names it and the dialog stays
                    // open.
                    Activity.RunOnUiThread(() =>
                    {
                        Toast assignedcredential = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factor_assigned_to) + " " + existingFactor.Name, ToastLength.Long);
                        assignedcredential.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        assignedcredential.Show();
                    });
                }
            }
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            // Same rule as on OK: only card dialogs hold a reader subscription.
            if (factor.Type == FACTOR_RFID_TAG)
            {
                ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
            }
            this.Dismiss();
        }

        public override void OnCancel(Android.Content.IDialogInterface dialog)
        {
            base.OnCancel(dialog);
            // Runs on the back key. It unsubscribes for every type, since removing a handler that
            // was never added leaves a C# event unchanged.
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
        }


        // Manages data captured by an wiegand code sensor for a new factor  
        private void HandleOnCDIReader(object sender, ControllerStatesCDIEvent e)
        {
            Android.Util.Log.Debug("#########", "add factor" + e.Value);

            // Once the fragment is detached, Activity is null and reads are ignored.
            if (Activity != null)
            {
                // Stopping first restarts the pip on every read, even while a previous one is
                // still playing.
                _sound.Stop();
                _sound.Play();

                // Validate the tag ID provided matches an add factor requirement 
                RACSFactor existingFactor = _database.FindFactor(e.Value); 

                // A read is accepted when no factor holds it or when it is this factor's own card.
                if (existingFactor == null || (existingFactor != null && existingFactor.ID == factor.ID))
                {
                    // Leading zeros are trimmed before the hex parse: "00001A2B" becomes "1A2B",
                    // shown as 6699. An all-zero read trims to "", the parse throws, and control
                    // moves to the catch.
                    try
                    {
                        //ultraclean the string
                        string saneString = e.Value.TrimStart(new Char[] { '0' });
                        //invalid responses register 0x0 so return null during conversion. 
                        long longValue = long.Parse(saneString, System.Globalization.NumberStyles.HexNumber);

                        // The view is written through RunOnUiThread, since Android views may only
                        // be changed on the UI thread.
                        Activity.RunOnUiThread(() =>  
                        {   
                            mFactorValue.Text = longValue.ToString();  
                        });   
                    }
                    catch
                    {
                        // When the parse fails, the raw reader text is shown and a toast reports
                        // the read.
                        Activity.RunOnUiThread(() => {
                            Activity.RunOnUiThread (() =>   
                            {   
                                mFactorValue.Text = e.Value; 
                            });   

                            Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_read1) + " ", ToastLength.Long);   
                            namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);   
                            namevalueincorrect.Show();   
                        });   
                    } 
                }
                else
                {
                    // The card belongs to another factor: a toast names it and the value field is
                    // left unchanged.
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
}
