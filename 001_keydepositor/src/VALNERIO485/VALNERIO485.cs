/*
 * RS-485 counterpart of the credential reader contract. I485Bus has the same connect, read and
 * parse lifecycle and four similar events, but received data arrives as a raw byte array. The
 * connection events carry an I485 instead of the bus itself. I485 exposes one value as an object,
 * a string or bytes.
 */
namespace VALNERIO485
{
    public delegate void DataReadEventHandler(DataReadEventArgs e);

    public interface I485
    {
        object GetValue();
        string GetStringValue();
        byte[] GetByteValue();
    }

    public interface I485Bus
    {
        /// <summary>
        /// Despite its name, this event delivers raw bytes through RS485ReceivedEvent rather than a
        /// credential.
        /// </summary>
        event RS485ReceivedEvent OnCredentialReceived;
        event RS485DisconnectedEvent OnDisconnected;
        event RS485ConnectedEvent OnConnected;
        event RS485ConnectingFaliedEvent OnConnectingFalied;

        void Connect();
        void Disconnect();
        void StartReading();
        void StopReading();
        void ParseData(object data);
        bool IsConnected();
    }

    public delegate void RS485ConnectedEvent(I485 reader);
    public delegate void RS485ConnectingFaliedEvent(I485 reader);

    public delegate void RS485DisconnectedEvent(I485 reader);

    public delegate void RS485ReceivedEvent(byte[] value);
}
