using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    /// <summary>
    /// Kind of an installer step, set by each action's constructor.
    /// </summary>
    public enum e_ActionType
    {
        BeginTransactionElement,
        EndTransactionElement,
        CopyFile,
        MoveFile,
        DeleteFile,
        CreateFolder,
        CreateTempFolder,
        DownloadFile,
        RecursiveCopy,
        RecursiveMove,
        RecursiveDelete,
        DeleteEmptyFolders,
        SetVariable,
        MapDriveUSBDevice,
        UnmapDriveUSBDevice
    }

    /// <summary>
    /// One install step. Its weight is its share of the queue's progress total; progress handlers
    /// are not stored in the transaction log.
    /// </summary>
    [Serializable]
    public abstract class InstallerAction
    {
        protected string m_sIdentifier;
        protected e_ActionType m_ActionType;
        protected long m_lWeight;
        protected string m_sDescription;

        [field: NonSerialized]
        public event d_InstallStepProgress InstallStepProgress;

        public string Identifier
        {
            get
            {
                return m_sIdentifier;
            }
        }

        public long Weight
        {
            get
            {
                return m_lWeight;
            }
        }

        public string Description
        {
            get
            {
                return m_sDescription;
            }
        }

        public void ClearProgressCallbacks()
        {
            InstallStepProgress = null;
        }

        protected void RaiseInstallStepProgress(long l)
        {
            RaiseInstallStepProgress(m_sDescription, l);
        }

        protected void RaiseInstallStepProgress(string sDescription, long l)
        {
            if (InstallStepProgress != null)
            {
                InstallStepProgress(sDescription, l, m_lWeight);
            }
        }

        protected static string GenerateIdentifier()
        {
            return FileSystem.GenerateRandomName();
        }

        /// <summary>
        /// Replaces each variable key (written with its @ signs, e.g. "@TMP@") found in s by its value.
        /// </summary>
        public static string ExpandVariables(string s, Dictionary<string, string> vars)
        {
            foreach (KeyValuePair<string, string> variable in vars)
            {
                s = s.Replace(variable.Key, variable.Value);
            }
            return s;
        }

        /// <summary>
        /// Path in the undelete folder (@UNDELETEFOLDER@) for the backup of sFile, under a name of
        /// its own, so that backups of files with the same name do not overwrite each other.
        /// </summary>
        protected static string UndeletePath(Dictionary<string, string> vars, string sFile)
        {
            return Path.Combine(ExpandVariables("@UNDELETEFOLDER@", vars), GenerateIdentifier() + "_" + Path.GetFileName(sFile));
        }

        /// <summary>
        /// Stores the undo of a copy to sDestinationFile: the copy is removed, and a file already
        /// there is backed up now and put back after that. Returns false when the backup fails.
        /// </summary>
        protected static bool StoreRemoveCopiedFile(MLInstallerTransactionLog log, Dictionary<string, string> vars, string sDestinationFile)
        {
            if (File.Exists(sDestinationFile))
            {
                string sUndeletePath = UndeletePath(vars, sDestinationFile);
                if (!FileSystem.FileCopyWithProgress(sDestinationFile, sUndeletePath, true, null, null))
                {
                    return false;
                }
                log.StoreRollbackAction(new MoveFileInstallerAction("Replacing overwritten file", sUndeletePath, sDestinationFile));
            }
            log.StoreRollbackAction(new DeleteFileInstallerAction("Removing copied file", sDestinationFile));
            return true;
        }

        public abstract bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode);
    }
}
