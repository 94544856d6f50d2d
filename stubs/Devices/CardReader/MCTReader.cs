// Stand-in for the MD70's built-in card reader driver (MCTReader, device I/O). Compiled into the
// app, as the driver is shipped with it. A card is presented by the device stand-in
// (DeviceBus.PresentCard, from the host's console); each connected, working reader reports it.
using System.Collections.Generic;

namespace Dratara.Ma.Core.Credential
{
    public class MCTReader
    {
        private static readonly List<MCTReader> _connected = new List<MCTReader>();

        public event CredentialReceivedEvent OnCredentialReceived;

        /// <summary>
        /// Set once a card is handled: that card is halted and not read again while it stays on
        /// the reader. Every Present is a card newly on the reader.
        /// </summary>
        public bool halt { get; set; }

        /// <summary>
        /// While false the reader reports no card.
        /// </summary>
        public bool work { get; set; } = true;

        /// <summary>
        /// The last frame the app sent to the reader (its display and buzzer).
        /// </summary>
        public string FrameToSend { get; set; }

        public void Connect()
        {
            lock (_connected)
                if (!_connected.Contains(this))
                    _connected.Add(this);
        }

        public void Disconnect()
        {
            lock (_connected)
                _connected.Remove(this);
        }

        public bool IsConnected()
        {
            lock (_connected)
                return _connected.Contains(this);
        }

        public static void Present(string card)
        {
            MCTReader[] readers;
            lock (_connected)
                readers = _connected.ToArray();
            foreach (MCTReader reader in readers)
                if (reader.work)
                    reader.OnCredentialReceived?.Invoke(new MCTCredential(card), null);
        }

        private class MCTCredential : ICredential
        {
            private readonly string _card;

            public MCTCredential(string card)
            {
                _card = card;
            }

            public CredentialType GetCredentialType() => CredentialType.RemoteCommandMCT;
            public object GetValue() => _card;
            public string GetUserReadableValue() => _card;
        }
    }
}
