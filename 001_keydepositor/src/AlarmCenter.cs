using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Util;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Threading;
using Android.Provider;

using zxing;
using keydepositor;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Dialogs.QR;
using keydepositor.Config;
using keydepositor.Controller;
using Dratara;
using Java.Lang;

namespace keydepositor
{
    //--------------------------------------------------------------------------------------------------
    // ACTIVITY
    //--------------------------------------------------------------------------------------------------

    [Activity(Label = "AlarmCenter")]
    public class AlarmCenter : Activity
    {
        public static string FONT = "sdcard/pdf/FreeSans.ttf";
        public static string FONT2 = "sdcard/pdf/FreeSansBold.ttf";
        ListView mListView;
        protected List<AlarmEvent> MainList;
        BaseUserInterface _ui;
        EditText _EditTextFrom;
        EditText _EditTextTo;
        Button _ButtonFilter;
        Button _ButtonConfirmAll;
        ProgressDialog progress;
        CheckBox _mConfirmedFilter;
        bool unconfrimed = false;

        /// <summary>
        /// Builds the filter controls and starts the first load on a worker thread. Every load path
        /// shows the progress dialog first and relies on Load to dismiss it on the UI thread.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.AlarmCenter);
            _ui = new BaseUserInterface();
            _EditTextFrom = FindViewById<EditText>(Resource.Id.editTextFrom);
            _EditTextTo = FindViewById<EditText>(Resource.Id.editTextTo);
            _ButtonFilter = FindViewById<Button>(Resource.Id.btnFilter);
            _ButtonConfirmAll = FindViewById<Button>(Resource.Id.btnConfirmAll);
            _mConfirmedFilter = FindViewById<CheckBox>(Resource.Id.checkBoxConfirmed);
            _EditTextFrom.Click += mFromClick;
            _EditTextTo.Click += mToClick;
            _ButtonFilter.Click += mButtonFilterClick;
            _ButtonConfirmAll.Click += mButtonConfirmAllClick;

            // Ticking or unticking the checkbox reloads at once with the current dates, so the
            // filter applies without pressing the filter button.
            _mConfirmedFilter.Click += (o, e) =>
            {
                progress = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                       GetString(Resource.String.dlgWaitToComplete), false);
                ThreadPool.QueueUserWorkItem(ou => Load(_EditTextFrom.Text, _EditTextTo.Text, _mConfirmedFilter.Checked));
            };

            ControllerStates.Instance.AddLog("AlarmCenter Activity on create");

            this.Title = GetString(Resource.String.menualarmtimeline);

            mListView = FindViewById<ListView>(Resource.Id.listView1);
            mListView.ItemClick += mListViewClick;

            // The default range is the last seven days up to today, written in the same yyyy.MM.dd
            // format that Load parses.
            DateTime d = DateTime.Now;
            DateTime dtolder = d.AddDays(-7);
            _EditTextFrom.Text = dtolder.ToString("yyyy.MM.dd");
            _EditTextTo.Text = d.ToString("yyyy.MM.dd");

            progress = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                       GetString(Resource.String.dlgWaitToComplete), false);

            ThreadPool.QueueUserWorkItem(o => Load(_EditTextFrom.Text, _EditTextTo.Text, _mConfirmedFilter.Checked));
        }

        private void mButtonConfirmAllClick(object sender, EventArgs e)
        {

            progress = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                       GetString(Resource.String.dlgWaitToComplete), false);

            ThreadPool.QueueUserWorkItem(o => ProceedConfirm());
        }

        // CONTROL ACTIVITY
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;

            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Runs on a worker thread. Each listed event is cleared in the database and then marked
        /// confirmed in memory, so the rebuilt list matches the stored state. Events outside the
        /// current filter are not touched.
        /// </summary>
        private void ProceedConfirm()
        {
            for (int i = 0; i < MainList.Count; i++)
            {
                AlarmDataBase.Instance.ClearAlarm(MainList[i].ID);
                MainList[i].Confirmed = true;
            }

            // The adapter and the dialog belong to the UI thread, so the work moves back there.
            RunOnUiThread(() =>
            {
                UpdateList(MainList.Count);
                progress.Dismiss();
            });
        }

        private void mListViewClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int pos = (int)e.Id;
            AlarmEvent ae = MainList[pos];
            AlarmDataBase.Instance.ClearAlarm(ae.ID);
            MainList[(int)e.Id].Confirmed = true;

            UpdateList((int)e.Id);
        }

        private void mFromClick(object sender, System.EventArgs e)
        {
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (string date)
            {
                _EditTextFrom.Text = date;
            });

            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void mToClick(object sender, System.EventArgs e)
        {
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (string date)
            {
                _EditTextTo.Text = date;
            });

            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void mButtonFilterClick(object sender, System.EventArgs e)
        {
            progress = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                       GetString(Resource.String.dlgWaitToComplete), false);
            ThreadPool.QueueUserWorkItem(o => Load(_EditTextFrom.Text, _EditTextTo.Text, _mConfirmedFilter.Checked));
        }

        /// <summary>
        /// Publishes two flags from the loaded list before leaving. AlertListUnconfirmed is true if
        /// any event is unconfirmed. AlertListPending is true only if an unconfirmed event also has
        /// Status 1. Events outside the current date range do not count toward either flag.
        /// </summary>
        public override void OnBackPressed()
        {
            bool alert = false;
            bool notalert = false;
            foreach (AlarmEvent ae in MainList)
            {
                if (ae.Confirmed == false) notalert = true;
                if (ae.Status == 1 && !ae.Confirmed)
                    alert = true;
            }

            ControllerStates.Instance.AlertListUnconfirmed = notalert;
            ControllerStates.Instance.AlertListPending = alert;
            base.OnBackPressed();
        }

        /// <summary>
        /// Both dates are parsed only to check their format; the query itself receives the raw
        /// strings. On a bad date the dialog is dismissed and the previous list stays on screen.
        /// </summary>
        private void Load(string from, string to, bool unconfrimed)
        {
            bool fail = false;

            try
            {
                DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
                DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            }
            catch
            {
                fail = true;

            }

            if (fail)
            {
                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                });
                return;
            }
            
            MainList = AlarmDataBase.Instance.GetAllEvents(from, to, unconfrimed);
            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();
            });
            
        }
        /// <summary>
        /// Selecting position Count scrolls to the end of the list.
        /// </summary>
        private void UpdateList()
        {
            AlarmListAdapter adapter = new AlarmListAdapter(this, MainList);
            mListView.Adapter = adapter;
            mListView.SetSelection(mListView.Count);
            mListView.ChoiceMode = ChoiceMode.None;
        }

        /// <summary>
        /// Keeps the view near the given row after the adapter is rebuilt.
        /// </summary>
        private void UpdateList(int selection)
        {
            AlarmListAdapter adapter = new AlarmListAdapter(this, MainList);
            mListView.Adapter = adapter;
            mListView.SetSelection(selection);
            mListView.ChoiceMode = ChoiceMode.None;
        }
    }
}
