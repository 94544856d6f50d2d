/*
 * Builds a read-only self-test report once, when the activity is created, and shows it as a single
 * text block. The report covers RACS5 connection and licence status (or offline mode), the Wi-Fi
 * and Ethernet IP and MAC addresses, the IP-conflict flag, the hardware version and the operating
 * mode. GetWifiIp and GetEthIp each scan Java network interfaces by a name substring. As a side
 * effect they fill macAddressWifi and macAddressEth, so each IP must be fetched before its MAC is
 * appended. Going back raises a static flag on MainActivity before the default handling runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Net;
using Dratara.Ma.Core.Preferences;
using Enumerable = System.Linq.Enumerable;

namespace keydepositor.Activities
{
    [Activity(Label = "SelftTestActivity")]
    public class SelftTestActivity : Activity
    {
        /// <summary>
        /// Set only by GetEthIp, and only when a matching interface yields a hardware address.
        /// Otherwise it stays null and the report shows an empty value.
        /// </summary>
        private string macAddressEth;
        /// <summary>
        /// Set only by GetWifiIp under the same rule as macAddressEth.
        /// </summary>
        private string macAddressWifi;
        private CustomPreferences _customPreferences;
        protected override void OnCreate(Bundle savedInstanceState)
        {
           
            base.OnCreate(savedInstanceState);
            ActionBar.SetDisplayHomeAsUpEnabled(true);
            SetContentView(Resource.Layout.SelfTest);
            Title = GetString(Resource.String.sTitleLock1f2);
            // Read here only for PrefRACS5Enable, which picks between the online status lines and
            // "offline mode".
            _customPreferences = new CustomPreferences(new SharedPreferencesHelper(this));


            TextView _TextInfo = FindViewById<TextView>(Resource.Id.service_info);
            string tstring = "";
            if (_customPreferences.PrefRACS5Enable)
            {
                // Each entry is a label line followed by a value line indented with three tabs,
                // and the rest of the report keeps that layout.
                tstring += "RACS5 connected: \r\n\t\t\t" + ControllerStates.Instance.MQTTconnected.ToString()+", Status: "+ Utils.connact.ToString() + "\r\n";
                // The licence is enough when the licensed count is at least the cabinet count. For
                // example, 4 licensed with 4 cabinets shows OK, and 3 with 4 does not.
                if(ControllerStates.Instance.LicencseRACS >= ControllerStates.Instance.NumberOfCabinet)
                {
                    tstring += "RACS5 License limit: \r\n\t\t\tOK\r\n";
                }
                else
                {
                    tstring += "RACS5 License limit: \r\n\t\t\tNot enought\r\n";
                }
                
            }
            else
            {
                tstring += "RACS5 connected: \r\n\t\t\toffline mode\r\n";
               
            }
            // GetWifiIp is evaluated here, before the next line reads macAddressWifi, which it
            // fills.
            tstring += "IP WiFi: \r\n\t\t\t" + GetWifiIp() + "\r\n";
            tstring += "MAC WiFi: \r\n\t\t\t" + macAddressWifi + "\r\n";
            // The same ordering applies: GetEthIp fills macAddressEth for the following line.
            tstring += "IP Ethernet: \r\n\t\t\t" + GetEthIp() + "\r\n";
            tstring += "MAC Ethernet: \r\n\t\t\t" + macAddressEth + "\r\n";
            tstring += GetString(Resource.String.sIpConflict)+ "\r\n\t\t\t" + ControllerStates.Instance.IPconflict.ToString() + "\r\n";
            tstring += "HW version: \r\n\t\t\t" + ControllerStates.Instance.RKDSVersion.ToString() + "\r\n";

            string mode = "Mode: \r\n\t\t\t";

            // Without personal deposit, only the fob-position rule is shown. With it, RCC512mode 0
            // to 4 selects a text. Any other value leaves "Mode:" with nothing after it.
            if (!ControllerStates.Instance.PersonalDeposit)
            {
                if (ControllerStates.Instance.FobFixedId)
                {
                    mode += "Fixed fob position";
                }
                else
                {
                    mode += "Any fob position";
                }
            }
            else
            {
                int tmode = keydepositor.Controller.BoxControllerStates.Instance.RCC512mode;
                if (tmode == 0)
                {
                    if (!keydepositor.Controller.BoxControllerStates.Instance.PoolNegative)
                    {
                        mode += GetString(Resource.String.sPool);
                    }
                    else
                    {
                        mode += GetString(Resource.String.sPoolIn);
                    }
                }
                if (tmode == 1)
                {
                    mode += GetString(Resource.String.sDownload);
                }
                if (tmode == 2)
                {
                    mode += GetString(Resource.String.sReuplink);
                }
                if (tmode == 3)
                {
                    mode += GetString(Resource.String.sRemote);
                }
                if (tmode == 4)
                {
                    // Mode 4 shows one of two texts, chosen by the RCC512Paczkomatmode flag.
                    if (!keydepositor.Controller.BoxControllerStates.Instance.RCC512Paczkomatmode)
                    {
                        mode += GetString(Resource.String.sSaturdayClosed);
                    }
                    else
                    {
                        mode += GetString(Resource.String.sZero);
                    }
                }
            }


            tstring += mode;
            _TextInfo.Text = tstring;
        }
        /// <summary>
        /// Returns the string "null" when no "wlan" interface has an address. Otherwise it returns
        /// the last address enumerated on the last interface visited. The loop stops at the first
        /// interface that yields a MAC, so that interface's address wins. Enumeration errors are
        /// swallowed, leaving whatever was collected so far.
        /// </summary>
        private string GetWifiIp()
        {
            string ipaddress = "null";
            List<NetworkInterface> interfaces = new List<NetworkInterface>();

             try {
                    var ifaces = NetworkInterface.NetworkInterfaces;
                    while(ifaces.HasMoreElements)
                    {
                        interfaces.Add(ifaces.NextElement() as NetworkInterface);
                    }
                }
                catch (System.Exception e) { }

            // This is a substring match, so every interface whose name contains "wlan", such as
            // wlan0 or wlan1, is kept.
            interfaces = interfaces.Where(n => n.Name.Contains("wlan")).ToList();
            foreach (var iface in interfaces)
            {
                List<InetAddress> inetaddress = new List<InetAddress>();
                try
                {
                    var inetaddresses = iface.InetAddresses;
                    while (inetaddresses.HasMoreElements)
                    {
                        inetaddress.Add(inetaddresses.NextElement() as InetAddress);
                        // Each address overwrites the previous one, so the last one enumerated is
                        // returned. Its text is Java's InetAddress string form.
                        ipaddress = inetaddress[inetaddress.Count - 1].ToString();
                    }
                }
                catch (System.Exception e) { }

                // An interface without a hardware address is skipped, and the search moves on to
                // the next one.
                byte[] hardwareAddress = iface.GetHardwareAddress();
                if (hardwareAddress == null)
                {
                    continue;
                }

                StringBuilder mac = new StringBuilder();

                foreach (var b in hardwareAddress)
                {
                    // Each byte becomes two lowercase hex digits plus a colon, and TrimEnd drops
                    // the trailing colon. For example, bytes 0x0A, 0x1B give "0a:1b".
                    mac.AppendFormat("{0:x2}", b);
                    mac.Append(':');
                }

                if (mac.Length > 0)
                {
                    macAddressWifi = mac.ToString().TrimEnd(':');
                    break;
                }
            }
            return ipaddress;
        }

        /// <summary>
        /// Works like GetWifiIp but matches "eth". The hardware-address read sits inside a try, so
        /// an interface without one throws in the foreach; the exception is logged to the console
        /// and the loop continues with the next interface.
        /// </summary>
        private string GetEthIp()
        {
            string ipaddress = "null";
            List<NetworkInterface> interfaces = new List<NetworkInterface>();                   

            try
            {
                var ifaces = NetworkInterface.NetworkInterfaces;
                while (ifaces.HasMoreElements)
                {
                    interfaces.Add(ifaces.NextElement() as NetworkInterface);
                }
            }
            catch (System.Exception e) { }
            interfaces = interfaces.Where(n => n.Name.Contains("eth")).ToList();
            foreach (var iface in interfaces)
            {                
                List<InetAddress> inetaddress = new List<InetAddress>();                   
                try
                {                    
                    var inetaddresses = iface.InetAddresses;
                    
                    while (inetaddresses.HasMoreElements)
                    {
                        inetaddress.Add(inetaddresses.NextElement() as InetAddress);
                        ipaddress = inetaddress[inetaddress.Count - 1].ToString();                        
                    }
                }
                catch (System.Exception e) {}

                try
                {
                    byte[] hardwareAddress = iface.GetHardwareAddress();

                    StringBuilder mac = new StringBuilder();

                    foreach (var b in hardwareAddress)
                    {
                        mac.AppendFormat("{0:x2}", b);
                        mac.Append(':');
                    }

                    if (mac.Length > 0)
                    {
                        macAddressEth = mac.ToString().TrimEnd(':');
                        break;
                    }
                }
                catch(System.Exception e) { System.Console.WriteLine(e.ToString()); }
            }
            return ipaddress;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // The action-bar Up button is routed through OnBackPressed so it also raises the
                // MainActivity flag.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;

            }
            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
           
            // Sets the static MainActivity._backfromsettings flag before the default back handling
            // finishes this activity.
            MainActivity._backfromsettings = true;
            base.OnBackPressed();

        }


    }
}
