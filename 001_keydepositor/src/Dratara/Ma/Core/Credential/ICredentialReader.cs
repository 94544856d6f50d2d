/*
 * Contract for credential readers. A reader connects, starts reading, and passes each credential
 * it reads to OnCredentialReceived together with itself. The consumer then tells the reader the
 * outcome by calling one of the four CredentialResult methods.
 */
namespace Dratara.Ma.Core.Credential
{
    public delegate void CardReadEventHandler(CardReadEventArgs e);
    public delegate void ConnectedEvent(ICredentialReader reader);
    public delegate void ConnectingFaliedEvent(ICredentialReader reader);
    public delegate void CredentialReceivedEvent(ICredential credential, ICredentialReader reader);

    /// <summary>
    /// Tags how a credential reached the reader; None is 0, and the other values name a card code
    /// or a kind of remote command.
    /// </summary>
    public enum CredentialType
    {
        None = 0,
        CardCode = 1,
        RemoteCommand = 2,
        RemoteCommandQr = 3,
        RemoteCommandBt = 4,
        RemoteCommandNfc = 5,
        RemoteCommandNdef = 6,
        RemoteCommandPN512 = 7,
        RemoteCommandSym = 8,
        RemoteCommandMCT = 9,
    }

    public delegate void DisconnectedEvent(ICredentialReader reader);

    public interface ICredential
    {
        CredentialType GetCredentialType();
        object GetValue();
        string GetUserReadableValue();
    }

    public interface ICredentialReader
    {
        event CredentialReceivedEvent OnCredentialReceived;
        event DisconnectedEvent OnDisconnected;
        event ConnectedEvent OnConnected;
        event ConnectingFaliedEvent OnConnectingFalied;

        void Connect();
        void Disconnect();
        void StartReading();
        void StopReading();
        void ParseData(object data);
        /// <summary>
        /// These four calls report the outcome for the last credential back to the reader.
        /// </summary>
        void CredentialResultPassed();
        void CredentialResultFailed();
        void CredentialResultBusy();
        void CredentialResultRejected();
        bool IsConnected();
    }
}
