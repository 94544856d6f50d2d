/*
 * Shows, for each key slot, how many locally stored events fall between two user-chosen times. The
 * From and To fields are filled through a date picker followed by a time picker. The filter button
 * shows a progress dialog and moves the work to a thread-pool thread. That worker checks both
 * texts, queries the event store once per slot, and hands the finished lines back to the UI
 * thread, which binds them to the list and closes the dialog. The progress field is shared between
 * the button handler and the worker, and it is assigned before the work item is queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Runtime;
using keydepositor.Controller;
using keydepositor.Config;
using System.Security.Cryptography;
using Android.Util;
using Android.Graphics;
using Android.Text;
using Android.Views;
using iTextSharp.text.pdf;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Threading;
using Android.Content.PM;

namespace keydepositor
{
    [Activity(Label = "Service Statistic")]
    public class ServiceStatisticActivity : Activity
    {
        private ListView _mListView;
        /// <summary>
        /// Holds the event list of the last slot queried. Each pass of the loop in Load overwrites
        /// it, and only its count is used.
        /// </summary>
        private List<RACSEvent> MainList;
        /// <summary>
        /// One display line per slot. Every Load call rebuilds it from scratch, and UpdateList
        /// reads it.
        /// </summary>
        private List<string> StatisticList = new List<string>();
        private BaseUserInterface _ui;
        private EditText _EditTextFrom, _EditTextTo;
        private Button _ButtonFilter;
        ProgressDialog progress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.slot_statistic);
            _ui = new BaseUserInterface();
            _EditTextFrom = (EditText)FindViewById(Resource.Id.EditTextFrom);
            _EditTextTo = (EditText)FindViewById(Resource.Id.EditTextTo);
            _ButtonFilter = (Button)FindViewById(Resource.Id.ButtonFilter);
            _mListView = (ListView)FindViewById(Resource.Id.statistic_list);
            _EditTextFrom.Click += mFromClick;
            _EditTextTo.Click += mToClick;
            _ButtonFilter.Click += mButtonFilterClick;
        }

        private void mFromClick(object sender, EventArgs e)
        {
            // The time picker opens only from inside the date callback, so the field ends up as
            // the date, a space, then the time. Load parses this exact text, so it must match the
            // "yyyy.MM.dd HH:mm" shape or the filter stops without loading.
            var datepicker = DatePickerFragment.NewInstance(delegate (string date)
           {
               _EditTextFrom.Text = date;
               var timepicker = TimePickerFragment.NewInstance(delegate (string time)
              {
                  _EditTextFrom.Text += " " + time;
              }, null);
               timepicker.Show(FragmentManager, TimePickerFragment.TAG);
           });

            datepicker.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void mToClick(object sender, EventArgs e)
        {
            // Same two-step picking as the From field, written into the To field.
            var datepicker = DatePickerFragment.NewInstance(delegate (string date)
            {
                _EditTextTo.Text = date;
                var timepicker = TimePickerFragment.NewInstance(delegate (string time)
               {
                   _EditTextTo.Text += " " + time;
               }, null);
                timepicker.Show(FragmentManager, TimePickerFragment.TAG);
            });

            datepicker.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void mButtonFilterClick(object sender, EventArgs e)
        {
            // The dialog is not cancelable (last argument false), so it stays up until Load
            // dismisses it on one of its two exit paths.
            progress = ProgressDialog.Show(this, GetString(Resource.String.working), GetString(Resource.String.please_wait), false);
            ThreadPool.QueueUserWorkItem(o => Load(_EditTextFrom.Text, _EditTextTo.Text));
        }

        private void Load(string from, string to)
        {
            var dateok = false;
            DateTime DTFrom, DTTo;
            try
            {
                // Parsing only checks that both texts follow the pattern. The event query receives
                // the original strings, not these DateTime values.
                DTFrom = DateTime.ParseExact(from, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
                DTTo = DateTime.ParseExact(to, "yyyy.MM.dd HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            }
            catch
            {
                // Any parse failure, including an empty field, sets this flag. Here the flag means
                // the input was rejected and Load returns early.
                dateok = true;
            }

            if (dateok)
            {
                // Dismiss has to run on the UI thread because Load runs on a pool thread.
                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                });
                return;
            }

            StatisticList = new List<string>();
            foreach (KeySlot Slot in ControllerStates.Instance._slots)
            {
                // Slots are queried one by one. With no slots the list stays empty and the view is
                // cleared.
                MainList = RACSEventDataBase.Instance.EDBGetLocalEvents(from, to, false, Slot.HumanId.ToString());
                // Each line is the slot's HumanId, two tabs, then the event count. Slot 3 with 7
                // matching events becomes "3\t\t7".
                StatisticList.Add(Slot.HumanId.ToString() + "\t\t" + MainList.Count.ToString());
            };

            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();
            });
        }

        private void UpdateList()
        {
            // Each refresh builds a new adapter over the current StatisticList. This touches
            // views, which is why Load calls it through RunOnUiThread.
            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, StatisticList);
            _mListView.Adapter = adapter;
            _mListView.ChoiceMode = ChoiceMode.None;
        }
    }
}
