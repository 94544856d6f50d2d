/*
 * Service screen for sending configuration key-value pairs to selected slots. The list shows each
 * slot's HumanId with multiple selection. The program button runs Program on the thread pool
 * behind a progress dialog. Program parses the text field, collects the checked HumanIds, pauses
 * the KeySlotBus loop, sends the configuration, and then restarts the loop.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;

using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Net;

using Java.IO;


using Dratara.Ma.Core.Preferences;

using EPSOcomm;

namespace keydepositor
{
    [Activity(Label = "ServiceSlotConfigActivity")]
    public class ServiceSlotConfigActivity : Activity
    {
        private EditText _kv;
        private Button _programButton;
        ProgressDialog progress;
        private ListView mListView;
        /// <summary>
        /// HumanIds as strings, in _slots order. Program maps checked positions back through this
        /// list, so it must match what the adapter shows.
        /// </summary>
        List<String> lv = new List<String>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.service_slot_config_activity_layout);

            _kv = (EditText)FindViewById(Resource.Id.keyvalueedit);
            mListView = (ListView)FindViewById(Resource.Id.serviceusertouidlist);
            _programButton = (Button)FindViewById(Resource.Id.programbutton);
            _programButton.Click += mButtonClick;
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateList();
        }

        private void UpdateList()
        {
            List<KeySlot> s = ControllerStates.Instance._slots;
            lv = new List<String>();
            foreach (KeySlot u in s)
            {
                lv.Add(u.HumanId.ToString());
            }
            UserListAdapter mListAdapter = new UserListAdapter(this, lv);
            mListView.Adapter = mListAdapter;
            // Multiple choice lets several slots be configured with the same pairs in one run.
            mListView.ChoiceMode = ChoiceMode.Multiple;
        }

        private void mButtonClick(object sender, EventArgs e)
        {
            progress = ProgressDialog.Show(this, GetString(Resource.String.pleasewait), GetString(Resource.String.waitfordatabase), false);
            System.Threading.ThreadPool.QueueUserWorkItem(o => Program());
        }
        /// <summary>
        /// The parsed keys and values stay index-aligned, so KList[n] pairs with VList[n] when
        /// passed to ConfigureDevice.
        /// </summary>
        private void Program()
        {
            List<string> KList = new List<string>();
            List<string> VList = new List<string>();
            List<int> inuselist = new List<int>();
            string[] kvs = _kv.Text.Split(';');	//Split kv string 

            foreach (string s_kvs in kvs)
            {
                string[] kv = s_kvs.Split('=');
                // Only pieces with exactly one '=' count. For example, a=1;b;c=2=3 yields KList
                // [a] and VList [1].
                if (kv.Length == 2)
                {
                    KList.Add(kv[0]);
                    VList.Add(kv[1]);
                }
            }

            SparseBooleanArray checkedItems = mListView.CheckedItemPositions;

            if (checkedItems != null)
            {
                for (int i = 0; i < lv.Count; i++)
                {
                    if (checkedItems.Get(i))
                    {
                        try
                        {
                            // HumanId text is parsed back to int; a value that does not parse is
                            // logged and skipped.
                            inuselist.Add(int.Parse(lv[i]));
                        }
                        catch (Exception e)
                        {
                            System.Console.Write(e);
                        }
                    }
                }
            }
            // Nothing is sent when no slot is checked, but the dialog is still dismissed below.
            if (inuselist.Count > 0)
            {
                KeySlotBus.Instance.DisableLoop();

                // Waits up to 20 s, checking once a second, for the bus loop to stop. Setting i to
                // 21 ends the wait early. If the loop never stops, the configuration is sent
                // anyway after the timeout.
                for (int i = 0; i < 20; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (KeySlotBus.Instance.islooping == false)
                    {
                        i = 21;
                    }
                }
                KeySlotBus.Instance.ConfigureDevice(inuselist, KList, VList);
                // A 2 s pause after configuring before the loop resumes.
                System.Threading.Thread.Sleep(2000);
                KeySlotBus.Instance.EnableLoop();
            }
            RunOnUiThread(() => {
                                    progress.Dismiss();

                                });
        }

    }

}
