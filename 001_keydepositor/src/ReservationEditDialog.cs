/*
 * Lets a user change an existing reservation: its start and end, the location chosen in a spinner,
 * and a privilege flag. OnCreateView fills the fields from the reservation and wires the pickers
 * and buttons. Pressing OK parses the texts and checks that the start is no more than five minutes
 * in the past. It then looks up the reservations already stored for the chosen location and
 * rejects a clash with another user. Finally it checks that the end follows the start and that the
 * length fits the maximum hours. Only when every check passes is a new RACSReservationKey raised
 * through the event and the dialog dismissed; most failures show a toast and leave the dialog
 * open.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using System.Globalization;

namespace keydepositor
{
    /// <summary>
    /// Event data holding the edited reservation built from the dialog fields.
    /// </summary>
    public class ReservationEditDialogOK : EventArgs {
        private RACSReservationKey mUpdateReservationKey;
        public RACSReservationKey UpdateReservationKey {
            get { return mUpdateReservationKey; }
            set {mUpdateReservationKey = value;}
        }
        public ReservationEditDialogOK(RACSReservationKey addreservation){
            UpdateReservationKey = addreservation;
        }
    }

    public class ReservationEditDialog : DialogFragment
    {
        public event EventHandler<ReservationEditDialogOK> mReservationEditDialogOK;

        private TextView mReservationFrom;
        private TextView mReservationTo;
        private Spinner mReservationFob;
        private RACSDataBase _database;
        private List<long> _locationIds;
        private List<string> _locationNames;
        private long _UserId;
        private long _resId;
        private int _maxtime;
        private int LocationPosition;
        private RACSReservationKey _reservation;
        private Button mButton;
        private Button mButtonNegative;
        private CheckBox mLevelCheckbox;
        private TextView mtextViewDialogKeyStatusKey;

        /// <summary>
        /// Only stores its arguments. The reservation supplies the initial field values and keeps
        /// its ID and UserId in the result, and maxtime is the upper limit in hours for the range
        /// length.
        /// </summary>
        public ReservationEditDialog(long UserId, List<string> locationNames, List<long> locationIds, long resId, int maxtime, RACSReservationKey reservation)
        {
            _UserId = UserId;
            _locationIds = locationIds;
            _locationNames = locationNames;
            _resId = resId;
            _maxtime = maxtime;
            _reservation = reservation;


        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view = inflater.Inflate(Resource.Layout.reservation_edit_dialog, container, false);
            if (ControllerStates.Instance.GeneralPurpose) {
               mtextViewDialogKeyStatusKey = view.FindViewById<TextView>(Resource.Id.textViewDialogKeyStatusKey);
               mtextViewDialogKeyStatusKey.Text = GetString(Resource.String.fob_edit);
            }
            mReservationFob = view.FindViewById<Spinner>(Resource.Id.spinnerResFobId);
            mReservationFrom = view.FindViewById<TextView>(Resource.Id.editTextResRangeFrom);
            mReservationTo = view.FindViewById<TextView>(Resource.Id.editTextResRangeTo);
            mButton = view.FindViewById<Button>(Resource.Id.buttonResEditOk);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonResEditNegative);
            mLevelCheckbox = view.FindViewById<CheckBox>(Resource.Id.checkboxResEditPriveleged);

            mReservationFrom.Text = _reservation.RangeFrom;
            mReservationTo.Text = _reservation.RangeTo;

            mReservationFrom.Click += mReservationFromClick;
            mReservationTo.Click += mReservationToClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            // A new database helper is created on each view creation, using the application
            // context kept by LoginActivity.
            _database = new RACSDataBase(LoginActivity.apcontext);

            // Any level above zero shows as checked. Saving writes only 0 or 1, so a stored level
            // of 2 comes back as 1.
            if (_reservation.Level > 0)
            {
                mLevelCheckbox.Checked = true;
            }

            // With no locations the spinner gets no adapter and its touches are consumed, so it
            // never opens and a toast explains why. The OK handler then falls back to location id
            // 0.
            if (_locationNames.Count == 0)
            {
                var toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.no_location), ToastLength.Long);
                toast2.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                mReservationFob.Touch += delegate (object s, View.TouchEventArgs e)
                {
                    bool handled = false;
                    if (e.Event.Action == Android.Views.MotionEventActions.Down)
                    {
                        toast2.Show();
                        handled = true;
                    }
                    else if (e.Event.Action == Android.Views.MotionEventActions.Up)
                    {
                        handled = true;
                    }
                    e.Handled = handled;
                };

            }
            else
            {
                mReservationFob.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item, _locationNames);

                // The last index whose id equals the reservation's FobId is selected. If none
                // matches, LocationPosition keeps its default of 0 and the first location is
                // shown.
                for (int i = 0; i < _locationIds.Count; i++)
                {
                    if (_locationIds[i] == _reservation.FobId)
                    {
                        LocationPosition = i;
                    }
                }
                mReservationFob.SetSelection(LocationPosition);

            }
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return view;
        }

        /// <summary>
        /// A date picker is shown first and its result is written with a trailing space. Only then
        /// is a time picker shown, and its result is appended, so the text is complete only after
        /// both pickers return. The OK handler expects the text in the form yyyy.MM.dd HH:mm.
        /// </summary>
        private void mReservationFromClick(object sender, EventArgs e)
        {
            DatePickerFragment.NewInstance(delegate (string date)
            {
                mReservationFrom.Text = date + " ";

                TimePickerFragment.NewInstance(delegate (string time)
                {
                    mReservationFrom.Text += time;
                }, null).Show(FragmentManager, TimePickerFragment.TAG);
            }).Show(FragmentManager, DatePickerFragment.TAG);
        }

        /// <summary>
        /// Uses the same two-step pick as the start field, writing to the end field.
        /// </summary>
        private void mReservationToClick(object sender, EventArgs e)
        {
            DatePickerFragment.NewInstance(delegate (string date)
            {
                mReservationTo.Text = date + " ";

                TimePickerFragment.NewInstance(delegate (string time)
                {
                    mReservationTo.Text += time;
                }, null).Show(FragmentManager, TimePickerFragment.TAG);
            }).Show(FragmentManager, DatePickerFragment.TAG);
        }


        /// <summary>
        /// The checks run in a fixed order, and the first failing one stops the handler. The
        /// exception is the format and clash checks against stored reservations, which only set
        /// isError and are reported together at the end.
        /// </summary>
        private void mButtonClick(object sender, EventArgs e)
        {
            string AddTime = mReservationFrom.Text;

            DateTime tempTimeF;
            bool isDataError = false;
            // If the start text does not match yyyy.MM.dd HH:mm, isDataError is set and the whole
            // remaining body is skipped, so the press has no visible effect.
            try {
                tempTimeF = DateTime.ParseExact(AddTime, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
            } catch (Exception) {
                isDataError = true;
            }
            if ( !isDataError ) {
                // TryParse writes its out value even when it fails. If it cannot read the text,
                // tempTimeF becomes DateTime.MinValue and the past-time check below rejects it.
                if (DateTime.TryParse(AddTime, out tempTimeF))
                {
                    tempTimeF = DateTime.ParseExact(AddTime, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                }; 
                     
            DateTime tNow = DateTime.Now;
            // Starts up to five minutes in the past are allowed: at 14:00 a start of 13:56 passes
            // and a start of 13:54 is rejected.
            if (tempTimeF < tNow.AddMinutes(-5))
            {
                var toast1 = Toast.MakeText(LoginActivity.apcontext,GetString(Resource.String.reservation_time_error),ToastLength.Long);
                toast1.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                toast1.Show();
                return;
            }
            long newFobID;
            bool isError = false;

            int pos = mReservationFob.SelectedItemPosition;
            // No selection gives -1, which is treated as the first location. An empty location
            // list then makes the index lookup throw, and the id falls back to 0.
            if (pos < 0)
            {
                pos = 0;
            }
            try
            {
                newFobID = _locationIds[pos];
            }
            catch
            {
                newFobID = 0;
            }



            // Only reservations of the chosen location are checked for clashes. If the lookup
            // returns null, the clash and format checks are skipped.
            List<RACSReservationKey> DBReservations = _database.DBGetReservationsByFobId(newFobID);
            if (DBReservations != null)
            {

                string TextFrom = mReservationFrom.Text;

                DateTime tempTimeFrom;
                // On a successful match the exact parse is repeated. On failure a format toast is
                // shown, and isError makes the final branch also show the already-exists toast.
                if (DateTime.TryParseExact(TextFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out tempTimeFrom))
                {
                    tempTimeFrom = DateTime.ParseExact(TextFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                }
                else
                {
                    isError = true;
                    var toast3 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.cur_date_format), ToastLength.Long);
                    toast3.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                    toast3.Show();
                }

                string TextTo = mReservationTo.Text;
                DateTime tempTimeTo;
                if (DateTime.TryParseExact(TextTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out tempTimeTo))
                {
                    tempTimeTo = DateTime.ParseExact(TextTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                }
                else
                {
                    isError = true;
                    var toast4 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.add_date_format), ToastLength.Long);
                    toast4.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                    toast4.Show();
                };

                if (!isError)
                {
                    // The range is rejected if either new endpoint falls inside an existing range
                    // of a different user, or if the new range encloses such a range, with both
                    // ends counted as inside. For example, if
                    // another user holds 10:00–12:00, a new range starting at 12:00 is rejected.
                    // Rows of the same user are ignored, which includes the reservation being
                    // edited.
                    foreach (RACSReservationKey item in DBReservations)
                    {
                        // Stored ranges are parsed with the same exact format, so a stored row in
                        // any other form throws here.
                        DateTime tempTimeFromDb = DateTime.ParseExact(item.RangeFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                        DateTime tempTimeToDb = DateTime.ParseExact(item.RangeTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);

                        if (tempTimeFromDb <= tempTimeFrom && tempTimeFrom <= tempTimeToDb && item.UserId != _reservation.UserId)
                        {
                            isError = true;
                        }

                        if (tempTimeFromDb <= tempTimeTo && tempTimeTo <= tempTimeToDb && item.UserId != _reservation.UserId)
                        {
                            isError = true;
                        }

                        if (tempTimeFrom <= tempTimeFromDb && tempTimeToDb <= tempTimeTo && item.UserId != _reservation.UserId)
                        {
                            isError = true;
                        }
                    }
                }
            }

            if (!isError)
            {
                // This parse cannot fail here, because the same text already passed the exact
                // parse at the start of the handler.
                DateTime newTimeFrom = DateTime.ParseExact(mReservationFrom.Text, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                DateTime newTimeTo;
                if (!DateTime.TryParseExact(mReservationTo.Text, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out newTimeTo))
                {
                    var toast6 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.add_date_format), ToastLength.Long);
                    toast6.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                    toast6.Show();
                    return;
                }


                    // Equal start and end are rejected as well, so a range needs a positive
                    // length.
                    if (newTimeTo <= newTimeFrom)
                    {
                    var toast5 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.rangefrom_bigger_than_rangeto), ToastLength.Long);
                    toast5.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                    toast5.Show();
                        return;
                    }
                    TimeSpan timespan = newTimeTo - newTimeFrom;
                    // The limit is inclusive: with a maximum of 8, 09:00 to 17:00 passes, while
                    // 09:00 to 17:30 (8.5 hours) is rejected.
                    if (timespan.TotalHours > _maxtime)
                    {
                    var toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.timemax) + " " + _maxtime + " " + GetString(Resource.String.hours), ToastLength.Long);
                    toast2.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                    toast2.Show();
                        return;
                    }





                    int lvl = 0;
                if (mLevelCheckbox.Checked)
                {
                    lvl = 1;
                }

                // The ID and user come from the original reservation. The user id is cast to int,
                // and the texts are stored exactly as shown in the fields.
                RACSReservationKey UpdateReservation = new RACSReservationKey(_reservation.ID,(int)_reservation.UserId,mReservationFrom.Text,mReservationTo.Text,newFobID,lvl);


                mReservationEditDialogOK(this, new ReservationEditDialogOK(UpdateReservation));
                Dismiss();
                }
                else
                {
                // Reached whenever isError is set. That covers a clash with another user, and also
                // an unreadable start or end when stored reservations were found.
                var toast1 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.reservation_already_exist), ToastLength.Long);
                toast1.View.SetBackgroundResource(Resource.Drawable.custom_toast_bg);
                toast1.Show();
                }     
            }
        }
        /// <summary>
        /// Cancelling closes the dialog without raising the event.
        /// </summary>
        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            Dismiss();
        }
    }
}
