namespace keydepositor.eMCT2
{
    /// <summary>
    /// Handler for internal data read notifications.
    /// </summary>
    public delegate void DataReadInternalEventHandler(DataReadInternalEventArgs e);

    public class DataReadInternalEventArgs : System.EventArgs
    {
    }
}
