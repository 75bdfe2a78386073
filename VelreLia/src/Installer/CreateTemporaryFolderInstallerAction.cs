/*
 * Creates a folder with a random name under a base path, used as given without expansion. It
 * publishes the folder's full path in the vars dictionary under a given key, so later actions can
 * reach it through variable expansion. The folder's recursive delete is logged before it is
 * created. Errors are traced and fail the action only in Install mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class CreateTemporaryFolderInstallerAction : InstallerAction
    {
        private readonly string m_sBasePath;
        /// <summary>
        /// Key in vars that receives the new folder's path. An existing entry with this key is
        /// overwritten.
        /// </summary>
        private readonly string m_sTmpVarName;

        public CreateTemporaryFolderInstallerAction(string sBasePath, string sTmpVarName)
        {
            m_sDescription="Creating temporary folder";
            m_sIdentifier=GenerateIdentifier();
            
            m_ActionType=e_ActionType.CreateTempFolder;
            m_lWeight=0;

            m_sBasePath=sBasePath;
            m_sTmpVarName=sTmpVarName;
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
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting CreateTemporaryFolderInstallerAction"));
            }
            
            try
            {
                // Create a temporary folder
                string sTempFolder = Path.Combine(m_sBasePath, Path.GetRandomFileName());
                if (log != null)
                {
                    log.StoreRollbackAction(new RecursiveDeleteInstallerAction("Removing temporary folder and contents", sTempFolder));
                }

                Directory.CreateDirectory(sTempFolder);
                // Set only after creation succeeds. On failure outside Install mode the key stays
                // unset or keeps its old value, and the method still returns true.
                vars[m_sTmpVarName] = sTempFolder;

            }
            catch (Exception e)
            {
                MLTrace.Log(" QueueCreateTemporaryFolder.DoAction() Exception: " + e.Message);
                
                if (enMlInstallerMode==enumMLInstallerMode.Install)
                    return false;
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished CreateTemporaryFolderInstallerAction"));
            }

            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("CREATE TEMP FOLDER: {0} -> {1}",m_sBasePath,m_sTmpVarName);
        }
    }
}
