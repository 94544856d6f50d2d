/*
 * Declares delegates and an interface for an RS485 bus that connects and disconnects, starts and
 * stops reading, reports received bytes through an event, and passes an II485 reader to connection
 * events.
 */
using System;

namespace keydepositor.eMCT2
{
    public delegate void InternalRS485ReceivedEvent(byte[] value);

    public delegate void InternalRS485ConnectingFaliedEvent(keydepositor.eMCT2.II485 reader);

    public delegate void InternalRS485ConnectedEvent(keydepositor.eMCT2.II485 reader);

    public delegate void InternalRS485DisconnectedEvent(keydepositor.eMCT2.II485 reader);

    public interface II485Bus
    {
        event InternalRS485ReceivedEvent OnCredentialReceived;

        event InternalRS485DisconnectedEvent OnDisconnected;
        event InternalRS485ConnectedEvent OnConnected;
        event InternalRS485ConnectingFaliedEvent OnConnectingFalied;

        void Connect();

        void Disconnect();

        void StartReading();

        void StopReading();

        /// <summary>
        /// Takes an untyped object, so the expected type is left to the implementation.
        /// </summary>
        void ParseData(Object data);

        bool IsConnected();
    }
}
