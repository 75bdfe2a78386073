/*
 * Builds an ordered list of installer actions and supplies the action types that delete files and
 * folders, set variables, run caller-supplied functions and map or unmap drive letters on USB mass
 * storage devices. Callers fill an MLInstallerQueue through its Queue helpers, and each helper
 * logs the new action with its progress weight. Each action's DoAction receives the transaction
 * log, the shared variable dictionary by ref, and the installer mode. When a log is given,
 * DoAction stores a begin marker, then undo actions, then an end marker. Caught exceptions return
 * false only in Install mode; other modes carry on.
 */
using System;
using System.Collections.Generic;

using VelreLia.USB;
using VelreLia.General;

namespace VelreLia.Installer
{
    #region InstallerQueue

    /// <summary>
    /// Plain List of actions. Order of insertion is the order in which they are held, and each
    /// Queue helper appends exactly one action at the end.
    /// </summary>
    public class MLInstallerQueue : List<InstallerAction>
    {
        /// <summary>
        /// AddRange copies references, so the same action objects end up in both queues, and the
        /// source queue is left unchanged.
        /// </summary>
        public void AppendQueue(MLInstallerQueue queue)
        {
            this.AddRange(queue);
        }

        /// <summary>
        /// The description is only written to the trace. The transaction action itself does not
        /// receive it, and the same holds for the end-transaction helper below.
        /// </summary>
        public void QueueBeginInstallTransaction(string sDescription)
        {
            var action = new BeginTransactionInstallerAction();
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall BeginInstallTransaction(sDescription = {0}) - Weight = {1}", sDescription, action.Weight));
        }

        public void QueueEndInstallTransaction(string sDescription)
        {
            var action = new EndTransactionInstallerAction();
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall EndTransactionInstallerAction(sDescription = {0}) - Weight = {1}", sDescription, action.Weight));
        }

        /// <summary>
        /// The description is traced but not passed to the action; only the base path and the
        /// variable name reach it.
        /// </summary>
        public void QueueCreateTemporaryFolder(string sDescription, string sBasePath, string sTempVarName)
        {
            var action = new CreateTemporaryFolderInstallerAction(sBasePath, sTempVarName);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall CreateTemporaryFolderInstallerAction(sDescription = {0}, sBasePath = {1}, sTempVarName = {2}) - Weight = {3}", sDescription, sBasePath, sTempVarName, action.Weight));
        }

        public void QueueCreateFolder(string sDescription, string sBasePath)
        {
            var action = new CreateFolderInstallerAction(sDescription, sBasePath);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall CreateFolderInstallerAction(sDescription = {0}, sBasePath = {1}) - Weight = {2}", sDescription, sBasePath, action.Weight));
        }

        /// <summary>
        /// The MD5 checksum is passed to the action but left out of the trace line.
        /// </summary>
        public void QueueDownloadFile(string sDescription, string sSourceURL, long lContentLength, string sDestinationFile, string sMD5Checksum)
        {
            var action = new DownloadFileInstallerAction(sDescription, sSourceURL, lContentLength, sDestinationFile, sMD5Checksum);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall DownloadFileInstallerAction(sDescription = {0}, sSourceURL = {1}, lContentLength = {2}, sDestinationFile = {3}) - Weight = {4}", sDescription, sSourceURL, lContentLength, sDestinationFile, action.Weight));
        }

        public void QueueFileCopy(string sDescription, string sSourceFile, string sDestinationFile)
        {
            var action = new CopyFileInstallerAction(sDescription, sSourceFile, sDestinationFile);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall FileCopy(sDescription = {0}, sSourceFile = {1}, sDestinationFile = {2}) - Weight = {3}", sDescription, sSourceFile, sDestinationFile, action.Weight));
        }

        /// <summary>
        /// Same as the overload above, except that the caller fixes the progress weight instead of
        /// leaving it to the action's constructor.
        /// </summary>
        public void QueueFileCopy(string sDescription, string sSourceFile, string sDestinationFile, long lWeight)
        {
            var action = new CopyFileInstallerAction(sDescription, sSourceFile, sDestinationFile, lWeight);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall FileCopy(sDescription = {0}, sSourceFile = {1}, sDestinationFile = {2}) - Weight = {3}", sDescription, sSourceFile, sDestinationFile, action.Weight));
        }

        public void QueueFileDelete(string sDescription, string sFileToDelete)
        {
            var action = new DeleteFileInstallerAction(sDescription, sFileToDelete);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall FileDelete(sDescription = {0}, sFileToDelete = {1}) - Weight = {2}", sDescription, sFileToDelete, action.Weight));
        }

        /// <summary>
        /// This overload hands the variable dictionary to the action. The overload that follows
        /// takes a fixed weight instead. Either way, the traced weight is read back from the
        /// finished action.
        /// </summary>
        public void QueueRecursiveCopy(string sDescription, string sSourceFolder, string sTargetFolder, Dictionary<string, string> vars)
        {
            var action = new RecursiveCopyInstallerAction(sDescription, sSourceFolder, sTargetFolder, vars);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall RecursiveCopy(sDescription = {0}, sSourceFolder = {1}, sTargetFolder = {2}) - Weight = {3}", sDescription, sSourceFolder, sTargetFolder, action.Weight));
        }

        public void QueueRecursiveCopy(string sDescription, string sSourceFolder, string sTargetFolder, long nWeight)
        {
            var action = new RecursiveCopyInstallerAction(sDescription, sSourceFolder, sTargetFolder, nWeight);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall RecursiveCopy(sDescription = {0}, sSourceFolder = {1}, sTargetFolder = {2}) - Weight = {3}", sDescription, sSourceFolder, sTargetFolder, action.Weight));
        }

        public void QueueRecursiveMove(string sDescription, string sSourceFolder, string sTargetFolder, Dictionary<string, string> vars)
        {
            var action = new RecursiveMoveInstallerAction(sDescription, sSourceFolder, sTargetFolder, vars);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall RecursiveMove(sDescription = {0}, sSourceFolder = {1}, sTargetFolder = {2}) - Weight = {3}", sDescription, sSourceFolder, sTargetFolder, action.Weight));
        }

        public void QueueRecursiveMove(string sDescription, string sSourceFolder, string sTargetFolder, long nWeight)
        {
            var action = new RecursiveMoveInstallerAction(sDescription, sSourceFolder, sTargetFolder, nWeight);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall RecursiveMove(sDescription = {0}, sSourceFolder = {1}, sTargetFolder = {2}) - Weight = {3}", sDescription, sSourceFolder, sTargetFolder, action.Weight));
        }

        public void QueueRecursiveDelete(string sDescription, string sFolder)
        {
            var action = new RecursiveDeleteInstallerAction(sDescription, sFolder);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall RecursiveDelete(sDescription = {0}, sFolder = {1}) - Weight = {2}", sDescription, sFolder, action.Weight));
        }

        /// <summary>
        /// Queued with the fixed weight of 10 that DeleteEmptyFoldersAction assigns.
        /// </summary>
        public void QueueDeleteEmptyFolders(string sDescription, string sFolder)
        {
            var action = new DeleteEmptyFoldersAction(sDescription, sFolder);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall DeleteEmptyFolders(sDescription = {0}, sFolder = {1}) - Weight = {2}", sDescription, sFolder, action.Weight));
        }

        /// <summary>
        /// An empty sValue makes the action remove the variable instead of storing an empty string.
        /// </summary>
        public void QueueSetVariable(string sDescription, string sVariable, string sValue)
        {
            var action = new SetVariableAction(sDescription, sVariable, sValue);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall SetVariableAction(sDescription = {0}, sVariable = {1}, sValue = {2}) - Weight = {3}", sDescription, sVariable, sValue, action.Weight));
        }

        /// <summary>
        /// The weight is an int here, while the file helpers take a long. The action stores no undo
        /// step, so a rollback only sees its begin and end markers.
        /// </summary>
        public void QueueCustomFunction(string sDescription, delCustomInstallerFunction function, object[] arArguments, int nWeight)
        {
            var action = new CustomFunctionAction(sDescription, function, arArguments, nWeight);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall CustomFunctionAction(sDescription = {0}, function = {1}, arguments = ..., Weight = {2})", sDescription, function, action.Weight));
        }

        /// <summary>
        /// The rollback function is run with the same argument array as the install function when
        /// the log is unwound.
        /// </summary>
        public void QueueCustomFunction(string sDescription, 
                                        delCustomInstallerFunction function, 
                                        delCustomInstallerFunction rollback_function,
                                        object[] arArguments, int nWeight)
        {
            var action = new CustomFunctionAction(sDescription, function, rollback_function, arArguments, nWeight);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall CustomFunctionAction(sDescription = {0}, function = {1}, rollback_function = {2}, arguments = ..., Weight = {3})", sDescription, function, rollback_function, action.Weight));
        }

        /// <summary>
        /// The trace line for this action omits the weight. The requested drive and the variable
        /// name are stored unchanged for DoAction.
        /// </summary>
        public void QueueMapDriveToUSBMassStorageDevice(string sDescription, USBMassSorageDevice device, string sRequestedDrive, string sMapVariable)
        {
            var action = new MapDriveToUSBMassStorageDeviceInstallerAction(sDescription, device, sRequestedDrive, sMapVariable);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall MapDriveUSB(sDescription = {0}, function = ..., sRequestedDrive = {1}, sMapVariable = {2})", sDescription, sRequestedDrive, sMapVariable));
        }

        public void QueueUnmapDriveToUSBMassStorageDevice(string sDescription, USBMassSorageDevice device, string sMapVariable)
        {
            var action = new UnmapDriveToUSBMassStorageDeviceInstallerAction(sDescription, device, sMapVariable);
            this.Add(action);
            MLTrace.Log(string.Format("QueuedForInstall UnmapDriveUSB(sDescription = {0}, function = ..., sMapVariable = {1})", sDescription, sMapVariable));
        }

        /// <summary>
        /// Removes every action whose Identifier matches, not just the first. For delete actions
        /// the identifier is the unexpanded folder path, so passing that path dequeues them.
        /// </summary>
        public void DequeueAction(string sIdentifier)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Identifier == sIdentifier)
                {
                    this.RemoveAt(i);
                    // After RemoveAt the next element shifts into index i. Stepping back
                    // re-examines it; without this, two matching neighbours would leave the second
                    // one queued.
                    i--;
                }
            }
        }

        public void ClearQueue()
        {
            this.Clear();
        }
    }

    #endregion

    #region RecursiveDeleteInstallerAction

    /// <summary>
    /// Deletes one file, or every file beneath a folder. Each deleted file can be put back from a
    /// backup copy recorded in the log.
    /// </summary>
    [Serializable]
    public class RecursiveDeleteInstallerAction : InstallerAction
    {
        private readonly string m_sFolder;

        public RecursiveDeleteInstallerAction(string sDescription, string sFolder)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.RecursiveDelete;
            m_sDescription = sDescription;
            m_sFolder = sFolder;
            // This overwrites the generated identifier, so the action's identifier is the
            // unexpanded folder string. That is the value DequeueAction and the log markers see.
            m_sIdentifier = sFolder;
            m_lWeight = 10L; // *** Cheat a bit here since we don't know how many files we will be deleteing.
            
            // However the update applyer needs a good estimation on the number of steps f0r its progressbar, so
            // adding a gues estimate to each action we take. Not perfect, but better than nothing.

        }

        /// <summary>
        /// Runs in the order begin marker, expand, back up and delete, progress, end marker. An
        /// early return false skips the progress report and the end marker, so the log then holds a
        /// begin marker with no matching end.
        /// </summary>
        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting RecursiveDeleteInstallerAction"));
            }

            // The stored path may hold variables. It is expanded against the current dictionary at
            // run time, so a variable set by an earlier action in the queue applies here.
            string sFolder = InstallerAction.ExpandVariables(m_sFolder, vars);


            // The same action accepts a single file path. A file is checked first, and only if
            // none exists is the path treated as a directory.
            if (System.IO.File.Exists(sFolder))
            {
                // It's a file
                try
                {
                    if (log != null)
                    {
                        // Each backup gets a name of its own in @UNDELETEFOLDER@, so deleted files
                        // with the same name in different folders keep separate backups.
                        string sBackupFileName = UndeletePath(vars, sFolder);

                        // The backup is made before the delete, so a file is never removed without
                        // a copy when logging is on. A failed copy returns false in every mode,
                        // unlike the exceptions below.
                        if (!FileSystem.FileCopyWithProgress(sFolder, sBackupFileName, true, null, null))
                        {
                            return false;
                        }                    

                        // The undo is a move from the backup back to the original path. Rollback
                        // therefore restores the file and consumes the backup.
                        log.StoreRollbackAction(new MoveFileInstallerAction("Replacing deleted file", sBackupFileName, sFolder));
                    }


                    MLTrace.Log(" RecursiveDeleteInstallerAction.DoAction() - " + sFolder);
                    System.IO.File.Delete(sFolder);
                }
                catch (Exception ex)
                {
                    MLTrace.Log(" RecursiveDeleteInstallerAction.DoAction() Exception: " + ex.Message);

                    // Outside Install mode, such as during a rollback, a failed delete is traced
                    // and skipped, and the action still reports success.
                    if (enMlInstallerMode == enumMLInstallerMode.Install)
                    {
                        return false;
                    }
                }
            }
            else if (System.IO.Directory.Exists(sFolder))
            {
                // Recusively process a folder
                // Remove files
                foreach (string sFile in System.IO.Directory.GetFiles(sFolder, "*", System.IO.SearchOption.AllDirectories))
                {
                    // Each file gets its own try, so in modes other than Install one undeletable
                    // file does not stop the rest from being processed. Only files are deleted;
                    // the directory tree itself stays in place.
                    try
                    {
                        if (log != null)
                        {
                            string sBackupFileName = UndeletePath(vars, sFile);

                            // As with the single-file case, a failed backup aborts the whole
                            // action at once. Files already deleted before it keep their rollback
                            // entries in the log.
                            if (!FileSystem.FileCopyWithProgress(sFile, sBackupFileName, true, null, null))
                            {
                                return false;
                            }

                            log.StoreRollbackAction(new MoveFileInstallerAction("Replacing deleted file", sBackupFileName, sFile));
                        }


                        MLTrace.Log(" RecursiveDeleteInstallerAction.DoAction() - " + sFile);
                        System.IO.File.Delete(sFile);
                    }
                    catch (Exception ex)
                    {
                        MLTrace.Log(" RecursiveDeleteInstallerAction.DoAction() Exception: " + ex.Message);

                        if (enMlInstallerMode == enumMLInstallerMode.Install)
                        {
                            return false;
                        }
                    }


                }
            }
            else
            {
                // A missing target is fatal only in Install mode. In any other mode nothing is
                // deleted, and progress and success are still reported.
                if (enMlInstallerMode == enumMLInstallerMode.Install)
                {
                    throw new Exception("RecursiveDeleteInstallerAction.DoAction() - target not found");
                }
            }


            // The full fixed weight of 10 is reported once, whatever the number of files deleted.
            RaiseInstallStepProgress(m_lWeight);

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished RecursiveDeleteInstallerAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("XDELETE: {0}", m_sFolder);
        }
    }

    #endregion

    #region DeleteEmptyFoldersAction

    /// <summary>
    /// Removes empty folders under a path through FileSystem.DeleteEmptyFolders. It stores no undo
    /// step, so rollback does not recreate the removed folders.
    /// </summary>
    [Serializable]
    public class DeleteEmptyFoldersAction : InstallerAction
    {
        private readonly string m_sFolder;

        public DeleteEmptyFoldersAction(string sDescription, string sFolder)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.DeleteEmptyFolders;
            m_sDescription = sDescription;
            m_sFolder = sFolder;
            // As in RecursiveDeleteInstallerAction, the identifier becomes the unexpanded folder
            // string.
            m_sIdentifier = sFolder;
            m_lWeight = 10L; // *** Cheat a bit here since we don't know how many folders we will be deleteing
        }

        /// <summary>
        /// Expansion sits inside the try, so a failure there follows the same mode rule as a failed
        /// delete. In Install mode it returns false without storing the end marker.
        /// </summary>
        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting DeleteEmptyFoldersAction"));
            }

            try
            {
                string sFolder = InstallerAction.ExpandVariables(m_sFolder, vars);

                MLTrace.Log(" DeleteEmptyFoldersAction.DoAction() - " + sFolder);

                FileSystem.DeleteEmptyFolders(sFolder);
                RaiseInstallStepProgress(m_lWeight);
            }
            catch (Exception ex)
            {
                MLTrace.Log(" RecursiveCopyInstallerAction.DoAction() Exception: " + ex.Message);

                if (enMlInstallerMode == enumMLInstallerMode.Install)
                {
                    return false;
                }
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished DeleteEmptyFoldersAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("DELETE EMPTY FOLDERS: {0}", m_sFolder);
        }
    }

    #endregion

    #region SetVariableAction

    /// <summary>
    /// Sets or removes one entry in the shared variable dictionary. The undo is another
    /// SetVariableAction carrying the prior value.
    /// </summary>
    [Serializable]
    public class SetVariableAction : InstallerAction
    {
        private readonly string m_sVariable;
        private readonly string m_sValue;

        public SetVariableAction(string sDescription, string sVariable, string sValue)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.SetVariable;
            m_sDescription = sDescription;
            m_sVariable = sVariable;
            m_sValue = sValue;
            m_lWeight = 0; // Not one actual folder or file is copied - so no weight
        }

        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting SetVariableAction"));
            }

            // The undo is recorded before the change, so it is already in the log if the change
            // throws. An absent variable is recorded as an empty previous value.
            if (log != null)
            {
                string sPreviousValue = "";

                if (vars.ContainsKey(m_sVariable))
                {
                    sPreviousValue = vars[m_sVariable];
                }

                // Because an empty value means remove, undoing a variable that did not exist
                // deletes it again. For example, if X is absent and set to "D:\", rollback runs
                // SetVariable(X, "") and removes X. A variable that held "" beforehand is also
                // removed rather than restored to "".
                log.StoreRollbackAction(new SetVariableAction("Undoing variable change", m_sVariable, sPreviousValue));
            }

            try
            {
                // Only an exact empty string removes the variable; removing one that is absent
                // does nothing. Any other value, including whitespace, is stored.
                if (m_sValue == "") // Remove var
                {
                    MLTrace.Log(String.Format(" SetVariableAction.DoAction() - Removing vars[{0}]", m_sVariable));

                    if (vars.ContainsKey(m_sVariable))
                    {
                        vars.Remove(m_sVariable);
                    }
                }
                else
                {
                    MLTrace.Log(String.Format(" SetVariableAction.DoAction() - vars[{0}] = {1}", m_sVariable, m_sValue));
                    vars[m_sVariable] = m_sValue;
                }

                // The weight is 0, so this reports no progress step but keeps the same call
                // sequence as the other actions.
                RaiseInstallStepProgress(m_lWeight);
            }
            catch (Exception ex)
            {
                MLTrace.Log(" RecursiveCopyInstallerAction.DoAction() Exception: " + ex.Message);

                if (enMlInstallerMode == enumMLInstallerMode.Install)
                {
                    return false;
                }
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished SetVariableAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("SETVAR: {0} = {1}", m_sVariable, m_sValue);
        }
    }

    #endregion

    #region CustomFunctionAction

    /// <summary>
    /// Runs a caller-supplied delegate with a fixed argument array and the shared variable
    /// dictionary. An optional second delegate serves as its undo.
    /// </summary>
    [Serializable]
    public class CustomFunctionAction : InstallerAction
    {
        private readonly delCustomInstallerFunction m_function = null;
        private readonly delCustomInstallerFunction m_rollback_function = null;
        private readonly object[] m_arArguments;

        public CustomFunctionAction(string sDescription, delCustomInstallerFunction function, object[] arArguments, int nWeight)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.SetVariable;
            m_sDescription = sDescription;
            m_lWeight = nWeight;
            m_function = function;
            m_rollback_function = null;
            m_arArguments = arArguments;
        }

        public CustomFunctionAction(string sDescription, 
                                    delCustomInstallerFunction install_function,
                                    delCustomInstallerFunction rollback_function,
                                    object[] arArguments, int nWeight)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.SetVariable;
            m_sDescription = sDescription;
            m_lWeight = nWeight;
            m_function = install_function;
            m_rollback_function = rollback_function;
            m_arArguments = arArguments;
        }


        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting CustomFunctionAction"));
            }

            // The undo is a new CustomFunctionAction that uses the rollback delegate as its main
            // function, with the same arguments, weight 0 and no undo of its own. It is stored
            // before the install function runs, so it is logged even if that function throws.
            if (log != null && m_rollback_function != null)
            {
                log.StoreRollbackAction(new CustomFunctionAction("Rolling back custom function", m_rollback_function, m_arArguments, 0));
            }

            try
            {
                if (m_function != null)
                {
                    // Vars is passed by ref, so the delegate can add, change or replace variables
                    // that later actions expand. A null function skips the call and only reports
                    // progress.
                    m_function.Invoke(ref vars, m_arArguments);
                }

                RaiseInstallStepProgress(m_lWeight);
            }
            catch (Exception ex)
            {
                MLTrace.Log(" RecursiveCopyInstallerAction.DoAction() Exception: " + ex.Message);

                if (enMlInstallerMode == enumMLInstallerMode.Install)
                {
                    return false;
                }
            }

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished CustomFunctionAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("Function: {0}", m_function);
        }
    }

    #endregion



    #region MapDriveToUSBMassStorageDeviceInstallerAction

    /// <summary>
    /// Assigns a drive letter to a USB mass storage device and can publish the resulting root path
    /// in a variable.
    /// </summary>
    [Serializable]
    public class MapDriveToUSBMassStorageDeviceInstallerAction : InstallerAction
    {
        private readonly USBMassSorageDevice m_usbDevice;
        private readonly string m_sRequestedDrive;
        private readonly string m_sMapVariable;

        /// <summary>
        /// The weight is not set here, so this action keeps whatever weight the base class gives
        /// it.
        /// </summary>
        public MapDriveToUSBMassStorageDeviceInstallerAction(string sDescription, USBMassSorageDevice device, string sRequestedDrive, string sMapVariable)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.MapDriveUSBDevice;
            m_sDescription = sDescription;
            m_usbDevice = device;
            m_sRequestedDrive = sRequestedDrive;
            m_sMapVariable = sMapVariable;
        }

        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting MapDriveToUSBMassStorageDeviceInstallerAction"));
            }

            if (log != null)
            {
                // The unmap undo is logged before the assignment is attempted, so it is present
                // even when mapping fails.
                log.StoreRollbackAction(new UnmapDriveToUSBMassStorageDeviceInstallerAction("Unmapping drive", m_usbDevice, m_sMapVariable));
            }

            // A failed assignment throws in every mode rather than returning false. That leaves
            // the begin marker and the unmap undo in the log without an end marker.
            if (!m_usbDevice.AssignDriveLetter(m_sRequestedDrive))
            {
                throw new Exception("MapDriveToUSBMassStorageDeviceInstallerAction.DoAction - AssignDriveLetter() failed");
            }

            if (!String.IsNullOrEmpty(m_sMapVariable))
            {
                // The variable receives the device's root path, not just the letter. For example,
                // DriveLetter "E" gives "E:\". Skipping an empty variable name allows mapping
                // without publishing anything.
                vars[m_sMapVariable] = m_usbDevice.DriveLetter + ":\\";
            }

            RaiseInstallStepProgress(m_lWeight);

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished MapDriveToUSBMassStorageDeviceInstallerAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return String.Format("MAP DRIVE: {0}?", m_sRequestedDrive);
        }
    }

    #endregion

    #region UnmapDriveToUSBMassStorageDeviceInstallerAction

    /// <summary>
    /// Removes a device's drive letter and clears the variable that held its path. The undo remaps
    /// the device.
    /// </summary>
    [Serializable]
    public class UnmapDriveToUSBMassStorageDeviceInstallerAction : InstallerAction
    {
        private readonly USBMassSorageDevice m_usbDevice;
        private readonly string m_sMapVariable;

        public UnmapDriveToUSBMassStorageDeviceInstallerAction(string sDescription, USBMassSorageDevice device, string sMapVariable)
        {
            m_sIdentifier = GenerateIdentifier();
            m_ActionType = e_ActionType.UnmapDriveUSBDevice;
            m_sDescription = sDescription;
            m_usbDevice = device;
            m_sMapVariable = sMapVariable;
        }

        public override bool DoAction(MLInstaller installer,
                                      MLInstallerTransactionLog log, 
                                      ref Dictionary<string, string> vars,
                                      enumMLInstallerMode enMlInstallerMode)
        {
            if (log != null)
            {
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting GalvevikLINK_API_UnmapDriveInstallerAction"));
            }

            if (log != null)
            {
                // The remap undo passes an empty requested drive, so the original letter is not
                // recorded. The device receives whatever AssignDriveLetter does with "".
                log.StoreRollbackAction(new MapDriveToUSBMassStorageDeviceInstallerAction("Mapping drive", m_usbDevice, "", m_sMapVariable));
            }

            // As with mapping, a failure here throws in every installer mode.
            if (!m_usbDevice.RemoveDriveLetter())
            {
                throw new Exception("UnmapDriveToUSBMassStorageDeviceInstallerAction.DoAction - RemoveDriveLetter() failed");
            }

            if (!String.IsNullOrEmpty(m_sMapVariable))
            {
                // The variable is set to an empty string rather than removed, so it stays in the
                // dictionary after unmapping.
                vars[m_sMapVariable] = "";
            }

            RaiseInstallStepProgress(m_lWeight);

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished UnmapDriveToUSBMassStorageDeviceInstallerAction"));
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format("UNMAP DRIVE");
        }
    }

    #endregion
}
