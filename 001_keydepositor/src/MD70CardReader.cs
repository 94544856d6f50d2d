/*
 * Wraps an MCTReader card reader behind a lazily created shared instance; construction connects
 * the reader and subscribes to its credential event only if the connection succeeds. Each
 * credential received sends a wake-up broadcast, strips leading zeros from the card number and,
 * when a handler is attached, sets halt and raises mMD70CardReaderComplete.
 * ReconnectMD70CardReader replaces the reader, and halt, work and FrameToSend act on whichever
 * reader is current.
 */
using System;
using Android.Content;
using Android.Util;
using Dratara.Ma.Core.Credential;

namespace keydepositor
{
    public class MD70CardReader
    {
        private static MD70CardReader _instance;

        private byte _register;
        private MCTReader _MCTReader;
        private static Context _context;
        public event EventHandler<MD70CardReaderComplete> mMD70CardReaderComplete;
        SimpleSoundPlayer _credentialReaded;

        public static MD70CardReader Instance
        {
            get
            {
                // Every access takes the lock, so two threads asking at the same moment get a
                // single instance.
                lock (Lock)
                {
                    if (_instance == null)
                    {
                        _instance = new MD70CardReader();
                    }
                }

                return _instance;
            }
        }

        public MD70CardReader()
        {
            _register = 0x00;
            _context = SplashActivity.apcontexts;
            _credentialReaded = new SimpleSoundPlayer(_context, Resource.Raw.deposit);
            _MCTReader = new MCTReader();
            _MCTReader.Connect();
            // If Connect fails, no handler is attached and no credentials arrive until a later
            // reconnect succeeds.
            if (_MCTReader.IsConnected())
            {
                _MCTReader.OnCredentialReceived += HandleOnCredentialReceived;
            }
        }

        public void ReconnectMD70CardReader()
        {
            if (_MCTReader != null)
            {
                _MCTReader.Disconnect();
                _MCTReader.OnCredentialReceived -= HandleOnCredentialReceived;
            }
            // The code waits 200 ms after disconnecting before the new reader connects; values set
            // through halt or work on the old reader are not copied to the new one.
            System.Threading.Thread.Sleep(200);

            _MCTReader = new MCTReader();
            _MCTReader.Connect();
            if (_MCTReader.IsConnected())
            {
                _MCTReader.OnCredentialReceived += HandleOnCredentialReceived;
            }
        }


        public Boolean halt
        {
            get { return _MCTReader.halt; }
            set { _MCTReader.halt = value; }
        }

        public Boolean work
        {
            get { return _MCTReader.work; }
            set { _MCTReader.work = value; }
        }

        private static readonly object Lock = new object();

        public void FrameToSend(String frame)
        {
            _MCTReader.FrameToSend = frame;
        }

        /// <summary>
        /// Sends one string extra, par1 set to par2, under the fixed action
        /// "pl.dratara.RACS4NET.Broad0".
        /// </summary>
        public void SendDrataraBroadcast0(string par1, string par2)
        {
            var Broadint = new Intent();
            Broadint.SetAction("pl.dratara.RACS4NET.Broad0");
            Broadint.PutExtra(par1, par2);
            _context.SendBroadcast(Broadint, null);
        }

        private void HandleOnCredentialReceived(ICredential credential, ICredentialReader reader)
        {
            SendDrataraBroadcast0("settime", "wakeup");
            Log.Debug("#########", "handle on credential" + credential.GetUserReadableValue() + ";" + credential.GetCredentialType());
            // Leading zeros are removed: "00012345" becomes "12345", and an all-zero value becomes
            // empty text.
            string cardno = credential.GetUserReadableValue().TrimStart('0');
            if (mMD70CardReaderComplete != null)
            {
                // halt is set before handlers run, and only when at least one handler is attached.
                halt = true;
                mMD70CardReaderComplete(this, new MD70CardReaderComplete(cardno));
            }

        }

    }
}
