using System.IO;

namespace CodeProject.Downloader
{
    /// <summary>
    /// Provide a way to show progress in a File Download
    /// </summary>
    public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);
}
