/*
 * Service screen for key slots. It lists the slots held in ControllerStates.Instance._slots and
 * shows a status dialog for each one. Its options menu opens other service screens, shows logs and
 * network details, builds a status PDF, toggles a repeating close/open test, and copies the event
 * database to and from removable storage using shell commands. A thread started in OnCreate polls
 * moveTest; while the flag is set, it queues frames on KeySlotBus.Instance and raises
 * mFrameToSend. Slow database and report work runs on the thread pool behind the shared progress
 * dialog. Back navigation saves the locked slots to preferences.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Net;
using Android.Media;
using System.Linq;
using System.Net;
using Java.Net;
using Java.IO;
using System.Threading;
using Android.Util;

using System.IO;
using System.IO.Compression;
using System.Net.Mail;
using System.Net.Sockets;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;

using Java;


using Dratara.Ma.Core.Preferences;

using EPSOcomm;

namespace keydepositor
{
    [Activity(Label = "Service Slot", Theme = "@style/MainTheme")]
    public class ServiceSlotActivity : Activity
    {
        /// <summary>
        /// Bound in OnCreate. UpdateList replaces its adapter every time the slot list must be
        /// redrawn.
        /// </summary>
        ListView mListView;
        /// <summary>
        /// Holds the locked-slot list written in OnBackPressed, and the owner and mail settings
        /// read by genStatusPdf.
        /// </summary>
        private CustomPreferences _customPreferences;

        /// <summary>
        /// Shared by ConfirmAllEvent, the updateAndromedaIds menu case and SendReport. Each pool
        /// worker dismisses whatever dialog this field holds when it finishes, so starting a second
        /// task before the first ends leaves the first dialog unreferenced.
        /// </summary>
        ProgressDialog progress;

        /// <summary>
        /// Flipped by the moveTest menu item and read by the OnCreate thread. The thread checks it
        /// only at the start of each pass, so switching it off takes effect after the current
        /// close/open cycle and its sleeps finish.
        /// </summary>
        bool moveTest = false;

        /// <summary>
        /// Paths of the TrueType fonts loaded by FontFactory.GetFont in genStatusPdf. FONT2 is used
        /// for the title and FONT for the body text.
        /// </summary>
        public static string FONT = "sdcard/pdf/FreeSans.ttf";
        public static string FONT2 = "sdcard/pdf/FreeSansBold.ttf";

        /// <summary>
        /// Set as a side effect of GetWifiIp and GetEthIp. Each stays null until an interface with
        /// a hardware address is found, and keeps its last value if a later lookup finds none.
        /// </summary>
        string macAddressWifi;
        string macAddressEth;

        /// <summary>
        /// Wires the list click and long-press context menu, creates the preferences wrapper, then
        /// starts the test-cycle thread. The thread loop has no exit condition, so the thread keeps
        /// polling after the activity is closed, and each OnCreate starts another one.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.service_activity_slot_layout);

            mListView = FindViewById<ListView>(Resource.Id.serviceslotlist);
            mListView.ItemClick += mListViewClick;
            RegisterForContextMenu(mListView);
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));

            Thread t1 = new Thread(() =>
            {
                // This initial frame is never queued; each loop below overwrites the variable
                // before it is added.
                ValnerioFrameObj toSendFrame = new ValnerioFrameObj(0, 0, 0, 0, "");

                while (true)
                {
                    // One test cycle works like this. Queue KeySlotClose for every slot, and
                    // DoorClose for every cabinet unless SHoption is set. Flag the batch and wait.
                    // Then do the same with the open commands and wait again. With 2 cabinets,
                    // each wait is 5000 * 2 = 10 000 ms, so a full cycle takes about 20 s.
                    if (moveTest)
                    {
                        foreach (KeySlot s in ControllerStates.Instance._slots)
                        {
                            toSendFrame = new ValnerioFrameObj(s.Id, s.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotClose"));
                            // When the bus reports its list as busy, this waits once for 30 ms and
                            // does not re-check. The frame is then added under the list lock
                            // either way.
                            if (KeySlotBus.Instance.mFrameToSendListLock)
                            {
                                System.Threading.Thread.Sleep(30);
                            }
                            lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(toSendFrame);
                        }
                        if (ControllerStates.Instance.SHoption == false)
                        {
                            // Cabinet i is addressed through the Const485 id arrays at index i, so
                            // NumberOfCabinet must not exceed the length of those arrays.
                            for (int i = 0; i < ControllerStates.Instance.NumberOfCabinet; i++)
                            {
                                toSendFrame = new ValnerioFrameObj(Const485.VALNERIO485MCXida[i], Const485.VALNERIO485MCXHumanida[i], 1, 0, Const485.VALNERIO485SVEnum("DoorClose"));
                                if (KeySlotBus.Instance.mFrameToSendListLock)
                                {
                                    System.Threading.Thread.Sleep(30);
                                }
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(toSendFrame);
                            }
                        }

                        // Tells KeySlotBus that a batch is queued. The frames are only added to
                        // the list above; setting this flag is what releases them.
                        KeySlotBus.Instance.mFrameToSend = true;

                        // The wait scales with the cabinet count: one cabinet waits 5 s and three
                        // cabinets wait 15 s before the opposite command is sent.
                        System.Threading.Thread.Sleep(5000 * ControllerStates.Instance.NumberOfCabinet);

                        foreach (KeySlot s in ControllerStates.Instance._slots)
                        {
                            toSendFrame = new ValnerioFrameObj(s.Id, s.HumanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotOpen"));
                            if (KeySlotBus.Instance.mFrameToSendListLock)
                            {
                                System.Threading.Thread.Sleep(30);
                            }
                            lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(toSendFrame);
                        }

                        if (ControllerStates.Instance.SHoption == false)
                        {
                            for (int i = 0; i < ControllerStates.Instance.NumberOfCabinet; i++)
                            {
                                toSendFrame = new ValnerioFrameObj(Const485.VALNERIO485MCXida[i], Const485.VALNERIO485MCXHumanida[i], 1, 0, Const485.VALNERIO485SVEnum("DoorOpen"));
                                if (KeySlotBus.Instance.mFrameToSendListLock)
                                {
                                    System.Threading.Thread.Sleep(30);
                                }
                                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(toSendFrame);
                            }
                        }

                        KeySlotBus.Instance.mFrameToSend = true;

                        System.Threading.Thread.Sleep(5000 * ControllerStates.Instance.NumberOfCabinet);
                    }
                    else
                    {
                        // Idle poll. After moveTest is switched on, the first cycle starts within
                        // about 5 s.
                        System.Threading.Thread.Sleep(5000);
                    }
                }
            });
            t1.Start();
        }       

        /// <summary>
        /// Rebuilds the list on every return to the screen, so slot changes made in other
        /// activities or dialogs are shown.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateList();
        }

        /// <summary>
        /// Uses the clicked item's id as an index into _slots, so it relies on SlotListAdapter
        /// reporting the row position as the id. "Enabled" is shown as the negation of Lock.
        /// </summary>
        private void mListViewClick(Object sender, AdapterView.ItemClickEventArgs e)
        {
            Android.Util.Log.Debug("#########", "mListViewClick id " + e.Id);
            List<KeySlot> s = ControllerStates.Instance._slots;
            int pos = (int)e.Id;

            var msg = "Slot: \r\n\t\t\t" + s[pos].HumanId
                + "\r\nConnected:\r\n\t\t\t" + s[pos].Communication.ToString()
                + "\r\nEnabled:\r\n\t\t\t" + (!s[pos].Lock).ToString()
                + "\r\nLatch:\r\n\t\t\t" + s[pos].LatchState.ToString()
                + "\r\nLock:\r\n\t\t\t" + s[pos].Lock.ToString()
                + "\r\nGreen:\r\n\t\t\t" + s[pos].LedGreen.ToString()
                + "\r\nRed:\r\n\t\t\t" + s[pos].LedRed.ToString()
                + "\r\n";

            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog2(msg);
            dialog.Show(transaction, "tad");

        }

        
        /// <summary>
        /// Shows a non-cancelable progress dialog and runs the database confirm on a pool thread,
        /// so the UI stays responsive.
        /// </summary>
        private void ConfirmAllEvent()
        {
            progress = Android.App.ProgressDialog.Show(this, GetString(Resource.String.pleasewait), GetString(Resource.String.waitfordatabase), false);
            System.Threading.ThreadPool.QueueUserWorkItem(o => conf());
        }

        /// <summary>
        /// Runs on a pool thread. The dialog is dismissed through RunOnUiThread because it belongs
        /// to the UI thread.
        /// </summary>
        private void conf()
        {
            RACSEventDataBase.Instance.EDBConfirmAll();
            RunOnUiThread(() => {
                                    progress.Dismiss();
                                });
        }


        /// <summary>
        /// Runs on the UI thread, straight from the menu handler, so its toasts are shown directly.
        /// Nothing happens when the event database file is missing from FilesDir. The copy to the
        /// USB disk is tried first, with a 14-digit local timestamp in the target name. The copy to
        /// /sdcard is the fallback. The failure toast appears only when both attempts fail.
        /// </summary>
        private void ExportEvent()
        {
            string edbName = RACSEventDataBaseModifier.GetName(RACSEventDataBaseModifierCode.eventdatabasename);
            string eventpath = Path.Combine(Android.App.Application.Context.FilesDir.Path, edbName);
            if (System.IO.File.Exists(eventpath))
            {
                bool intExportDone = false;
                bool extExportDone = false;
                try
                {
                    // All three child streams are closed because no output is read. WaitFor
                    // returns the exit status of cp. A nonzero status throws into the empty catch,
                    // which leaves intExportDone false and triggers the /sdcard fallback.
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("cp /data/data/pl.dratara.keydepositor/files/RACSEvent.db /storage/usbdisk/RACSEvent_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db" + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                        if (cmd.WaitFor() != 0)
                            throw new Exception();
                    }
                    // chmod 660 gives owner and group read/write access to the source database.
                    // This process is not awaited, and its result does not affect success.
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACSEvent.db " + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                    }

                    intExportDone = true;

                    Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.exportedevent), ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                    toast.Show();
                }
                catch (Exception e)
                {

                }

                // Reached when the USB copy failed, or when an exception was thrown anywhere in
                // the first block, including the toast.
                if (!intExportDone)
                {
                    try
                    {
                        // Unlike the USB branch, this never calls WaitFor. The export counts as
                        // done as soon as the commands start, whatever their exit status.
                        using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("cp /data/data/pl.dratara.keydepositor/files/RACSEvent.db /sdcard/RACSEvent_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db" + "\n"))
                        {
                            cmd.InputStream.Close();
                            cmd.OutputStream.Close();
                            cmd.ErrorStream.Close();
                        }
                        using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACSEvent.db " + "\n"))
                        {
                            cmd.InputStream.Close();
                            cmd.OutputStream.Close();
                            cmd.ErrorStream.Close();
                        }
                        extExportDone = true;

                        Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.exportedevent2), ToastLength.Long);
                        toast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                        toast.Show();
                    }
                    catch (Exception e)
                    {
              
                    }
                }
                // Both flags are false only when each branch threw before setting its flag.
                if (!intExportDone && !extExportDone)
                {
                    Toast failToast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.exportfailed), ToastLength.Long);
                    failToast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                    failToast.Show();
                }
            }
        }

       /// <summary>
       /// Copies RACSEvent.db from the USB disk, or failing that from /sdcard, over the app's event
       /// database. Only one source is used: USB wins when both exist. None of the shell commands
       /// is awaited, so the success toast means the commands were started, not that the copy
       /// finished.
       /// </summary>
       private void ImportEvent()
       {
            string dbName = RACSDataBaseModifier.GetName(RACSBaseModifierCode.databasename);
            string basepath = Path.Combine(Android.App.Application.Context.FilesDir.Path, dbName);
            string pathUsb = "/storage/usbdisk/RACSEvent.db";
            string pathInt = "/sdcard/RACSEvent.db";
            // This checks the file named by RACSBaseModifierCode.databasename, and that result
            // gates whether RACSEvent.db is removed before the copy.
            bool exist = System.IO.File.Exists(basepath);

            // With no file in either place, the user gets a toast and the local database is left
            // untouched.
            if (!System.IO.File.Exists(pathUsb) && !System.IO.File.Exists(pathInt))
            {
                RunOnUiThread(() => {
                    Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.noeventandromeda), ToastLength.Long);
                    toast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                    toast.Show();
                });
                return;
            }

            if (System.IO.File.Exists(pathUsb))
            {
                if (exist)
                {
                    try
                    {
                        // Removes the existing event database before cp writes the imported one.
                        using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("rm /data/data/pl.dratara.keydepositor/files/RACSEvent.db" + "\n")){
                             cmd.InputStream.Close();
                             cmd.OutputStream.Close();
                             cmd.ErrorStream.Close();
                        }
                    }
                    catch (Exception e)
                    {
           
                    }
                }
                try
                {
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("cp /storage/usbdisk/RACSEvent.db /data/data/pl.dratara.keydepositor/files/RACSEvent.db" + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                    }
                    // Same 660 mode as export: owner and group can read and write the imported
                    // file.
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACSEvent.db " + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                    }

                    RunOnUiThread(() => {
                        Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.importedevent), ToastLength.Long);
                        toast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                        toast.Show();
                    });
                }
                catch (Exception e)
                {
                   
                }
            }
            else if (System.IO.File.Exists(pathInt))
            {
                if (exist)
                {
                    try
                    {
                        using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("rm /data/data/pl.dratara.keydepositor/files/RACSEvent.db" + "\n"))
                        {
                            cmd.InputStream.Close();
                            cmd.OutputStream.Close();
                            cmd.ErrorStream.Close();
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
                try
                {
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("cp /sdcard/RACSEvent.db /data/data/pl.dratara.keydepositor/files/RACSEvent.db" + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                    }
                    using (Java.Lang.Process cmd = Java.Lang.Runtime.GetRuntime().Exec("chmod 660 /data/data/pl.dratara.keydepositor/files/RACSEvent.db " + "\n"))
                    {
                        cmd.InputStream.Close();
                        cmd.OutputStream.Close();
                        cmd.ErrorStream.Close();
                    }

                    RunOnUiThread(() => {
                        Toast toast = Toast.MakeText(LoginActivity.apcontext, GetString(Resource.String.importedevent2), ToastLength.Long);
                        toast.View.SetBackgroundResource(Resource.Drawable.greentoast);
                        toast.Show();
                    });
                }
                catch (Exception e)
                {
         
                }
            }
       }


        /// <summary>
        /// Joins the StrictValnerioLog entries with newlines. It saves them to a timestamped
        /// EPSOlog_ text file under the external Log folder, then shows the same text in a
        /// cancelable dialog. An empty log gives an empty file and an empty dialog.
        /// </summary>
        private void VALNERIOLogDialog()
        {
            String content = "";
            // Iterates over a snapshot copy, not the live ControllerStates list.
            List<string> templist = new List<string>(ControllerStates.Instance.StrictValnerioLog);
            foreach (var o in templist)
                content += o + "\n";


            string path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.ToString(), "Log");
  
            string fileName = "EPSOlog_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";

            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            // CreateDirectory returns the DirectoryInfo whether or not the folder already exists,
            // so FullName gives the absolute target folder here. WriteAllText replaces any file
            // with the same name, which happens when two saves fall in the same second.
            System.IO.File.WriteAllText(Path.Combine(Directory.CreateDirectory(path).FullName, fileName), content);

            var dlg = new Android.App.AlertDialog.Builder(this);
            dlg.SetMessage(content);
            dlg.SetCancelable(true);
            dlg.SetTitle(GetString(Resource.String.servicelog));
            dlg.SetPositiveButton(GetString(Resource.String.close), (object sender, DialogClickEventArgs e) =>
            { });
            dlg.Show();
        }

        /// <summary>
        /// Shows a snapshot of the MQTT message log in a dialog, without writing a file.
        /// </summary>
        private void LogMQTTDialog()
        {
            String content = "";

            List<string> templist = new List<string>(ControllerStates.Instance.MQTTLOG);

            foreach (var o in templist)
                content += o + "\n";
            var dlg = new Android.App.AlertDialog.Builder(this);
            dlg.SetMessage(content);
            dlg.SetCancelable(true);
            dlg.SetTitle(GetString(Resource.String.servicelog));
            dlg.SetPositiveButton(GetString(Resource.String.close), (object sender, DialogClickEventArgs e) =>
            { });
            // The negative and neutral buttons have no handler body. Like the positive button,
            // pressing them only closes the dialog.
            dlg.SetNegativeButton("______________________________________", (object sender, DialogClickEventArgs e) =>
            { });
            dlg.SetNeutralButton("______________________________________", (object sender, DialogClickEventArgs e) =>
            { });
            dlg.Show();
        }

        private void ServiceLog()
        {
            // The log screen itself lives in ServiceLogActivity. This method only starts that
            // activity.
            StartActivity(typeof(ServiceLogActivity));
        }

        private void SelfTestDialog()
        {
            // ToLongTimeString shows only the time of day of LastCDIAnswer, not the date.
            var msg = "IP conflict: " + ControllerStates.Instance.IPconflict.ToString() + "\r\nLast CDI: " + ControllerStates.Instance.LastCDIAnswer.ToLongTimeString();

            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog2(msg);
            dialog.Show(transaction, "tad");
        }

        private void ServiceMQTTDialog()
        {
            // C# evaluates the concatenation left to right. GetWifiIp and GetEthIp therefore run
            // before macAddressWifi and macAddressEth are read, so the MAC values shown come from
            // this same lookup.
            var msg = "Connected: \r\n\t\t\t" + ControllerStates.Instance.MQTTconnected.ToString() + "\r\n"
                + "IP WiFi: \r\n\t\t\t" + GetWifiIp() + "\r\n"
                + "MAC WiFi: \r\n\t\t\t" + macAddressWifi + "\r\n"
                + "IP Ethernet: \r\n\t\t\t" + GetEthIp() + "\r\n"
                + "MAC ETH: \r\n\t\t\t" + macAddressEth + "\r\n";

            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            var dialog = new GeneralDialog2(msg);
            dialog.Show(transaction, "tad");
        }

        /// <summary>
        /// Returns the last address of the last "wlan" interface visited, or the text "null" when
        /// none is found. Java's InetAddress.toString gives "hostname/literal" form, so the result
        /// often starts with "/". The result can be an IPv6 address if that happens to be listed
        /// last.
        /// </summary>
        private String GetWifiIp()
        {
            string ip = "null";
            List<NetworkInterface> interfaces = new List<NetworkInterface>();
            try
            {
                var networkInterfaceEnumeration = NetworkInterface.NetworkInterfaces;
                // The do/while calls NextElement before testing HasMoreElements. An empty
                // enumeration throws on the first call; the empty catch leaves the list empty, and
                // "null" is returned.
                do
                {
                    interfaces.Add(networkInterfaceEnumeration.NextElement() as Java.Net.NetworkInterface);
                } while (networkInterfaceEnumeration.HasMoreElements);
            }
            catch (Exception)
            {

            }

            // Matches any interface name containing "wlan", so wlan0 and wlan1 both qualify. They
            // are visited in enumeration order.
            interfaces = interfaces.Where(n => n.Name.Contains("wlan")).ToList();

            foreach (var networkInterface in interfaces)
            {
             
                List<InetAddress> addresses = new List<InetAddress>();
                try
                {
                    var inetAddressEnumeration = networkInterface.InetAddresses;
                    do
                    {
                        addresses.Add(inetAddressEnumeration.NextElement() as Java.Net.InetAddress);
                        // Overwritten for each address, so only the last one enumerated is kept.
                        ip = addresses.Last().ToString();
                    } while (inetAddressEnumeration.HasMoreElements);
                }
                catch (Exception)
                {

                }


                // GetHardwareAddress can return null, for example for a loopback interface. The
                // empty-array fallback then leaves sb empty, and the search moves on to the next
                // interface.
                var mac = networkInterface.GetHardwareAddress();
                var sb = new System.Text.StringBuilder();
                foreach (var b in mac ?? new byte[0])
                {
                    // Each byte becomes two lowercase hex digits followed by a colon. The bytes 0A
                    // 1B give "0a:1b:", and TrimEnd turns that into "0a:1b".
                    sb.AppendFormat("{0:x2}", b);
                    sb.Append(':');
                }
                if (sb.Length != 0)
                {
                    this.macAddressWifi = sb.ToString().TrimEnd(':');
                    // Stops at the first wlan interface that has a MAC, so the returned ip and
                    // macAddressWifi come from that same interface.
                    break; // Exit foreach
                }
            }
            return ip;
        }

        /// <summary>
        /// Same lookup as GetWifiIp, filtered to interface names containing "eth", and it fills
        /// macAddressEth.
        /// </summary>
        private String GetEthIp()
        {
            string ip = "null";
            List<NetworkInterface> interfaces = new List<NetworkInterface>();
            try
            {
                var networkInterfaceEnumeration = NetworkInterface.NetworkInterfaces;
                do
                {
                    interfaces.Add(networkInterfaceEnumeration.NextElement() as Java.Net.NetworkInterface);
                } while (networkInterfaceEnumeration.HasMoreElements);
            }
            catch (Exception)
            {

            }

            interfaces = interfaces.Where(n => n.Name.Contains("eth")).ToList();
            foreach (var networkInterface in interfaces)
            {

                List<InetAddress> addresses = new List<InetAddress>();

                try
                {
                    var inetAddressEnumeration = networkInterface.InetAddresses;
                    do
                    {
                        addresses.Add(inetAddressEnumeration.NextElement() as Java.Net.InetAddress);
                        ip = addresses.Last().ToString();
                    } while (inetAddressEnumeration.HasMoreElements);
                }
                catch (Exception)
                {

                }
                try
                {
                    var mac = networkInterface.GetHardwareAddress();
                    var sb = new System.Text.StringBuilder();
                    // Here a null hardware address throws inside the try. The exception is written
                    // to the console, and the loop continues with the next eth interface.
                    foreach (var b in mac)
                    {
                        sb.AppendFormat("{0:x2}", b);
                        sb.Append(':');
                    }
                    if (sb.Length != 0)
                    {
                        this.macAddressEth = sb.ToString().TrimEnd(':');
                        break; // Exit foreach
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.ToString());
                }
            }
            return ip;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.serviceslotactivitymenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Menu item ids are the indexes 0, 1, … of the serviceslotlist string array.
            // OnContextItemSelected relies on this: 0 toggles the slot's Lock and 1 opens the
            // drive dialog.
            if (v.Id == Resource.Id.serviceslotlist)
            {
                AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)menuInfo;
                String[] menuItems = Resources.GetStringArray(Resource.Array.serviceslotlist);
                for (int i = 0; i < menuItems.Length; i++)
                {
                    menu.Add(0, i, i, menuItems[i]);
                }
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // info.Position is the long-pressed row, which serves as the index into _slots.
            AdapterView.AdapterContextMenuInfo info = (AdapterView.AdapterContextMenuInfo)item.MenuInfo;
            int menuItemIndex = item.ItemId;
            switch (menuItemIndex)
            {
                case 0:
                    DisEna(info.Position);
                    break;
                case 1:
                    DialogDrive(info.Position);
                    break;
            }
            // Returns true for every item, including indexes beyond 1, which do nothing.
            return true;
        }

        /// <summary>
        /// Saves the HumanId of each locked slot as a semicolon-separated string before the
        /// activity closes. Locked slots 3 and 7 give "3;7", and no locked slots give "". The Home
        /// menu item also goes through here, so both exits save the list.
        /// </summary>
        public override void OnBackPressed()
        {
            string lockedSlotList="";
            foreach (KeySlot s in ControllerStates.Instance._slots)
            {
                if (s.Lock)
                {
                    lockedSlotList += s.HumanId.ToString()+";";
                }
            }
            if (lockedSlotList.EndsWith(";"))
            {
                // Drops the one trailing separator added after the last id.
                lockedSlotList = lockedSlotList.Substring(0, lockedSlotList.Length - 1);
            }
            _customPreferences.LockedSlotList = lockedSlotList;
            base.OnBackPressed();
        }

        /// <summary>
        /// Opens the manual control dialog for the chosen slot, passing both its bus Id and its
        /// HumanId.
        /// </summary>
        private void DialogDrive(int pos)
        {
            KeySlot s = ControllerStates.Instance._slots[pos];
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            var dialog = new SlotControlDialog(s.Id, s.HumanId);
            dialog.Show(transaction, "tad");
        }

        /// <summary>
        /// Toggles Lock on the shared slot object. Only locking also reports the HumanId to
        /// KeySlotBus.AddLocked; unlocking only clears the flag. The list is rebuilt so the row
        /// shows the change.
        /// </summary>
        private void DisEna(int pos)
        {
            KeySlot s = ControllerStates.Instance._slots[pos];
            if (s.Lock == true)
            {
                s.Lock = false;
            }
            else
            {
                s.Lock = true;
                KeySlotBus.Instance.AddLocked(ControllerStates.Instance._slots[pos].HumanId);
            }
            UpdateList();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Every case below falls through to base.OnOptionsItemSelected, whose return value
            // decides the result.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
               
                    break;
                case (Resource.Id.mainslotconfig):
                    StartActivity(typeof(ServiceActivity));
                    break;
                case (Resource.Id.action_sendhtmlServiceSlot):
                    SendReport();
                    break;
                case (Resource.Id.action_serviceSettings):
                    StartActivity(typeof(keydepositor.Activities.ServiceSettingsActivity));
                    break;
                case (Resource.Id.action_serviceCabinet):
                    StartActivity(typeof(keydepositor.Activities.ServiceCabinetActivity));
                    break;
                case (Resource.Id.action_Statistics):
                    StartActivity(typeof(ServiceStatisticActivity));
                    break;
                case (Resource.Id.action_SelfTest):
                    SelfTestDialog();
                    break;
                case (Resource.Id.moveTest):
                    // The OnCreate thread picks up the change on its next pass; this handler does
                    // not wait for it.
                    moveTest = !moveTest;
                    break;
                case (Resource.Id.serviceslotconfigslot):
                    StartActivity(typeof(ServiceSlotConfigActivity));
                    break;
                case (Resource.Id.serviceMQTT):
                    ServiceMQTTDialog();
                    break;
                case (Resource.Id.servicelog):
                    ServiceLog();
                    break;
                case (Resource.Id.mqttmessagelog):
                    LogMQTTDialog();
                    break;
                case (Resource.Id.EPSOprotolog):
                    VALNERIOLogDialog();
                    break;
                case (Resource.Id.reconnectMQTT):
                    // Only raises the flag. The reconnect itself is left to whichever code reads
                    // MQTTreconnect.
                    ControllerStates.Instance.MQTTreconnect = true;
                    break;
                case (Resource.Id.confirmAllToUpload):
                    ConfirmAllEvent();
                    break;
                case (Resource.Id.updateAndromedaIds):
                    // Same pattern as ConfirmAllEvent: a non-cancelable progress dialog, with upd
                    // running on the thread pool.
                    progress = ProgressDialog.Show(this, GetString(Resource.String.pleasewait), GetString(Resource.String.waitfordatabase), false);
                    System.Threading.ThreadPool.QueueUserWorkItem(o => upd());
                    break;
                case (Resource.Id.importevent):
                    ImportEvent();
                    break;
                case (Resource.Id.exportevent):
                    ExportEvent();
                    break;
              }
                return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Pool-thread worker for the updateAndromedaIds item. It dismisses the shared progress
        /// dialog on the UI thread when done.
        /// </summary>
        private void upd()
        {
            RACSEventDataBase.Instance.EBUpdateCabinetToInt();
            RunOnUiThread(() => {
                progress.Dismiss();
            });
        }

        /// <summary>
        /// Builds a new adapter over the live _slots list each time, so the rows reflect the slot
        /// objects' current field values.
        /// </summary>
        void UpdateList()
        {
            SlotListAdapter mListAdapter = new SlotListAdapter(this, ControllerStates.Instance._slots);
            mListView.Adapter = mListAdapter;
            mListView.ChoiceMode = ChoiceMode.None;
        }

        /// <summary>
        /// The PDF build, file copy and mail hand-off all happen off the UI thread in genStatusPdf,
        /// which also dismisses this dialog.
        /// </summary>
        private void SendReport()
        {
            progress = ProgressDialog.Show(this, GetString(Resource.String.pleasewait), GetString(Resource.String.waitfordatabase), false);
            System.Threading.ThreadPool.QueueUserWorkItem(o => genStatusPdf());
        }

        /// <summary>
        /// Runs on a pool thread. It writes an A4 status PDF into the KeyReport folder on external
        /// storage: title, owner, then one block per slot. It then copies the file to the USB disk
        /// if possible and mails it from a separate thread.
        /// </summary>
        void genStatusPdf()
        {
            string directory = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "KeyReport").ToString();
            String datetime = DateTime.Now.ToString("yyyyMMdd HHmmss");
            String filename = "status " + datetime + ".pdf";
            // The format string contains no ':' or '/', so these two Replace calls change the name
            // only if the format is edited to include them.
            filename = filename.Replace(":", string.Empty);
            filename = filename.Replace("/", string.Empty);
            string pdfPath = Path.Combine(directory, filename);

            // A report from the same second has the same name and is deleted, so the FileStream
            // below starts from an empty file.
            if (System.IO.File.Exists(pdfPath))
                System.IO.File.Delete(pdfPath);
            if (!System.IO.Directory.Exists(directory))
                System.IO.Directory.CreateDirectory(directory);

            // Runs on the folder before the new report exists in it.
            Utils.leave10ReportFiles(directory);

            FileStream fs = new FileStream(pdfPath, FileMode.Create);
            // Margins are in points: 25 left and right, 30 top and bottom.
            Document document = new Document(PageSize.A4, 25, 25, 30, 30);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            document.Open();

            // Cp1250 encoding with embedding on, so the font is stored in the PDF. Alignment 1
            // centres the title.
            iTextSharp.text.Font f1 = FontFactory.GetFont(FONT2, "Cp1250", true);
            f1.Size = 24;
            Paragraph t1 = new Paragraph("Status", f1);
            t1.Alignment = 1;
            document.Add(t1);
            // A paragraph holding a single space and a LineSeparator draws a horizontal rule
            // between sections.
            Paragraph emptyLine3;
            emptyLine3 = new Paragraph(" ");
            LineSeparator line3 = new LineSeparator();
            emptyLine3.Add(line3);
            document.Add(emptyLine3);
            string textt = "";

            RACSDataBase databaserunner = new RACSDataBase(this);

            textt = _customPreferences.PrefOwner + "\n\n";
            iTextSharp.text.Font f3 = FontFactory.GetFont(FONT, "Cp1250", true);
            document.Add(new Paragraph(textt, f3));
            emptyLine3 = new Paragraph(" ");
            line3 = new LineSeparator();
            emptyLine3.Add(line3);
            document.Add(emptyLine3);

            foreach(KeySlot s in ControllerStates.Instance._slots)
            {
                // One text block per slot, in _slots order, with each value produced by ToString.
                textt = s.HumanId + "\nConnected:\n" + s.Communication.ToString() + "\nEnabled: " + s.Lock.ToString()
                    + "\nLatch: " + s.LatchState.ToString() + "\nLock: " + s.Lock.ToString()
                    + "\nLED green: " + s.LedGreen.ToString() + "\nLED red: " + s.LedRed.ToString();
            
                f3 = FontFactory.GetFont(FONT, "Cp1250", true);
                document.Add(new Paragraph(textt, f3));
                emptyLine3 = new Paragraph(" ");
                line3 = new LineSeparator();
                emptyLine3.Add(line3);
                document.Add(emptyLine3);
            }
            // The document is closed first so iText can flush the content, then the writer and
            // file stream are closed.
            document.Close();
            writer.Close();
            fs.Close();

            try
            {
                // File.Copy does not overwrite. A missing USB disk or an existing file of the same
                // name throws, and the empty catch ignores it, so the report stays only in
                // KeyReport.
                System.IO.File.Copy(System.IO.Path.Combine(directory, filename), System.IO.Path.Combine("/storage/usbdisk", filename));
            }
            catch { }
            
            // The mail is sent from its own thread, so the progress dialog closes without waiting
            // on SMTP. Any failure, such as a missing address, a bad port or a rejected login, is
            // silently ignored.
            Thread thread2 = new Thread(delegate ()
            {
            
                try
                {
                    var mail = new MailMessage(_customPreferences.PrefEmailAddress, _customPreferences.PrefEmailAddressTo1);
                    var client = new SmtpClient
                    {
                        Port = _customPreferences.PrefEmailPort,
                        Host = _customPreferences.PrefEmailHost,
                        Credentials = new NetworkCredential(_customPreferences.PrefEmailLogin, _customPreferences.PrefEmailPass),
                        EnableSsl = _customPreferences.PrefEmailSSL,
                    };
                    mail.Subject = "Status report";
                    mail.Body = "status report";
                    mail.Attachments.Add(new Attachment(System.IO.Path.Combine(directory, filename)));
                    client.Send(mail);
                }
                catch
                { }
            });
            thread2.Start();

            // Back on the UI thread, this refreshes the list and closes the progress dialog opened
            // by SendReport.
            RunOnUiThread(() => {
                UpdateList();
                progress.Dismiss();
            });
        }

    }
}
