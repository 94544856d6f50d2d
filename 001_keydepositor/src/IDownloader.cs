/*
 * Contract for downloading a file from a URL into a folder, with an event that carries
 * DownloadEventArgs.
 */
using System;

namespace keydepositor
{
    public interface IDownloader
    {
        void DownloadFile(string url, string folder);
        event EventHandler<DownloadEventArgs> OnFileDownloaded;
    }
}
