using Android.Net;
using Android.Net.Wifi;
using System.Net.Sockets;

namespace keydepositor
{
    public class VALNERIODiscovery
    {
        public VALNERIODiscovery()
        {                       
        }

        public void DeviceDiscovery()
        {
            
        }
    }
}
