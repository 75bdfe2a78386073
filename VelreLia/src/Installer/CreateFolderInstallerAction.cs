/*
 * Creates a folder, including any missing parents, at a path expanded from the vars dictionary.
 * When the folder did not exist before, it records a recursive delete as its undo. Errors are
 * traced and end the action with false only in Install mode; in other modes it finishes normally,
 * end marker included.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class CreateFolderInstallerAction : InstallerAction
    {
        private readonly string m_sPath;

        public CreateFolderInstallerAction(string sDescription, string sPath)
        {
            m_sDescription=sDescription;
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.CreateFolder;
            // Zero weight: this action never raises progress itself.
            m_lWeight=0;

            m_sPath=sPath;
        }




        #region IStackElement Members

        //---------------------------------------------------------------------------
        // Method        : DoAction
        // Description   : perform the element's action
        //---------------------------------------------------------------------------
        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting CreateFolderInstallerAction"));
            }
            
            try
            {
                string sPath =  ExpandVariables(m_sPath,vars);
                // Only a folder made here is emptied on rollback; one already there keeps its files.
                if (log != null && !Directory.Exists(sPath))
                {
                    // The undo is logged before the folder is made, so a creation that fails part
                    // way still has its delete recorded.
                    log.StoreRollbackAction(new RecursiveDeleteInstallerAction("Removing folder and contents", sPath));
                }

                FileSystem.CreateMultipleLevelDirectories(sPath);
            }
            catch (Exception e)
            {
                MLTrace.Log(" QueueCreateFolder.DoAction() Exception: " + e.Message);

                // An early return here stores no end marker, leaving only the begin marker for
                // this action in the log.
                if (enMlInstallerMode == enumMLInstallerMode.Install)
                    return false;
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished CreateFolderInstallerAction"));
            }


            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("CREATE FOLDER: {0}",m_sPath);
        }
    }
}
