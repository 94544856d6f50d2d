/*
 * Collects a reservation for one location through a dialog. The user picks a location from a
 * spinner, fills the start and end through chained date and time pickers, and may tick a level
 * checkbox. On confirm, the range is checked against the current time, against the location's
 * stored reservations read from RACSDataBase, for order, and for a maximum length in hours. Any
 * failure shows a toast and keeps the dialog open. A valid range is wrapped in a
 * RACSReservationKey, passed to subscribers of mReservationAddDialogOK, and the dialog closes. The
 * location id is looked up by spinner position, so the name and id lists must line up index for
 * index.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace keydepositor
{
    public class ReservationAddDialog : DialogFragment
    {
        TextView mReservationFrom, mReservationTo;
        Spinner mReservationFob;
        RACSDataBase _database;
        /// <summary>
        /// Ids in the same order as _locationNames; the spinner's selected position picks from
        /// both.
        /// </summary>
        List<Int64> _locationIds;
        List<string> _locationNames;
        Int64 _UserId;
        /// <summary>
        /// Passed unchanged as the first argument of the new RACSReservationKey.
        /// </summary>
        Int64 _resId;
        /// <summary>
        /// Longest allowed reservation in hours, compared with the span's TotalHours on confirm.
        /// </summary>
        int _maxtime;
        Button mButton, mButtonNegative;
        TextView mtextViewDialogKeyStatusKey;
        CheckBox mLevelCheckbox;

        /// <summary>
        /// Raised once per accepted reservation, just before the dialog dismisses itself.
        /// </summary>
        public event EventHandler<ReservationAddDialogOK> mReservationAddDialogOK;

        public ReservationAddDialog(Int64 UserId, List<string> locationNames, List<Int64> locationIds, Int64 resId, int maxtime)
        {
            _UserId = UserId;
            _locationIds = locationIds;
            _locationNames = locationNames;
            _resId = resId;
            _maxtime = maxtime;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.reservationadddialog, container, false);

            // In general-purpose mode the key status label gets a different text; otherwise the
            // layout's own text stays.
            if (ControllerStates.Instance.GeneralPurpose)
            {
                mtextViewDialogKeyStatusKey = view.FindViewById<TextView>(Resource.Id.textViewDialogKeyStatusKey);
                mtextViewDialogKeyStatusKey.Text = GetString(Resource.String.RACS_Generalpurpose);
            }
            mReservationFob = view.FindViewById<Spinner>(Resource.Id.textViewKeys);
            mReservationFrom = view.FindViewById<TextView>(Resource.Id.textViewLoanFrom);
            mReservationTo = view.FindViewById<TextView>(Resource.Id.textViewLoanTo);
            mButton = view.FindViewById<Button>(Resource.Id.buttonPasteNumber);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonPasteNumberCancel);
            mLevelCheckbox = view.FindViewById<CheckBox>(Resource.Id.cbLockLevel);

            mReservationFrom.Click += mReservationFromClick;
            mReservationTo.Click += mReservationToClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;

            _database = new RACSDataBase(LoginActivity.apcontext);

            // With no locations the spinner gets no adapter. Touching it shows a toast instead,
            // and marking both down and up as handled stops the spinner from reacting to the
            // touch.
            if (_locationNames.Count == 0)
            {
                Toast toast1 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_EmptyRes), ToastLength.Long);
                toast1.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                mReservationFob.Touch += delegate (object s, View.TouchEventArgs e)
                {
                    var handled = false;
                    if (e.Event.Action == MotionEventActions.Down)
                    {
                        toast1.Show();
                        handled = true;
                    }
                    else if (e.Event.Action == MotionEventActions.Up)
                    {
                        handled = true;
                    }
                    e.Handled = handled;
                };
            }
            else
            {
                
                mReservationFob.Adapter = new ArrayAdapter<string>(Activity.BaseContext, Android.Resource.Layout.SimpleSpinnerDropDownItem, _locationNames);
            }

            // Removes the dialog's title bar so only the inflated layout shows.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            return view;
        }

        private void mReservationFromClick(object sender, EventArgs e) 
        {
            // Date first, then time: the date callback writes the date plus a space and opens the
            // time picker, whose callback appends the time. The confirm handler accepts the
            // combined text only if it matches "yyyy.MM.dd HH:mm".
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
        /// Same chaining as mReservationFromClick, writing into the end field.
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
        /// Checks run in this order: start format, start not in the past, overlap with stored
        /// reservations, end format, end after start, and length within _maxtime. The first failure
        /// shows a toast and leaves the dialog open.
        /// </summary>
        private void mButtonClick(object sender, EventArgs e) 
        {
           
            string fromString = mReservationFrom.Text;
            bool wrongFormat = false;
            DateTime from;
            // A start that fails this exact format leaves wrongFormat set, and every check below
            // is skipped.
            try
            {
                from = (DateTime.ParseExact(fromString, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture)) ;
            }
            catch(Exception)
            {
                wrongFormat = true;
            }
            if (!wrongFormat)
            {
                if (DateTime.TryParse(fromString, out from))
                {
                    from = DateTime.ParseExact(fromString, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                }
                DateTime parsedFrom = from;

                DateTime now = DateTime.Now;
                // Allows five minutes of grace: at 10:00 a start of 09:56 passes, while 09:54 is
                // rejected.
                if (parsedFrom < now.AddMinutes(-5))
                {
                    Toast toast2 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_RangeStartInFuture), ToastLength.Long);
                    toast2.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                    toast2.Show();
                    return;
                }
                Int64 resLocId;
                bool reservationError = false;
                
                int pos = mReservationFob.SelectedItemPosition;
                if (pos < 0) //sometimes it may get deselected
                    pos = 0;
                
                // An index the id list lacks, as with an empty list, falls back to id 0 instead of
                // throwing.
                try
                {
                    resLocId = _locationIds[pos];
                }
                catch
                {
                    resLocId = 0;
                }
                // Existing reservations for the chosen location; when this is null, the whole
                // overlap check is skipped.
                List<RACSReservationKey> allRess = _database.DBGetReservationsByFobId(resLocId);
                if (allRess != null)
                {
                    
                    string parseFrom = mReservationFrom.Text;
                    DateTime parsedFromDT;
                    // Reading start and end here lets the overlap loop compare DateTimes; a
                    // mismatch on either marks an error without leaving the method.
                    if (DateTime.TryParseExact(parseFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedFromDT))
                        parsedFromDT = DateTime.ParseExact(parseFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                    else
                    {
                        reservationError = true;
                        Toast toast3 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_RangeStartWrong), ToastLength.Long);
                        toast3.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                        toast3.Show();

                    }

                    string parseTo = (mReservationTo.Text);
                    DateTime parsedToDT;
                    if (DateTime.TryParseExact(parseTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out parsedToDT))
                        parsedToDT = DateTime.ParseExact(parseTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                    else
                    {
                        reservationError = true;
                        Toast toast4 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_RangeEndWrong), ToastLength.Long);
                        toast4.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                        toast4.Show();
                    }
                    if (!reservationError)
                    {
                        // A new range conflicts if its start or end lies inside an existing range,
                        // or if it encloses one. Bounds are inclusive, so an existing 10:00–12:00
                        // blocks a new 12:00–13:00.
                        foreach (RACSReservationKey res in allRess)
                        {
                            // Stored ranges must use the same format; ParseExact throws on any
                            // that does not.
                            DateTime fromDT = DateTime.ParseExact(res.RangeFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                            DateTime toDT = DateTime.ParseExact(res.RangeTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                            if (fromDT <= parsedFromDT && parsedFromDT <= toDT)
                                reservationError = true;
                            if (fromDT <= parsedToDT && parsedToDT <= toDT)
                                reservationError = true;
                            if (parsedFromDT <= fromDT && toDT <= parsedToDT)
                                reservationError = true;
                        }
                    }
                }
                // Both ends are parsed again here because the block above is skipped when the
                // database returned null.
                if (!reservationError)
                {
                    DateTime from2 = DateTime.ParseExact(mReservationFrom.Text, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                    DateTime to;
                    if (!DateTime.TryParseExact(mReservationTo.Text, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out to))
                    {
                        Toast toast6 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_RangeEndWrong), ToastLength.Long);
                        toast6.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                        toast6.Show();
                        return;
                    }
                    // An equal start and end count as an error, so an accepted range always has a
                    // positive length.
                    if(to <= from2)
                    {
                        Toast toast5 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_ErrorInTimeRange), ToastLength.Long);
                        toast5.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                        toast5.Show();
                        return;
                    }
                    TimeSpan span = to - from2;
                    // With _maxtime 24, 09:00 to 10:00 the next day is 25 hours and is rejected;
                    // exactly 24 hours passes.
                    if(span.TotalHours > _maxtime)
                    {
                        Toast toast5 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_ErrorInMaxTimeRange) + " " + _maxtime.ToString()+" "+GetString(Resource.String.RACS_ErrorInMaxTimeRangeHours), ToastLength.Long);
                        toast5.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                        toast5.Show();
                        return;
                    }
                    // The level is 1 when the checkbox is ticked, 0 otherwise.
                    int ls = 0;
                    if (mLevelCheckbox.Checked)
                        ls = 1;
                    // The entered texts, not the parsed DateTimes, are stored, so the reservation
                    // keeps the formatted strings that later overlap checks parse; the user id is
                    // narrowed to int here.
                    RACSReservationKey reservation = new RACSReservationKey(_resId, (int)_UserId, mReservationFrom.Text, mReservationTo.Text, resLocId, ls);
                    mReservationAddDialogOK(this, new ReservationAddDialogOK(reservation));
                    this.Dismiss();
                }
                else
                {
                    // Reached on any overlap, or when the start or end failed to parse inside the
                    // overlap block.
                    Toast toast5 = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.RACS_ErrorInReservation), ToastLength.Long);
                    toast5.View.SetBackgroundResource(Resource.Drawable.toastBackground);
                    toast5.Show();
                }
            }
        }

        /// <summary>
        /// Closes without raising the event, so no reservation is produced.
        /// </summary>
        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            this.Dismiss();
        }
    }
}
