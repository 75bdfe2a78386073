/*
 * Deletes one file, first keeping a copy so the delete can be undone. With a log, the file is
 * copied to the path from UndeletePath, and a move from that copy back to the original is logged
 * before the delete. Without a log the file is simply deleted. Any exception fails the action in
 * every mode, unlike the copy and folder actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class DeleteFileInstallerAction : InstallerAction
    {
        private readonly string m_sFileToDelete;

        public DeleteFileInstallerAction(string sDescription, string sFileToDelete)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.DeleteFile;
            m_sDescription=sDescription;
            m_sFileToDelete=sFileToDelete;
            // This replaces the generated identifier, so the log markers carry the unexpanded file
            // path.
            m_sIdentifier=sFileToDelete;

            // A fixed weight of 5, reported in one step after the delete. CopyProgress scales the
            // keep-copy into the same 5 units: 600 of 1200 bytes reports 2.
            m_lWeight = 5;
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
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting DeleteFileInstallerAction"));
            }
            try
            {
                string strFileName = ExpandVariables(m_sFileToDelete,vars);

                // Before deleting file move it to the "undelete folder"
                if (log != null)
                {
                    string sUndeletePath = UndeletePath(vars, strFileName);

                    // If the keep-copy fails, the file is left in place and false is returned
                    // before any undo is logged. The begin marker then has no end marker.
                    if (!FileSystem.FileCopyWithProgress(strFileName, sUndeletePath, true, null,
                                                          CopyProgress))
                    {
                        return (false);
                    }

                    // Logged only once the copy has succeeded, and before the original is deleted.
                    log.StoreRollbackAction(new MoveFileInstallerAction("Replacing deleted file", sUndeletePath, strFileName));
                }

                MLTrace.Log(" DeleteFileInstallerAction.DoAction() - " + strFileName);
                File.Delete(strFileName);
                RaiseInstallStepProgress(m_lWeight);
            }
            catch (Exception e)
            {
                MLTrace.Log(" DeleteFileInstallerAction.DoAction() Exception: " + e.Message);
                return false;
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished DeleteFileInstallerAction"));
            }

            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("DELETE: {0}",m_sFileToDelete);
        }
    }
}
