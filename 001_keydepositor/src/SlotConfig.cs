/*
 * Lets the user pick a new LED brightness for the key slots and sends it to the hardware when
 * leaving the screen. The seek bar shows the stored level minus a fixed offset. Pressing back with
 * no change closes normally. Otherwise the level is saved, and a worker thread pauses slot bus
 * polling, sends one configuration entry per slot, resumes polling and raises a close event whose
 * handler finishes the activity.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using keydepositor.Controller;
using Dratara.Ma.Core.Preferences;
using System.Threading;
using EPSOcomm;
using Android.Content;

namespace keydepositor
{
    [Activity(Label = "SlotConfig")]
    public class SlotConfig : Activity
    {
        private SeekBar _seekBarLED;
        /// <summary>
        /// Seek bar progress is the stored level minus this value. A stored level of 50 shows as
        /// 40, and progress 60 is saved as 70.
        /// </summary>
        private int ledoffset = 10;
        private int ledcurrent = 50;
        private bool progressshow;
        private ProgressDialog progress;
        private CustomPreferences _customPreferences;


        public event EventHandler<OnCloseEvent> mHandleOnCloseEvent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.slot_config);
            Title = GetString(Resource.String.slot_settings);
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));
            _seekBarLED = (SeekBar)FindViewById(Resource.Id.Led);
            ledcurrent = _customPreferences.LedLightLevel;
            _seekBarLED.Progress = ledcurrent - ledoffset;
            // Subscribed here so the event has a handler when configslots invokes it at the end.
            mHandleOnCloseEvent += HandleOnCloseEvent;
        }

        public override void OnBackPressed()
        {
            // Unchanged progress means there is nothing to send, so normal back handling runs. In
            // the other path base.OnBackPressed is not called, and the activity closes through the
            // close event instead.
            if (_seekBarLED.Progress == (ledcurrent - ledoffset))
            {
                base.OnBackPressed();
                return;
            }

            _customPreferences.LedLightLevel = _seekBarLED.Progress + ledoffset;
            progressshow = true;
            progress = ProgressDialog.Show(this, GetString(Resource.String.working), GetString(Resource.String.please_wait), false);
            ThreadPool.QueueUserWorkItem(o => configslots());
        }

        private void configslots()
        {
            // The loop is disabled first, then checked once a second for up to 20 seconds. Setting
            // i to 21 ends the wait as soon as islooping goes false.
            KeySlotBus.Instance.DisableLoop();

            for (int i = 0; i < 20; i++)
            {
                System.Threading.Thread.Sleep(1000);
                if (!KeySlotBus.Instance.islooping)
                {
                    i = 21;
                }
            }

            var ids = new List<int>();
            var models = new List<string>();
            var values = new List<string>();
            foreach (KeySlot Slot in ControllerStates.Instance._slots)
            {
                // Only slots with HumanId below 900 are sent. The three lists are parallel, one
                // entry per slot, each carrying the same model string and the new level.
                if (Slot.HumanId < 900)
                {
                    ids.Add(Slot.HumanId);
                    models.Add("116");
                    values.Add((_seekBarLED.Progress + ledoffset).ToString());
                }
            }

            KeySlotBus.Instance.ConfigureDevice(ids, models, values);

            // Waits two seconds after configuration before polling resumes.
            System.Threading.Thread.Sleep(2000);
            KeySlotBus.Instance.EnableLoop();

            RunOnUiThread(() =>
                     {
                         progress.Dismiss();
            });

            mHandleOnCloseEvent.Invoke(this, new OnCloseEvent(true));
        }

        private void HandleOnCloseEvent(object sender, OnCloseEvent e)
        {
            Finish();
        }

    }

    /// <summary>
    /// Event data carrying one bool. SlotConfig raises it with true.
    /// </summary>
    public class OnCloseEvent : EventArgs
    {
        private bool mAddRule;

        public bool Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }
        public OnCloseEvent(bool CardCode)
        {
            Value = CardCode;
        }
    }
}
