using Android.Net;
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
