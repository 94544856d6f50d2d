/*
 * Reports, for each access-door key fob, how many seconds it was out within a date range,
 * alongside the total time since ControllerStates.Instance.StartTime. The range comes from two
 * yyyy.MM.dd text fields, which default to the last seven days and are set through
 * DatePickerFragment. Load runs on a pool thread: it validates the dates, reads the events for the
 * range and the fobs, pairs opening and closing events per fob, and then posts UpdateList to the
 * UI thread, which sorts the entries by name in natural number order. AnaliseResult and Analise
 * are cleared and rebuilt on each Load.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using keydepositor.Adapters;

namespace keydepositor.Activities
{
    [Activity(Label = "StatisticActivity")]
    public class StatisticActivity : Activity
    {
        private ListView mListView;
        private EditText _EditTextFrom;
        private EditText _EditTextTo;
        private TextView _textViewtotal;
        private Button _ButtonFilter;
        private ProgressDialog progress;
        private RACSDataBase _database;
        /// <summary>
        /// Holds every event returned for the range. Analise keeps the filtered subset, and
        /// AnaliseResult holds one StatKey per fob.
        /// </summary>
        private List<RACSEvent> MainList = new List<RACSEvent>();
        private List<RACSEvent> Analise = new List<RACSEvent>();
        private List<StatKey> AnaliseResult = new List<StatKey>();
        private string timetotal;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);
            _database = new RACSDataBase(LoginActivity.apcontext);
            SetContentView(Resource.Layout.ServiceStatictic);
            _EditTextFrom = (EditText)FindViewById(Resource.Id.s_tact_fromdate);
            _EditTextTo = (EditText)FindViewById(Resource.Id.s_tact_todate);
            _ButtonFilter = (Button)FindViewById(Resource.Id.saveBtn);
            _textViewtotal = (TextView)FindViewById(Resource.Id.service_timetotal);
            _EditTextFrom.Click += mFromClick;
            _EditTextTo.Click += mToClick;
            _ButtonFilter.Click += mButtonFilterClick;
            
            if (ControllerStates.Instance.GeneralPurpose == false)
            {
                Title = GetString(Resource.String.sTitleLockStat);
            }
            else
            {
                Title = GetString(Resource.String.sTitleLockStat2);
            }
            mListView = (ListView)FindViewById(Resource.Id.serviceKeyStatRecyclerView);

            DateTime now = DateTime.Now;
            DateTime weekAgo = now.AddDays(-7);
            // The default range is seven days back to today, in the same yyyy.MM.dd format that
            // Load parses.
            _EditTextFrom.Text = weekAgo.ToString("yyyy.MM.dd");
            _EditTextTo.Text = now.ToString("yyyy.MM.dd");
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o => Load(_EditTextFrom.Text, _EditTextTo.Text));
            // Computed once on create, formatted as days then hh:mm:ss. For example, 2 days, 3 h,
            // 4 min and 5 s gives "2d 03:04:05".
            timetotal = string.Format("{0:d\\d\\ hh\\:mm\\:ss}", DateTime.Now- ControllerStates.Instance.StartTime);
            _textViewtotal.Text = timetotal;

        }

        private void mFromClick(object sender, EventArgs e)
        {
            DatePickerFragment.NewInstance(delegate (string date) {
                _EditTextFrom.Text = date;
            }).Show(FragmentManager, DatePickerFragment.TAG);
            
        }

        private void mToClick(object sender, EventArgs e)
        {
            DatePickerFragment.NewInstance(delegate (string date) {
                _EditTextTo.Text = date;
            }).Show(FragmentManager, DatePickerFragment.TAG);
        }
        

        private void mButtonFilterClick(object sender, EventArgs e)
        {
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o => Load(_EditTextFrom.Text, _EditTextTo.Text));
        }

        private void Load(string from, string to)
        {
            AnaliseResult.Clear();
            bool ss = false;
            Analise.Clear();
            try
            {
                // Both dates are parsed only to check them. If either fails, the dialog is
                // dismissed and Load returns early, after both result lists have already been
                // cleared.
                DateTime currentDate1 = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
                DateTime currentDate2 = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            }
            catch
            {
                ss = true;
            }
            if (ss == true)
            {
                RunOnUiThread(() =>
                {
                    progress.Dismiss();
                });
                return;
            }
            DateTime fromdt = DateTime.ParseExact(from, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            DateTime todt = DateTime.ParseExact(to, "yyyy.MM.dd", CultureInfo.CurrentCulture);
            // The raw date strings are passed to the event query as typed.
            MainList = RACSEventDataBase.Instance.EDBGetAllEvents(from, to, false);
            var keys = _database.DBGetAccessDoorKeyFobs();
            foreach (var item in MainList)
            {
                // Types 8, 20 and 27 open an out period and types 9, 21 and 28 close one. Only
                // these event types are kept, and only when Credential is positive.
                if(item.Type == 8 || item.Type == 9 || item.Type == 20 || item.Type == 21 || item.Type == 27 || item.Type == 28)
                {
                    if(item.Credential > 0)
                    {
                        Analise.Add(item);
                    }                    
                }
            }
            // Every fob starts at zero, so fobs with no events still appear in the list.
            foreach (var item in keys)
            {
                AnaliseResult.Add( new StatKey(item.ID, item.Name, 0));
            }

            foreach (var item in keys)
            {

                // Tracks the date of the last opening or closing event. It starts at the current
                // time until an event sets it.
                DateTime temp = DateTime.Now;
                var evtlist = Analise.FindAll(x => x.FobId == item.ID);
                if (evtlist != null && evtlist.Count > 0)
                {
                    for (int i = 0; i < evtlist.Count; i++)
                    {
                        if (evtlist[i].Type == 8 || evtlist[i].Type == 20 || evtlist[i].Type == 27)
                        {
                            temp = evtlist[i].Date;
                        }
                        if (evtlist[i].Type == 9 || evtlist[i].Type == 21 || evtlist[i].Type == 28)
                        {
                            
                            // When a closing event comes first, the key was out from the range
                            // start, and its time is the span from the start to this closing.
                            if (i == 0)
                            {

                                // For example, if the range starts at midnight and the first event
                                // is a closing two hours later, the time is 7200 s. This assigns
                                // rather than adds.
                                TimeSpan ftemp = evtlist[i].Date - fromdt;
                                var ctemp = ftemp.TotalSeconds;
                                AnaliseResult.Where(w => w.KeyId == item.ID).ToList().ForEach(s => s.Time = (long)ctemp);

                            }
                            else
                            {

                        

                            // Adds the seconds since the previous recorded event. For example, an
                            // opening at 10:00 followed by a closing at 10:30 adds 1800.
                            TimeSpan ftemp = evtlist[i].Date - temp;
                            long div = (long)ftemp.TotalSeconds;
                            AnaliseResult.Where(w => w.KeyId == item.ID).ToList().ForEach(s => s.Time = s.Time + div);
                            }
                            temp = evtlist[i].Date;
                        }

                    }
                    // A fob not present now is counted as still out, so the time from its last
                    // event up to the current time is added. The end of the range is not used as a
                    // limit here.
                    if (keypresent(item.ID) == false)
                    {
                        TimeSpan ftemp = DateTime.Now - temp;
                        long div = (long)ftemp.TotalSeconds;
                        AnaliseResult.Where(w => w.KeyId == item.ID).ToList().ForEach(s => s.Time = s.Time + div);
                    }

                }
                else
                {
                    // With no events in the range, a present fob gets 0. An absent fob gets the
                    // whole span from midnight of the start date to midnight of the end date,
                    // which is 604800 s for the default seven days.
                    if(keypresent(item.ID) == true)
                    {
                       
                        AnaliseResult.Where(w => w.KeyId == item.ID).ToList().ForEach(s => s.Time = 0);
                    }
                    else
                    {
                        
                            TimeSpan ftemp = todt - fromdt;
                            long div = (long)ftemp.TotalSeconds;
                            AnaliseResult.Where(w => w.KeyId == item.ID).ToList().ForEach(s => s.Time = div);
                        
                    }
                   

                }

            }


            RunOnUiThread(() =>
            {
                UpdateList();
                progress.Dismiss();

            });
        }



        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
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
        /// Scans _KeyUser for this key id. If several entries match, the last one's Present value
        /// wins; with no match it returns false.
        /// </summary>
        private bool keypresent(long ID)
        {
            bool tpres = false;
            foreach(var it in ControllerStates.Instance._KeyUser)
            {
                if(it.KeyId == ID)
                {
                    tpres = it.Present;
                }
            }
            return tpres;
        }
        public static string PadNumbers(string input)
        {
            // Left-pads every digit run to 10 characters so names sort numerically. For example,
            // "Key 2" becomes "Key 0000000002" and sorts before "Key 0000000010". Runs longer than
            // 10 digits are left unchanged.
            return Regex.Replace(input, "[0-9]+", match => match.Value.PadLeft(10, '0'));
        }
        private void UpdateList()
        {
            // Replaces AnaliseResult with a new sorted list, which the new adapter then displays.
            AnaliseResult = AnaliseResult.OrderBy(x => PadNumbers(x.Name)).ToList();
            var adapter = new KeyStatAdapter(this, AnaliseResult);
            mListView.Adapter = adapter;
            mListView.SetSelection(mListView.Count);
            mListView.ChoiceMode = ChoiceMode.None;
        }
    }
}
