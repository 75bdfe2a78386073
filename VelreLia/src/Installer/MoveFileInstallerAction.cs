/*
 * Moves one file by copying it with progress and then deleting the source. With a log, the undo is
 * StoreRemoveCopiedFile for the destination plus a copy from the destination back to the source.
 * That copy is logged after the copy succeeds and before the delete, so the source can be rebuilt
 * once it is gone. Any exception or failed step returns false in every mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class MoveFileInstallerAction : InstallerAction
    {
        private readonly string m_sSourceFile;
        private readonly string m_sDestinationFile;

        public MoveFileInstallerAction(string sDescription, string sSourceFile, string sDestinationFile)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.MoveFile;
            m_sDescription=sDescription;
            m_sSourceFile=sSourceFile;
            m_sDestinationFile=sDestinationFile;

            m_lWeight=0;

            // Weight is the source file's length at construction, read from the unexpanded path;
            // it is zero if that path does not exist.
            if (File.Exists(m_sSourceFile))
            {
                m_lWeight = new FileInfo(m_sSourceFile).Length;
            }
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
            // Same scaling as the copy action: 300 of 900 bytes with weight 900 reports 300, and a
            // zero total is divided as one.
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
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting MoveFileInstallerAction"));
            }
            
            string sSourceFile = ExpandVariables(m_sSourceFile,vars);
            string sDestinationFile = ExpandVariables(m_sDestinationFile,vars);

            try
            {
                // A false result here stops the move before anything is copied or deleted.
                if (log != null && !StoreRemoveCopiedFile(log, vars, sDestinationFile))
                {
                    return (false);
                }

                if (!FileSystem.FileCopyWithProgress(sSourceFile, sDestinationFile, true, null,
                                                      CopyProgress))
                {
                    // A failed copy stops before the source is touched, so the source file stays
                    // in place.
                    return (false);
                }

                 if (log != null)
                 {
                     // The undo runs from the new location back to the old one. It is logged
                     // before the delete, so it is already recorded if the delete throws.
                     log.StoreRollbackAction(new CopyFileInstallerAction("Replacing deleted file", sDestinationFile,sSourceFile));
                 }

                 MLTrace.Log(" DeleteFileInstallerAction.DoAction() - " + sSourceFile);
                 File.Delete(sSourceFile);
                RaiseInstallStepProgress(m_lWeight);
             }
            catch (Exception e)
            {
                MLTrace.Log(" MoveFileInstallerAction.DoAction() Exception: " + e.Message);
                return false;
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished MoveFileInstallerAction"));
            }

            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("MOVE: {0} -> {1}",m_sSourceFile,m_sDestinationFile);
        }
    }
}
