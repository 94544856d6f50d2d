/*
 * Reads the devices from the static LoginActivity._database once, in OnCreate, and shows them
 * unchanged; the list is only rebuilt when the activity is created again.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using keydepositor.Controller;

namespace keydepositor.Activities
{
    /// <summary>
    /// The devices the last detection stored (RACSDataBase.GetDevices), one row each: address,
    /// type and description.
    /// </summary>
    [Activity(Label = "DeviceListActivity")]
    public class DeviceListActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.DeviceListActivity);
            var rows = new List<string>();
            // LoginActivity._database must be set before this screen opens; the three fields are
            // joined with tabs into one text line per device.
            foreach (RKDdevice d in LoginActivity._database.GetDevices())
                rows.Add(d.ValnerioHumanId + "\t" + d.DeviceType + "\t" + d.Description);
            FindViewById<ListView>(Resource.Id.lstView).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
        }
    }
}
