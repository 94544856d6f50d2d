/*
 * Builds one status row per key fob and shows them in a list. Load runs on a thread-pool thread
 * and reads every fob from RACSDataBase, then sorts them by name. For each fob it decides whether
 * it sits in a slot by matching the slot readings in ControllerStates against the fob value. A fob
 * in no slot is shown as outside, with the holder's name when ControllerStates._KeyUser and the
 * credential tables lead to a user. Each row also lists the reservations FobReserved picks out,
 * and the finished list is handed to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Java.Lang;
using keydepositor.Config;
using keydepositor.Controller;
using Dratara;
using Thread = System.Threading.Thread;

using keydepositor;


namespace keydepositor
{
    //--------------------------------------------------------------------------------------------------
    // ACTIVITY
    //--------------------------------------------------------------------------------------------------

    [Activity(Label = "AllKeysStatusActivity")]
    public class AllKeysStatusActivity : Activity
    {
        public static string FONT = "sdcard/pdf/FreeSans.ttf";
        public static string FONT2 = "sdcard/pdf/FreeSansBold.ttf";
       
        List<RACSEvent> MainList = new List<RACSEvent>();
        ListView mListView;
        BaseUserInterface _ui;
        EditText _EditTextFrom;
        EditText _EditTextTo;
        Button _ButtonFilter;
        ProgressDialog progress;
        RACSDataBase _database;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ActionBar.SetDisplayHomeAsUpEnabled(true);

            _database = new RACSDataBase(this);

            SetContentView(Resource.Layout.StatusKeys);

            ControllerStates.Instance.AddLog("AllKeysStatus Activity on create");

            // Only the title depends on this flag; the same key list is built either way.
            if (!ControllerStates.Instance.GeneralPurpose)
            {
                this.Title = GetString(Resource.String.menuREADERS);
            }
            else {
                this.Title = GetString(Resource.String.menuallkeys);
            }
            mListView = FindViewById<ListView>(Resource.Id.listView1);

            progress = ProgressDialog.Show(this, GetString(Resource.String.dialogMessage),
                       GetString(Resource.String.dlgWaitToComplete), false);

            ThreadPool.QueueUserWorkItem(o => Load());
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

        private void Load()
        {
         
            List<KeyStatus> _keystatuslist = new List<KeyStatus>();
            KeyStatus ks = null;
            
            // When the database returns null the loop is skipped, and an empty list is still
            // posted, so the progress dialog is still closed.
            List < long > _AccessDoorKeyFobIds = _database.DBGetAccessDoorKeyFobIds();

            List < Fobs > fobs = new List<Fobs>();
            RACSAccessDoorKeyFob keyFob = null;

            if (_AccessDoorKeyFobIds != null)
            {
                foreach (long Id in _AccessDoorKeyFobIds)
                {
                    keyFob = _database.DBGetAccessDoorKeyFob(Id);
                    fobs.Add(new Fobs(keyFob.ID, 0, keyFob.Name, keyFob.ID, keyFob.ZoneId, keyFob.FobStatus,
                        keyFob.Accompaniment, keyFob.AuthMode, keyFob.Comment, keyFob.Group, keyFob.ExternalAuth));
                }
                // Sorting is done on the Fobs entries, so rows appear in name order rather than id
                // order.
                var listSorted = fobs.OrderBy(qx => qx.Name);
                fobs = listSorted.ToList();
                _AccessDoorKeyFobIds.Clear();

                foreach (Fobs item in fobs)
                {
                    // These are placeholder values; Id, Name, Status and Owner are all set below.
                    ks = new KeyStatus(-1, "", 0, false, "", "");
                    ks.Id = item.Id;
                    ks.Name = item.Name;

                    // FIND FOB IN SLOTS
                    RACSAccessDoorKeyFob reader = _database.DBGetAccessDoorKeyFob(item.Id);
                    bool FobinSlot = false;
                    foreach (KeySlot ks1 in ControllerStates.Instance._slots)
                    {
                        // A slot reading is used only when it is longer than 13 characters and
                        // does not end in "/Z". The fob value is the text after the first 13
                        // characters, minus its last two characters and any leading zeros: a tail
                        // of "000123AB" gives "123". The loop does not stop at a match, and any
                        // matching slot sets the flag.
                        if (ks1.CDI.Length > 13 && !ks1.CDI.EndsWith("/Z"))
                        {
                            string fobValue = ks1.CDI.Substring(13);
                            fobValue = fobValue.Substring(0, fobValue.Length - 2);
							fobValue = fobValue.TrimStart('0');

                            if (fobValue.Equals(reader.FobValue))
                            {
                                FobinSlot = true;
                            }
                        }
                    }
                    // Owner is multi-line text: a heading line followed by one tab-indented status
                    // line.
                    ks.Owner = GetString(Resource.String.helpstatus) + "\n";
                    if (FobinSlot)
                    {
                        // Status 1 marks a fob found in a slot, and 2 one found in no slot.
                        ks.Status = 1;
                        ks.Owner = ks.Owner + "\t" + GetString(Resource.String.helpstatusinslot) + "\n";
                    }
                    else
                    {
                        ks.Status = 2;
                        RACSCredential credential = null;
                        RACSUser user = null;
                        //search user
                        foreach (KeyUser ku in ControllerStates.Instance._KeyUser)
                        {
                            if (ku.KeyId == reader.ID)
                            {
                                if (!ku.Present)
                                {
                                    credential = _database.DBGetCredential(ku.UserId);
                                    if (credential != null)
                                    {
                                        user = _database.DBGetUser(credential.UserID);
                                    }
                                }
                            }
                        }
                        // With no user found, the row still says the key is outside, just without
                        // a name.
                        if (user == null)
                        {
                            ks.Owner = ks.Owner + "\t" + GetString(Resource.String.helpstatusoutsideabs) + "\n";
                        }
                        else
                        {
                            ks.Owner = ks.Owner + "\t" + GetString(Resource.String.helpstatusoutsideabs) + ": " + user.Name + "\n";
                        }
                    }

                    // RESERVATIONS
                    ks.ReservationList = GetString(Resource.String.helpkeyreservationlist) + "\n";

                    // Includes every reservation that starts within two days and has not ended,
                    // including ones that have already started.
                    List<long> reserved = FobReserved(reader.ID);

                    // Every reserved id is loaded, but only the first 21 (k from 0 to 20) add
                    // their range and user name. Each one after the first still adds a line break.
                    // A reservation whose user lookup returns null shows an empty name.
                    if (reserved.Count > 0)
                    {
                        for (int k = 0; k < reserved.Count; k++)
                        {
                            RACSReservationKey rs = _database.DBGetReservation(reserved[k]);
                            RACSUser user1 = _database.DBGetUser(rs.UserId);
                            string username1 = "";
                            if (user1 != null)
                            {
                                username1 = user1.Name;
                            }

                            if (k > 0)
                            {
                                ks.ReservationList += "\n";
                            }
                            if (k < 21)
                                ks.ReservationList = ks.ReservationList + "\t" + rs.RangeFrom + " - " + rs.RangeTo + ", \t\t " + username1;
                        }
                    }
                    else
                    {
                        ks.ReservationList = ks.ReservationList + "\t" + GetString(Resource.String.help1keyisnothere) + "\n";
                    }

                    _keystatuslist.Add(ks);
                }
            }

            RunOnUiThread(() =>
            {
                UpdateList(_keystatuslist);
                progress.Dismiss();
            });
        }

        private void UpdateList(List<KeyStatus> Tempstatus)
        {
            // A fresh adapter is built over the list Load produced each time this runs.
            KeyStatusAdapter CustomStatusAdapter = new KeyStatusAdapter(this, Tempstatus);
            mListView.Adapter = CustomStatusAdapter;

            mListView.ChoiceMode = ChoiceMode.None;
        }

        /// <summary>
        /// Returns ids of reservations whose start is at or before now plus two days and whose end
        /// is still to come. For example, at 14:37:52 the cutoff is 14:37 two days later, because
        /// the round trip through "yyyy.MM.dd HH:mm" drops the seconds. Stored ranges must use the
        /// same format, or ParseExact throws.
        /// </summary>
        private List<long> FobReserved(long FobId)
        {
            List<long> IDs = new List<long>();

            // current
            DateTime d = DateTime.Now;

            DateTime dtno = DateTime.ParseExact(d.ToString("yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture), "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
            dtno = dtno.AddDays(2.0);

            List<RACSReservationKey> ResList = _database.DBGetReservationsByFobId(FobId);

            foreach (RACSReservationKey rsev in ResList)
            {

                DateTime rangefrom = DateTime.ParseExact(rsev.RangeFrom, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);
                DateTime rangeto = DateTime.ParseExact(rsev.RangeTo, "yyyy.MM.dd HH:mm", CultureInfo.CurrentCulture);

                // A reservation starting exactly at the cutoff minute is included by the <= test.
                // rangeto is compared with the unrounded now. At 14:37:52, a reservation ending at
                // 14:37 is already excluded, since 14:37:00 is not later than 14:37:52.
                if (rangefrom <= dtno && rangeto > d)
                {
                    IDs.Add(rsev.ID);
                }
            }

            return IDs;
        }

    }
}
