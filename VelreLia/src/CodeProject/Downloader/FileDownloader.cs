using System;
using System.IO;
using System.Net;

namespace CodeProject.Downloader
{
    /// <summary>
    /// Provide a way to show progress in a File Download
    /// </summary>
    public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);

    /// <summary>
    /// Progress of a download in whole percent, 0 to 100.
    /// </summary>
    public class DownloadEventArgs : EventArgs
    {
        private readonly int m_nPercentDone;

        public DownloadEventArgs(int nPercentDone)
        {
            m_nPercentDone = nPercentDone;
        }

        public int PercentDone
        {
            get
            {
                return m_nPercentDone;
            }
        }
    }

    /// <summary>
    /// Downloads a file over HTTP, synchronously, reporting progress while the body is read.
    /// </summary>
    public class FileDownloader
    {
        private const int BUFFER_SIZE = 8192;

        public event DownloadProgressHandler ProgressChanged;

        /// <summary>
        /// Saves the resource at url as destFolder\fileName. On failure the exception is passed on
        /// and no partial file is left behind.
        /// </summary>
        public void Download(string url, string destFolder, string fileName)
        {
            string sDestinationFile = Path.Combine(destFolder, fileName);

            try
            {
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(sDestinationFile, FileMode.Create, FileAccess.Write))
                {
                    long lLength = response.ContentLength;
                    long lDone = 0;
                    byte[] buffer = new byte[BUFFER_SIZE];
                    int nRead;

                    while ((nRead = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, nRead);
                        lDone += nRead;

                        if (lLength > 0 && ProgressChanged != null)
                        {
                            ProgressChanged(this, new DownloadEventArgs((int)(lDone * 100 / lLength)));
                        }
                    }
                }
            }
            catch
            {
                File.Delete(sDestinationFile);
                throw;
            }
        }
    }
}
