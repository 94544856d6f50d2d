/*
 * Android dialog fragments for reserving a key and for showing a key's status.
 * KeyReservationDialog chains DatePickerFragment and TimePickerFragment through callbacks to fill
 * its from/to fields as "yyyy.MM.dd HH:mm" text, then reports the reservation through an event.
 * KeyStatusDialog reads the database and the shared ControllerStates singleton to show whether the
 * selected key is in a slot, who holds it and its upcoming reservations. KeyStatusDialog also runs
 * a one-shot 30-second timer that closes it after inactivity. KeyStatusDialogClose and LoginState
 * are small value holders passed between parts of the app.
 */
using Android.Preferences;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using Android.OS;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace keydepositor
{
    /// <summary>
    /// Dialog that edits the time range and level of an existing reservation, keeping that
    /// reservation's ID and user.
    /// </summary>
    public class KeyReservationDialog : DialogFragment
    {           
        Button mButton;
        Button mButtonNegative;

        EditText mFromEdit;
        EditText mToEdit;

        Spinner mKeySpinner;

        /// <summary>
        /// Parallel to keysNames: the spinner shows the names, and the same index gives the
        /// matching ID.
        /// </summary>
        List<long> keysIds;
        List<string> keysNames;

        RACSReservationKey reskey;

        CheckBox mLevelCheckbox;

        /// <summary>
        /// The fragment is built with its data passed in directly, so the fields are set before
        /// OnCreateView fills the spinner from keysNames.
        /// </summary>
        public KeyReservationDialog( RACSReservationKey reservationKey, List<string> rightNames, List<long> rightIds)
        {            
            reskey = reservationKey;
            keysIds = rightIds;
            keysNames = rightNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_key_reservation, container, false);            

            mButton = view.FindViewById<Button>(Resource.Id.buttonDialogKeyReservationOk);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonDialogKeyReservationCancel);
            mFromEdit = view.FindViewById<EditText>(Resource.Id.editTextDialogKeyReservationFrom);
            mToEdit = view.FindViewById<EditText>(Resource.Id.editTextDialogKeyReservationTo);
            mLevelCheckbox = view.FindViewById<CheckBox>(Resource.Id.checkBoxDialogKeyReservationLv2);

            mKeySpinner = view.FindViewById<Spinner>(Resource.Id.spinnerDialogKeyReservationKey);
            // The spinner rows come from keysNames in list order, so keysNames must not be null
            // when the view is created.
            mKeySpinner.Adapter = new ArrayAdapter<String>(Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item_customlayout, keysNames);

            mFromEdit.Click += mFromEditClick;
            mToEdit.Click += mToEditClick;
            mButton.Click += mButtonClick;
            mButtonNegative.Click += MButtonNegativeClick;
            // The user must close the dialog with one of the two buttons, not by tapping outside
            // it.
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            return view;
        }
        /// <summary>
        /// Raised by the OK button with the edited reservation. It is invoked without a null check,
        /// so a handler must be attached before OK is pressed.
        /// </summary>
        public event EventHandler<KeyReservationSet> mKeyReservationSet;

        /// <summary>
        /// Opens the date picker, and only once a date is chosen does it open the time picker. The
        /// date callback replaces the field text with the date and a space, and the time callback
        /// appends "HH:mm". Together they give "yyyy.MM.dd HH:mm", the format FobReserved parses.
        /// </summary>
        private void mFromEditClick(object sender, EventArgs e)
        {
            System.Action<string> action = (date) =>
            {
                mFromEdit.Text = date + " ";

                System.Action<string> action2 = (time) =>
                {
                    mFromEdit.Text += time;
                };
                // Passing null for the start time makes the time picker open at the current time.
                TimePickerFragment timepickerFragment = TimePickerFragment.NewInstance(action2,null);
                timepickerFragment.Show(FragmentManager, TimePickerFragment.TAG);
            };

            DatePickerFragment fragment = DatePickerFragment.NewInstance(action);
            fragment.Show(FragmentManager, DatePickerFragment.TAG);
        }

        /// <summary>
        /// Same date-then-time chain as mFromEditClick, but it writes to the "to" field.
        /// </summary>
        private void mToEditClick(object sender, EventArgs e)
        {
            System.Action<string> action = (date) =>
            {
                mToEdit.Text = date + " ";

                System.Action<string> action2 = (time) =>
                {
                    mToEdit.Text += time;
                };
                TimePickerFragment timepickerFragment = TimePickerFragment.NewInstance(action2,null);
                timepickerFragment.Show(FragmentManager, TimePickerFragment.TAG);
            };

            DatePickerFragment fragment = DatePickerFragment.NewInstance(action);
            fragment.Show(FragmentManager, DatePickerFragment.TAG);
        }

        /// <summary>
        /// Builds a new reservation from the original ID and user plus the field text as typed,
        /// raises mKeyReservationSet, then closes. The level is 1 when the checkbox is ticked and 0
        /// otherwise.
        /// </summary>
        private void mButtonClick(object sender, EventArgs e)
        {
            int level = 0;
            if (mLevelCheckbox.Checked)
            {
                level = 1;
            }

            RACSReservationKey lreskey = new RACSReservationKey(reskey.ID, reskey.UserId, mFromEdit.Text, mToEdit.Text, 0, level);
            mKeyReservationSet(this, new KeyReservationSet(lreskey));

            Dismiss();
        }

        private void MButtonNegativeClick(object sender, EventArgs e)
        {
            Dismiss();
        }
    }

    /// <summary>
    /// Date picker dialog that hands the chosen date to a callback as zero-padded "yyyy.MM.dd"
    /// text.
    /// </summary>
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        // TAG can be any string of your choice.
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();
        /// <summary>
        /// Used instead of a constructor so the callback is attached before the framework shows the
        /// dialog.
        /// </summary>
        public static DatePickerFragment NewInstance(Action<string> onDateSelected)
        {
            DatePickerFragment fragment = new DatePickerFragment();
            fragment._dateSelectedHandler = onDateSelected;
            return fragment;
        }

        // Initialize this value to prevent NullReferenceExceptions.
        Action<string> _dateSelectedHandler = delegate { };

        /// <summary>
        /// Opens on today's date. DatePickerDialog counts months from 0, so the current month is
        /// reduced by one.
        /// </summary>
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime selectedDate = DateTime.Now;
            return new DatePickerDialog(Activity, this, selectedDate.Year, selectedDate.Month - 1, selectedDate.Day);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Note: monthOfYear is a value between 0 and 11, not 1 and 12!
            DateTime selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            // The month is padded to two digits and the year to four. For example, year 987,
            // monthOfYear 2 and day 5 give "0987.03.05".
            string formattedDate = year.ToString("D4") + "." + (monthOfYear + 1).ToString("D2") + "." + dayOfMonth.ToString("D2");
            _dateSelectedHandler(formattedDate);
        }
    }

    /// <summary>
    /// Time picker dialog in 24-hour mode that hands the chosen time to a callback as "HH:mm".
    /// </summary>
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();
        /// <summary>
        /// These fields are static, so the start time set by the latest NewInstance call applies to
        /// every instance when its dialog is created.
        /// </summary>
        private static string y;
        private static int h = 0, m = 0;
        /// <summary>
        /// x is an optional "H:m" start time. Two colon-separated parts are parsed into h and m,
        /// and Int32.Parse throws if either is not a number. Any other shape sets both to 0. When x
        /// is null, h and m keep their earlier values but are not used, because y becomes null.
        /// </summary>
        public static TimePickerFragment NewInstance(Action<string> onTimeSelected,string x)
        {
            y = x;
            if (x != null)
            {
                var lhm = x.Split(':');
                if (lhm.Length == 2)
                {
                    h = Int32.Parse(lhm[0]);
                    m = Int32.Parse(lhm[1]);
                }
                else
                {
                    h = 0;
                    m = 0;
                }
            }
            TimePickerFragment fragment = new TimePickerFragment();
            fragment._timeSelectedHandler = onTimeSelected;
            return fragment;
        }

        // Initialize this value to prevent NullReferenceExceptions.
        Action<string> _timeSelectedHandler = delegate { };

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime selectedTime = DateTime.Now;
            TimePickerDialog dialog;
            // With no start time given, the dialog opens at the current hour and minute.
            if (y == null)
            {
                dialog = new TimePickerDialog(Activity, this, selectedTime.Hour, selectedTime.Minute, true);
            }
            else
            {
                dialog = new TimePickerDialog(Activity, this, h, m, true);
            }

            return dialog;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Both parts are padded to two digits, so hour 9 and minute 5 become "09:05".
            var chourOfDay = hourOfDay.ToString("D2");
            var cminute = minute.ToString("D2");
            string formattedTime = chourOfDay + ":" + cminute;
            _timeSelectedHandler(formattedTime);
        }
    }
    /// <summary>
    /// Event arguments carrying one flag. Both places in this code that raise the close event pass
    /// true.
    /// </summary>
    public class KeyStatusDialogClose : EventArgs
    {
        private bool mUpdateReservationKey;

        public bool onclose
        {
            get { return mUpdateReservationKey; }
            set { mUpdateReservationKey = value; }
        }

        public KeyStatusDialogClose(bool OnClose)
        {
            onclose = OnClose;
        }
    }
    /// <summary>
    /// Read-only status view for keys. Picking a key shows whether it sits in a slot, who has it if
    /// not, and its reservations that are current or start within two days. The dialog closes
    /// itself after 30 seconds without a new selection.
    /// </summary>
    public class KeyStatusDialog : DialogFragment
    {
        Button mButton;
        Button mButtonNegative;

        TextView mKeyStatusStatusEditText;
        TextView mKeyStatusReservationEditText;

        Spinner mKeySpinner;

        public event EventHandler<KeyStatusDialogClose> mKeyStatusDialogClose;
        TextView mtextViewDialogKeyStatusKey;
        System.Threading.Timer _criticalOperationTimer;
        bool _criticalTimerHadFinished;
        RACSDataBase _database;

        List<long> keysIds;
        List<string> keysNames;

        /// <summary>
        /// Timeout in milliseconds for the inactivity timer. Each spinner selection restarts it.
        /// </summary>
        private int CriticalTimerTimeout = 30000;

        public KeyStatusDialog(List<string> rightNames, List<long> rightIds)
        {
            keysIds = rightIds;
            keysNames = rightNames;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.dialog_key_status, container, false);            

            // In general-purpose mode, the key label is replaced with the text_name string.
            if (ControllerStates.Instance.GeneralPurpose)
            {
                mtextViewDialogKeyStatusKey = view.FindViewById<TextView>(Resource.Id.textViewDialogKeyStatusKey);
                mtextViewDialogKeyStatusKey.Text = GetString(Resource.String.text_name);
            }

            _database = new RACSDataBase(Activity.BaseContext);

            mButton = view.FindViewById<Button>(Resource.Id.buttonDialogKeyReservationOk);
            mButtonNegative = view.FindViewById<Button>(Resource.Id.buttonDialogKeyReservationCancel);
            mKeySpinner = view.FindViewById<Spinner>(Resource.Id.spinnerDialogKeyStatusKey);
            mKeySpinner.Adapter = new ArrayAdapter<String>(Activity.BaseContext, Resource.Layout.support_simple_spinner_dropdown_item_customlayout, keysNames);
            mKeySpinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(spinner_ItemSelected);
            mKeyStatusStatusEditText = view.FindViewById<TextView>(Resource.Id.editTextDialogKeyStatusStatusResult);
            mKeyStatusReservationEditText = view.FindViewById<TextView>(Resource.Id.editTextDialogKeyStatusKeyReservation);
            mButton.Click += mButtonClick;
            mButtonNegative.Click += mButtonNegativeClick;
            Dialog.SetCanceledOnTouchOutside(false);
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);

            // The timer must be created before it is started, because StartCriticalTimer locks on
            // the timer object.
            SetupCriticalTimer();
            StartCriticalTimer();

            return view;
        }

        /// <summary>
        /// Returns the IDs of the fob's reservations that overlap the window from now to two days
        /// ahead. Range text must be exactly "yyyy.MM.dd HH:mm", or ParseExact throws.
        /// </summary>
        List<long> FobReserved(long FobId)
        {
            List<long> aReservations = new List<long>();

            DateTime now = DateTime.Now;
            // Formatting the time to the minute and parsing it back drops the seconds, so the
            // cutoff is a whole minute.
            DateTime fNow = DateTime.ParseExact(now.ToString("yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture), "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            fNow = fNow.AddDays(2);

            foreach (RACSReservationKey reservationKey in _database.DBGetReservationsByFobId(FobId))
            {
                DateTime from = DateTime.ParseExact(reservationKey.RangeFrom, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                DateTime to = DateTime.ParseExact(reservationKey.RangeTo, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);

                // A reservation is listed when its start is no later than the cutoff and it has
                // not yet ended, so one starting in 47 hours is listed and one starting in 49 is not.
                if (from <= fNow && to > now)
                {
                    aReservations.Add(reservationKey.ID);
                }
            }

            return aReservations;
        }

        /// <summary>
        /// OK stops and disposes the timer before raising the close event with true, so no later
        /// timeout can fire.
        /// </summary>
        private void mButtonClick(object sender, EventArgs e)
        {            
            StopCriticalTimer();
            _criticalOperationTimer.Dispose();
            mKeyStatusDialogClose?.Invoke(this, new KeyStatusDialogClose(true));
            
            Dismiss();
        }

        /// <summary>
        /// Cancel only dismisses. It does not stop the timer or raise the close event.
        /// </summary>
        private void mButtonNegativeClick(object sender, EventArgs e)
        {
            Dismiss();
        }

        /// <summary>
        /// Also fires for the first item when the adapter is set, so the status appears as soon as
        /// the dialog opens.
        /// </summary>
        private void spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            ResetCriticalTimer();

            Spinner spinner = (Spinner)sender;
            int nPos = mKeySpinner.SelectedItemPosition;

            // The spinner position indexes keysIds, so the two lists given to the constructor must
            // be in the same order.
            RACSAccessDoorKeyFob keyFob = _database.DBGetAccessDoorKeyFob(keysIds[nPos]);

            bool isKeyExisting = false;
            foreach(var item in ControllerStates.Instance._slots)
            {
                // A slot entry is checked only if its CDI is longer than 13 characters and does
                // not end in "/Z". The key ID is what follows the first 13 characters, with the
                // last two characters removed and leading zeros trimmed. For example, "000123AB"
                // after the prefix becomes "123", which is compared with FobValue.
                if (item.CDI.Length > 13 && !item.CDI.EndsWith("/Z"))
                {
                    var isKeyId = item.CDI.Substring(13);
                    isKeyId = isKeyId.Substring(0, isKeyId.Length - 2);
                    isKeyId = isKeyId.TrimStart(new Char[] { '0' });
                    var sisKeyId = isKeyId.ToString();
                    if (sisKeyId.Equals(keyFob.FobValue))
                    {
                        isKeyExisting = true;
                    }
                }
            }
            if (isKeyExisting)
                mKeyStatusStatusEditText.Text = GetString(Resource.String.text_isinslot) + "\r\n";
            else
            {
                RACSCredential cred = null;
                RACSUser user = null;
                // Looks for key-user entries for this fob that are not present and resolves each
                // one to a user through its credential. When several match, a later one overwrites
                // the earlier user, but only if its credential is found.
                foreach (var item in ControllerStates.Instance._KeyUser)
                {
                    if (item.KeyId == keyFob.ID)
                    {
                        if (item.Present == false)
                        {                 
                            cred = _database.DBGetCredential(item.UserId);
                            
                            if (cred != null)
                            {
                                user = _database.DBGetUser(cred.UserID);
                            }
                        }
                    }
                }                

                if (user == null)
                {
                    mKeyStatusStatusEditText.Text = GetString(Resource.String.text_isnotinslot) + "\r\n";
                }
                else
                {
                    mKeyStatusStatusEditText.Text = GetString(Resource.String.text_isnotinslot) + ": " + user.Name + "\r\n";
                }
            }

            // Each reservation ID is loaded again to show its range and user name, with an empty
            // name when the user is missing.
            var treskeys = FobReserved(keyFob.ID);
            if (treskeys.Count > 0)
            {
                mKeyStatusReservationEditText.Text = "";
                for (int i = 0; i < treskeys.Count; i++)
                {
                    RACSReservationKey reservationKeyFob = _database.DBGetReservation(treskeys[i]);
                    RACSUser uo = _database.DBGetUser(reservationKeyFob.UserId);

                    string un = "";
                    if (uo != null)
                        un = uo.Name;

                    if (i > 0)
                        mKeyStatusReservationEditText.Text += "\r\n";

                    // Only the first six reservations are written out as text.
                    if (i < 6)
                        mKeyStatusReservationEditText.Text += reservationKeyFob.RangeFrom + " - " + reservationKeyFob.RangeTo + ", \t\t " + un;
                }
            }
            else
            {
                // With no reservations in the window, the text_reservation string is shown
                // instead.
                mKeyStatusReservationEditText.Text = GetString(Resource.String.text_reservation) + "\r\n";
            }            
        }

        /// <summary>
        /// Created with no due time, so the timer does nothing until Change is called.
        /// </summary>
        private void SetupCriticalTimer()
        {
            _criticalOperationTimer = new System.Threading.Timer(new System.Threading.TimerCallback(CriticalTimerCallback));
        }
        /// <summary>
        /// Arms a single firing after CriticalTimerTimeout, with a period of -1, and clears the
        /// finished flag under the same lock the callback uses.
        /// </summary>
        private void StartCriticalTimer()
        {
            lock (_criticalOperationTimer)
            {
                _criticalOperationTimer.Change(CriticalTimerTimeout, -1);
                _criticalTimerHadFinished = false;
            }
        }
        /// <summary>
        /// Change(-1, -1) disables the timer. Setting the flag makes a callback that is already
        /// queued on a thread-pool thread return without doing anything.
        /// </summary>
        private void StopCriticalTimer()
        {
            lock (_criticalOperationTimer)
            {
                _criticalOperationTimer.Change(-1, -1);
                _criticalTimerHadFinished = true;
            }
        }
        private void ResetCriticalTimer()
        {
            StopCriticalTimer();
            StartCriticalTimer();
        }

        /// <summary>
        /// Runs on a thread-pool thread. Unless the timer was stopped, it raises the close event
        /// with true and then dismisses. An exception from Dismiss is written to the console rather
        /// than thrown.
        /// </summary>
        private void CriticalTimerCallback(object state)
        {
            lock (_criticalOperationTimer)
            {
                if (_criticalTimerHadFinished)
                {
                    return;
                }
                mKeyStatusDialogClose?.Invoke(this, new KeyStatusDialogClose(true));
                try
                {                    
                    Dismiss();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                return;
            }
        }
    }
    /// <summary>
    /// Holds the login flag and credential ID. ReturnOnly is not set by the constructor, so it
    /// starts as false.
    /// </summary>
    public class LoginState
    {
        bool _login;
        long _cred;
        bool _returnonly;

        public LoginState(bool login, long credential)
        {
            _cred = credential;
            _login = login;
        }

        public bool CurrentLoginState
        {
            get { return _login; }
            set { _login = value; }
        }

        public long LoginCredential
        {
            get { return _cred; }
            set { _cred = value; }
        }

        public bool ReturnOnly
        {
            get { return _returnonly; }
            set { _returnonly = value; }
        }
    }

        
}
