/*
 * Reassigns the bus address of a key-slot module. On start it scans the KeySlotBus and requires a
 * device reporting ValnerioHumanId 912; if none is found it shows an error and finishes. The user
 * then picks a column (1-8) and a row (1-4), and the button turns them into a target id. The
 * target is rejected if a detected device already uses it; otherwise Program configures the device
 * at 912. Both the scan and the programming pause the bus loop the same way: disable it, wait up
 * to 20 s for it to stop, run the operation, wait 2 s, then re-enable it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Widget;
using keydepositor.Controller;

namespace keydepositor.Activities
{
    [Activity(Label = "ServiceSlotReplaceActivity", Theme = "@style/MainTheme")]
    public class ServiceSlotReplaceActivity : Activity
    {
        private ProgressDialog progress;
        private Spinner _SpinnerCol;
        private Spinner _SpinnerRow;
        private Button _button;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.ServiceSlotReplace);
            _SpinnerRow = (Spinner)FindViewById(Resource.Id.service_deviceRowSpinner);
            _SpinnerCol = (Spinner)FindViewById(Resource.Id.service_deviceColSpinner);

            _button = (Button)FindViewById(Resource.Id.saveBtn);
            // The labels are one-based, while the spinner's SelectedItemId is the zero-based
            // position in these lists.
            mColumnList.Add("1");
            mColumnList.Add("2");
            mColumnList.Add("3");
            mColumnList.Add("4");
            mColumnList.Add("5");
            mColumnList.Add("6");
            mColumnList.Add("7");
            mColumnList.Add("8");
            mRowList.Add("1");
            mRowList.Add("2");
            mRowList.Add("3");
            mRowList.Add("4");

            this._SpinnerCol.Adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, mColumnList);
            this._SpinnerCol.SetSelection(0);
            this._SpinnerRow.Adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_dropdown_item, mRowList);
            this._SpinnerRow.SetSelection(0);

            _button.Click += _button_Click;
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o => ScanDevices());
        }

        private List<string> mColumnList = new List<string>();
        private List<string> mRowList = new List<string>();
        /// <summary>
        /// Filled by ScanDevices on a pool thread and read by the button handler for the
        /// duplicate-id check.
        /// </summary>
        private List<RKDdevice> detectedDevices = new List<RKDdevice>();
        private void _button_Click(object sender, EventArgs e)
        {
            // ArrayAdapter item ids are positions, so the column value is zero-based. Rows 2 and 4
            // add 8, then 100 is added, 200 for rows 3 and 4 (the module after). Column 3 in row 2
            // gives 2 + 8 + 100 = 110, column 6 in row 3 gives 205. Column 1 in row 1 gives 100.
            long column = _SpinnerCol.SelectedItemId;
            // The row is converted to one-based so it can be compared with 2, 3 and 4 below.
            long row = _SpinnerRow.SelectedItemId + 1;
            long valnerio = column;
            if (row == 2 || row == 4)
            {
                valnerio = column + 8;
            }
            valnerio = valnerio + (row > 2 ? 200 : 100);
            bool tf = false;
            // Any detected device already reporting the computed id marks it as taken.
            foreach (var item in detectedDevices)
            {
                if (item.ValnerioHumanId == valnerio)
                {
                    tf = true;
                }
            }
            // On a clash, the sAddressExist toast is shown and nothing is sent to the bus.
            if (tf)
            {
                RunOnUiThread(() =>
                {
                    Toast mt = Toast.MakeText(this, GetString(Resource.String.sAddressExist), ToastLength.Long);
                    mt.View.SetBackgroundResource(Resource.Drawable.toast);
                    mt.Show();
                    progress.Dismiss();
                });
                return;
            }
            progress = ProgressDialog.Show(this, GetString(Resource.String.sWait), GetString(Resource.String.sLoading), false);
            ThreadPool.QueueUserWorkItem(o => Program((int)valnerio));
        }

        /// <summary>
        /// Builds single-element lists, namely bus address 912, the value "101" and the new id as
        /// text, and passes them to ConfigureDevice.
        /// </summary>
        private void Program(int newid)
        {
            List<string> _Uri = new List<string>();
            _Uri.Add("101");
            List<string> n_Uri = new List<string>();
            n_Uri.Add(newid.ToString());
            List<int> _Adr = new List<int>();

            _Adr.Add(912);

            KeySlotBus.Instance.DisableLoop();
            // Sleeps one second and then checks islooping. Setting i to 21 ends the loop early.
            // After at most 20 tries the code proceeds even if the loop is still running.
            for (int i = 0; i < 20; i++)
            {
                System.Threading.Thread.Sleep(1000);
                if (KeySlotBus.Instance.islooping == false)
                {
                    i = 21;
                }
            }
            KeySlotBus.Instance.ConfigureDevice(_Adr, _Uri, n_Uri);
            // Waits two seconds after the operation before bus polling resumes.
            System.Threading.Thread.Sleep(2000);
            KeySlotBus.Instance.EnableLoop();
            RunOnUiThread(() =>
            {
                Toast mt = Toast.MakeText(this, GetString(Resource.String.sComplite), ToastLength.Long);
                mt.View.SetBackgroundResource(Resource.Drawable.toast);
                mt.Show();
                progress.Dismiss();
            });

        }


        private void ScanDevices()
        {
            KeySlotBus.Instance.DisableLoop();
            for (int i = 0; i < 20; i++)
            {
                System.Threading.Thread.Sleep(1000);
                if (KeySlotBus.Instance.islooping == false)
                {
                    i = 21;
                }
            }
            // Replaces the detected-device list with the result of this scan.
            detectedDevices = KeySlotBus.Instance.DetectDevices(true);
            System.Threading.Thread.Sleep(2000);
            KeySlotBus.Instance.EnableLoop();
            bool state = false;
            foreach (var item in detectedDevices)
            {
                if (item.ValnerioHumanId == 912)
                {
                    state = true;
                }
            }
            // Without a device at 912 there is nothing to reprogram, so an error toast is shown
            // and the activity finishes below.
            if (!state)
            {
                RunOnUiThread(() =>
                {
                    Toast mt = Toast.MakeText(this, GetString(Resource.String.sErrorDetect90), ToastLength.Long);
                    mt.View.SetBackgroundResource(Resource.Drawable.toast);
                    mt.Show();
                });
            }
            RunOnUiThread(() =>
            {

                progress.Dismiss();
                if (!state)
                {
                    Finish();
                }
            });

        }
    }
}
