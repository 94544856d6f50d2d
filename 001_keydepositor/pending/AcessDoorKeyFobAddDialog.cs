// Placeholder for DownloadEventArgs until issue 10 brings AcessDoorKeyFobAddDialog.cs in
// (GeneralSettingsActivity.OnFileDownloaded); see keydepositor.csproj.
using System;

namespace keydepositor
{
    public class DownloadEventArgs : EventArgs
    {
        public bool FileSaved { get; }
    }
}
