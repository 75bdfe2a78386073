/*
 * Downloads a file from a URL to a destination path, both expanded from vars, and can check its
 * MD5 against an expected value. A delete of the destination is logged before the download, so a
 * partly written file is covered. An existing destination file is not downloaded again but is
 * still checked. Progress fills the download share through downloader_ProgressChanged. Failures
 * end in exceptions rather than a false return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeProject.Downloader;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class DownloadFileInstallerAction : InstallerAction
    {
        private readonly string m_sSourceURL;
        private readonly string m_sDestinationFile;
        /// <summary>
        /// An empty string skips the check. Otherwise it must equal FileSystem.GetMD5HashFromFile's
        /// result exactly, case included.
        /// </summary>
        private readonly string m_sMD5Checksum;

        /// <summary>
        /// Last traced progress line, so repeated events with the same percentage are traced once.
        /// </summary>
        private string m_sLastProgressMessage = "";
        
        private readonly long m_lDownloadWeight;
        private readonly long m_lChecksumWeight;

        public DownloadFileInstallerAction(string sDescription, string sSourceURL, long lContentLength, string sDestinationFile, string sMD5Checksum)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.DownloadFile;            
            m_sDescription = sDescription;
            m_sSourceURL = sSourceURL;
            m_sDestinationFile = sDestinationFile;
            // The generated identifier is replaced by the unexpanded URL, which then names the log
            // markers.
            m_sIdentifier = sSourceURL;
            m_sMD5Checksum = sMD5Checksum;

            m_lDownloadWeight=lContentLength;
            // The checksum counts as a quarter of the download: a content length of 4000 gives a
            // weight of 4000 + 1000 = 5000.
            m_lChecksumWeight=lContentLength/4;
            m_lWeight=m_lDownloadWeight+m_lChecksumWeight;
        }

        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting DownloadFileInstallerAction"));
            }

            FileDownloader fileDownloader = new FileDownloader();
            string sSourceURL = ExpandVariables(m_sSourceURL,vars);
            string sDestinationFile = ExpandVariables(m_sDestinationFile,vars);
            string sDestinationFolder = Path.GetDirectoryName(sDestinationFile);
            string sFileName = Path.GetFileName(sDestinationFile);
            fileDownloader.ProgressChanged += downloader_ProgressChanged;

            if (log != null)
            {
                log.StoreRollbackAction(new DeleteFileInstallerAction("Removing temporary download file", sDestinationFile));
            }

            try
            {
                if (!Directory.Exists(sDestinationFolder))
                {
                    FileSystem.CreateMultipleLevelDirectories(sDestinationFolder);
                }

                if (!File.Exists(sDestinationFile))
                {
                    fileDownloader.Download(sSourceURL, sDestinationFolder, sFileName);
                }

            }
            catch (Exception ex)
            {
                MLTrace.Log(" DownloadFileInstallerAction.DoAction() Exception: " + ex.Message);
                // In Install mode the exception is rethrown. Otherwise control reaches the
                // existence check below, which throws if no file arrived.
                if (enMlInstallerMode == enumMLInstallerMode.Install)
                    throw ex;
            }

            // check the file exists (remember the above statement could have thrown a DownloadExcpetion  or not found etc)
            // to handle 0 length files
            if (!File.Exists(sDestinationFile))
            {
                throw (new MLInstallException("Failed to download file " + sFileName));
            }

            if (this.m_sMD5Checksum!="")
            {
                // Reports the download share as complete before hashing; the checksum share gets
                // no progress of its own.
                RaiseInstallStepProgress("Checking "+sFileName, m_lDownloadWeight);

                // Validate the checksum
                string sMD5=FileSystem.GetMD5HashFromFile(sDestinationFile);

                if (m_sMD5Checksum!=sMD5)
                {
                    // The file is corrupt
                    throw (new MLInstallException(string.Format("Downloaded file '{0}' is corrupt",sFileName)));
                }
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished DownloadFileInstallerAction"));
            }
                        
            return (true);
        }

        private void downloader_ProgressChanged(object sender, DownloadEventArgs e)
        {
            string sMessage = string.Format("DOWNLOAD progress: {0} - {1}%", m_sDestinationFile, e.PercentDone);
            if (sMessage != m_sLastProgressMessage)
            {
                MLTrace.Log(sMessage);
                m_sLastProgressMessage = sMessage;
            }

            // Maps percent done onto the download share only: 50 percent of a 4000-byte download
            // reports 2000.
            RaiseInstallStepProgress(e.PercentDone * m_lDownloadWeight / 100);
        }

        public override string ToString()
        {
            return string.Format("DOWNLOAD: {0} -> {1} {2}",m_sSourceURL,m_sDestinationFile,m_sMD5Checksum);
        }
    }
}
