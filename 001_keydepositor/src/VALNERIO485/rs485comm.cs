using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using EPSOcomm;

namespace VALNERIO485
{
    /// <summary>
    /// The RS485 line to the slot modules and cabinet controllers. Writes what it is given and, on
    /// its own thread, assembles the received bytes into frames (layout: EPSOframefactory),
    /// raising OnDataReceived once per complete frame. Bytes outside a frame are dropped.
    /// </summary>
    public class rs485comm
    {
        private const int BaudRate = 115200;

        public event RS485ReceivedEvent OnDataReceived;

        private SerialPort _port;
        private readonly List<byte> _rx = new List<byte>();

        /// <summary>
        /// A device that cannot be opened leaves the line closed: nothing is sent or received.
        /// </summary>
        public void Connect(string ttyDevice)
        {
            try
            {
                _port = new SerialPort(ttyDevice, BaudRate, Parity.None, 8, StopBits.One);
                _port.Open();
                new Thread(Receive) { IsBackground = true }.Start();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("rs485comm: " + ttyDevice + ": " + e.Message);
                _port = null;
            }
        }

        public void sendbyte(byte[] data)
        {
            if (_port != null)
                _port.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Drops a partly received frame, so the next frame starts at its STX.
        /// </summary>
        public void ResetRxstate()
        {
            lock (_rx)
                _rx.Clear();
        }

        private void Receive()
        {
            byte[] buffer = new byte[256];
            while (true)
            {
                int count;
                try
                {
                    count = _port.Read(buffer, 0, buffer.Length);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("rs485comm: " + e.Message);
                    return;
                }
                for (int i = 0; i < count; i++)
                {
                    byte[] frame = null;
                    lock (_rx)
                    {
                        if (_rx.Count == 0 && buffer[i] != EPSOframefactory.STX)
                            continue;
                        _rx.Add(buffer[i]);
                        if (_rx.Count == EPSOframefactory.FrameLength(_rx))
                        {
                            frame = _rx.ToArray();
                            _rx.Clear();
                        }
                    }
                    if (frame != null)
                        OnDataReceived?.Invoke(frame);
                }
            }
        }
    }
}
