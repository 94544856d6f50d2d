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
    /// Event args carrying the new card factor to the subscriber.
    /// </summary>
    public class FactorSettingsAddCardDialogOK : System.EventArgs
    {
        //Parameters to be passed by this dialog box 
        RACSFactor mAddFactorCard;
        public RACSFactor AddFactorCard
        {
            get { return mAddFactorCard; }
            set { mAddFactorCard = value; }

        }
        public FactorSettingsAddCardDialogOK(RACSFactor addfactorcard)
        {
            AddFactorCard = addfactorcard;
        }
    }

    // Implements an interactive dialog box used to add a RFID tag as a factor
    public class FactorSettingsAddCardDialog : DialogFragment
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

        private SimpleSoundPlayer _sound;

        // Represents a place holder for a *click* event call back when completin data edit. 
        public event EventHandler<FactorSettingsAddCardDialogOK> mFactorSettingsAddCardDialogOK;


        public FactorSettingsAddCardDialog(RACSFactor fctr)
        {
            factor = fctr;
            // The sound is loaded once per dialog and replayed on each card read.
            _sound = new SimpleSoundPlayer(LoginActivity.apcontext, Resource.Raw.reader_pip);
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Define the views for the dialog box  
            var view = inflater.Inflate(Resource.Layout.FactorSettingsAddCardLayout, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.btn_positive);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.btn_negative);

            mFactorNameEdit = view.FindViewById<EditText>(Resource.Id.et_factor_name);
            mFactorIdEdit = view.FindViewById<EditText>(Resource.Id.et_factor_id);
            mFactorValue = view.FindViewById<EditText>(Resource.Id.et_factor_add_value);

            // Initialize the user interface with starting data from the object through the constructor 
            mFactorNameEdit.Text = factor.Name;
            mFactorIdEdit.Text = factor.ID.ToString();


            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            // Setup callback controls for the UI to detect button clicking 
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            System.Console.WriteLine(factor.Name);

            //Receive the wiegand codes 
            ControllerStates.Instance.mControllerStatesCDIEvent += HandleOnCDIReader;

            _database = new RACSDataBase(LoginActivity.apcontext);

            return view;
        }

        # region onClick events 
        /// <summary>
        /// Adding a new factor (RFID tag) 
        /// </summary>
        void mButtonClick(object sender, EventArgs e)
        {

            string stringfactorname = this.mFactorNameEdit.Text;

            // Validate that the factor name is already not in use 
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

                //Validate the data input in the factor ID to ensure it has all the properties of a wiegand code array 
                if (stringfactorvalue.Equals(""))
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factorvalue_blank), ToastLength.Long);
                        namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                        namevalueincorrect.Show();
                    });
                }
                else
                {


                    //check value as int parse 
                    long tryint;
                    long longvalue = 0;
                    bool canconvert = true;

                    // The field holds a decimal card number, which is stored as uppercase hex,
                    // e.g. "2587" becomes "A1B".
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

                        canconvert = false;
                    }

                    string finalString = "";
                    if (canconvert)
                    {
                        finalString = longvalue.ToString("x").ToUpper();
                    }
                    else
                    {
                        // Text that is not a decimal long is refused with the error toast, and the
                        // dialog stays open.
                        return;
                    }

                    // Cards are stored in hex, so the lookup uses the hex text, as for a card
                    // read. A value another factor holds keeps the dialog open.
                    RACSFactor existingFactor = _database.FindFactor(finalString);

                    if (existingFactor != null)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            Toast assignedcredential = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_factor_assigned_to) + " " + existingFactor.Name, ToastLength.Long);
                            assignedcredential.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                            assignedcredential.Show();
                        });
                        return;
                    }


                    // Create the new factor object to update (in the next stage) the main database  
                    RACSFactor ofactor = new RACSFactor((int)factor.ID, 0, false, stringfactorname, finalString, 254, 0, false, false);

                    if (ofactor != null)
                    {
                        mFactorSettingsAddCardDialogOK(this, new FactorSettingsAddCardDialogOK(ofactor));
                    }

                    // Unsubscribe before Dismiss so no further reads reach this dialog.
                    ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
                    ControllerStates.Instance._dialogLock = false;
                    this.Dismiss();
                }
            }
        }


        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
            ControllerStates.Instance._dialogLock = false;
            this.Dismiss();
        }

        public override void OnDismiss(Android.Content.IDialogInterface dialog)
        {
            ControllerStates.Instance.mControllerStatesCDIEvent -= HandleOnCDIReader;
            ControllerStates.Instance._dialogLock = false;
            base.OnDismiss(dialog);
        }


        // Manages data captured by an wiegand code sensor for a new factor  
        private void HandleOnCDIReader(object sender, ControllerStatesCDIEvent e)
        {
            // e.Value is treated as hex text from the reader. UI updates go through RunOnUiThread
            // so the handler works from whichever thread raises the event.
            Android.Util.Log.Debug("#########", "add factor" + e.Value);

            // Activity is null once the fragment is detached, and reads arriving then are ignored.
            if (Activity != null)
            {
                // Stop before Play restarts the pip on every read, even one that overlaps the
                // last.
                _sound.Stop();
                _sound.Play();

                // Validate the tag ID provided matches an add factor requirement 
                RACSFactor existingFactor = _database.FindFactor(e.Value);

                if (existingFactor == null)
                {


                    try
                    {
                        //ultraclean the string
                        string saneString = e.Value.TrimStart(new Char[] { '0' });
                        //invalid responses register 0x0 so return null during conversion. 
                        long longValue = long.Parse(saneString, System.Globalization.NumberStyles.HexNumber);

                        Activity.RunOnUiThread(() =>
                        {
                            // The field shows the decimal number and OK converts it back to hex,
                            // so "000A1B" is saved as "A1B".
                            mFactorValue.Text = longValue.ToString();
                        });
                    }
                    catch
                    {

                        // On a failed parse, the raw reader text is put in the field and an
                        // invalid-read toast is shown.
                        Activity.RunOnUiThread(() =>
                        {
                            Activity.RunOnUiThread(() =>
                            {
                                mFactorValue.Text = e.Value;
                            });

                            Toast namevalueincorrect = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.toast_message_invalid_read1), ToastLength.Long);
                            namevalueincorrect.View.SetBackgroundResource(Resource.Drawable.sym_blue_toast);
                            namevalueincorrect.Show();
                        });
                    }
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
#endregion 
}
}
