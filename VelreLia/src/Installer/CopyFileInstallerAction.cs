/*
 * Copies one file, reports progress in units of the action's weight, and records how to undo the
 * copy. DoAction expands the stored paths through the vars dictionary and asks
 * StoreRemoveCopiedFile to log the undo for the destination. It then copies with overwrite through
 * FileSystem.FileCopyWithProgress, which calls back into CopyProgress, and finally reports the
 * full weight. Begin and end markers in the log bracket whatever rollback entries the copy adds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class CopyFileInstallerAction : InstallerAction
    {
        private readonly string m_sSourceFile;
        private readonly string m_sDestinationFile;

        public CopyFileInstallerAction(string sDescription, string sSourceFile, string sDestinationFile)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.CopyFile;
            m_sDescription=sDescription;
            m_sSourceFile=sSourceFile;
            m_sDestinationFile=sDestinationFile;

            m_lWeight=0;

            // The weight is the source file's byte length at construction time. It is read from
            // the path as given, before variable expansion, and a missing source leaves it at
            // zero.
            if (File.Exists(m_sSourceFile))
            {
                m_lWeight = new FileInfo(m_sSourceFile).Length;
            }
        }

        /// <summary>
        /// Used when the caller already knows the weight, so the source file is not read.
        /// </summary>
        public CopyFileInstallerAction(string sDescription, string sSourceFile, string sDestinationFile, long lWeight)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.CopyFile;
            m_sDescription=sDescription;
            m_sSourceFile=sSourceFile;
            m_sDestinationFile=sDestinationFile;
            m_lWeight=lWeight;
        }

        private int CopyProgress( long TotalFileSize, 
                             long BytesTransfered, 
                             long StreamSize, 
                             long StreamBytesTransfered, 
                             uint DwStreamNumber, 
                             uint dwCallbackReason, 
                             IntPtr hSourceFile, 
                             IntPtr hDestinationFile, 
                             IntPtr lpData ) 
        {
            MLTrace.Log(" CopyProgress(TotalFileSize = {0}, BytesTransfered = {1}, StreamSize = {2}",TotalFileSize,BytesTransfered,StreamSize);
            // Scales bytes copied so far to the weight: 250 of 1000 bytes with weight 4000 reports
            // 1000. An empty file divides by one instead of zero.
            RaiseInstallStepProgress(BytesTransfered*m_lWeight/ (TotalFileSize==0 ? 1 : TotalFileSize));
            return (0);
        }



        #region InstallerAction Members

        //---------------------------------------------------------------------------
        // Method        : DoAction
        // Description   : perform the element's action
        //---------------------------------------------------------------------------
        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting CopyFileInstallerAction"));
            }
            
            string sSourceFile = ExpandVariables(m_sSourceFile,vars);
            string sDestinationFile = ExpandVariables(m_sDestinationFile,vars);

            // Without a log nothing is recorded and the copy goes ahead. With a log, a false
            // result from StoreRemoveCopiedFile stops the action before any byte is written.
            if (log != null && !StoreRemoveCopiedFile(log, vars, sDestinationFile))
            {
                return (false);
            }

            if (!FileSystem.FileCopyWithProgress(sSourceFile, sDestinationFile, true, null,
                                                  CopyProgress))
            {
                // A failed copy is fatal only in Install mode. In other modes the action still
                // reports full progress, stores the end marker and returns true.
                if ((enMlInstallerMode == enumMLInstallerMode.Install))
                    return (false);
            }
            RaiseInstallStepProgress(m_lWeight);

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished CopyFileInstallerAction"));
            }

            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("COPY: {0} -> {1}",m_sSourceFile,m_sDestinationFile);
        }
    }
}
