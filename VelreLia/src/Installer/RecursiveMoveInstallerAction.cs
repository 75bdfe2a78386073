/*
 * Moves a single file or a folder tree to a target by copying each file with progress and then
 * deleting its source. Progress follows the same byte counters as the recursive copy. With a log,
 * each file gets StoreRemoveCopiedFile for its destination and a copy back from destination to
 * source, logged before the source is deleted. New target folders get a recursive delete logged
 * before creation. A failed copy returns false at that file, and IOExceptions are fatal only in
 * Install mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    [System.Serializable] 
    public class RecursiveMoveInstallerAction : InstallerAction
    {
        private readonly string m_sSource;
        private readonly string m_sTarget;

        /// <summary>
        /// Bytes of the whole source as measured in DoAction; the denominator for progress.
        /// </summary>
        private long m_lTotalBytes;

        /// <summary>
        /// Bytes of files finished before the current one. It grows only in CopyStart.
        /// </summary>
        private long m_lAllFileBytesCopied;
        /// <summary>
        /// Bytes of the current file so far, from the last finished chunk.
        /// </summary>
        private long m_lThisFileBytesCopied;

        public RecursiveMoveInstallerAction(string sDescription, string sSource, string sTarget, Dictionary<string, string> vars)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.RecursiveMove;
            m_sDescription=sDescription;
            m_sSource = sSource;
            m_sTarget = sTarget;
            m_lTotalBytes = 0;
            m_lThisFileBytesCopied = 0;
            m_lAllFileBytesCopied = 0;


            m_sIdentifier=sSource;
            // Measured from the expanded source at construction. A source that is a file, or
            // missing, gives 500.
            m_lWeight=CalculateWeight(ExpandVariables(m_sSource,vars));
        }

        /// <summary>
        /// This constructor keeps the generated m_sIdentifier, while the other replaces it with the
        /// source path.
        /// </summary>
        public RecursiveMoveInstallerAction(string sDescription, string sSource, string sTarget, long nWeight)
        {
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.RecursiveMove;
            m_sDescription=sDescription;
            m_sSource=sSource;
            m_sTarget=sTarget;
            m_lTotalBytes=0;
            m_lThisFileBytesCopied=0;
            m_lAllFileBytesCopied=0;

            m_lWeight=nWeight;
        }

        private static long CalculateWeight(string sFolder)
        {
            long lTotal = 0;

            if (!Directory.Exists(sFolder))
            {
                // Any path that is not an existing folder, a single file included, weighs 500.
                return 500;
            }

            foreach(string sFile in Directory.GetFiles(sFolder,"*",SearchOption.AllDirectories))
            {
                lTotal += new FileInfo(sFile).Length;
            }

            return lTotal;
        }


        private void CopyStart( string sSourceFile, string sDestinationFile )
        {
            // Adds the finished file's bytes to the running total and clears the per-file count.
            // Only the folder branch passes it to the copy.
            m_lAllFileBytesCopied += m_lThisFileBytesCopied;
            m_lThisFileBytesCopied = 0;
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
            if (dwCallbackReason==General.FileSystem.COPY_PROGRESS_REASON_CHUNK_FINISHED) 
            {
                m_lThisFileBytesCopied = BytesTransfered;

                // Example: two files of 2000 bytes give a total of 4000; with weight 4000 and the
                // second file at 500 bytes, (2000 + 500) * 4000 / 4000 reports 2500.
                RaiseInstallStepProgress((m_lAllFileBytesCopied + m_lThisFileBytesCopied) * m_lWeight / m_lTotalBytes);
            }

            return (0);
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
                log.StoreRollbackAction(new BeginTransactionElementInstallerAction(m_sIdentifier, "Starting RecursiveMoveInstallerAction"));
            }

            string sSource = ExpandVariables(m_sSource,vars);
            string sTarget = ExpandVariables(m_sTarget,vars);

            if (File.Exists(sSource))
            {
                m_lTotalBytes = new FileInfo(sSource).Length;
                try
                {
                    if (log != null && !StoreRemoveCopiedFile(log, vars, sTarget))
                    {
                        return (false);
                    }
                    if (!General.FileSystem.FileCopyWithProgress(sSource, sTarget, true, null, CopyProgress))
                    {
                        return (false);
                    }

                    if (log != null)
                    {
                        // Logged after the copy and before the delete, so once the source is gone
                        // the log can rebuild it from the target.
                        log.StoreRollbackAction(new CopyFileInstallerAction("Replacing deleted file", sTarget,sSource));
                    }

                    // Outside Install mode an IOException from this delete is swallowed, leaving
                    // the file in both places.
                    File.Delete(sSource);
                }
                catch (IOException e)
                {
                    if ((enMlInstallerMode == enumMLInstallerMode.Install))
                    {
                        throw e;
                    }
                }
            }
            else if (Directory.Exists(sSource))
            {
                m_lTotalBytes = General.FileSystem.xcopy_estimate(sSource, General.FileSystem.xcopy_estimate_mode.xem_FileSize);
                string [] sourceFiles = Directory.GetFiles(sSource, "*", SearchOption.AllDirectories);
                foreach (string sSourceFile in sourceFiles)
                {
                    try
                    {
                        // The part of each source path after sSource is appended to sTarget after
                        // a backslash.
                        string sDestFile = sTarget + "\\" + sSourceFile.Substring(sSource.Length);
                        string sTargetDir = Path.GetDirectoryName(sDestFile);
                        if (!Directory.Exists(sTargetDir))
                        {
                            if (log != null)
                            {
                                log.StoreRollbackAction(new RecursiveDeleteInstallerAction("Removing copied folder", sTargetDir));
                            }
                            FileSystem.CreateMultipleLevelDirectories(sTargetDir);
                        }

                        if (log != null && !StoreRemoveCopiedFile(log, vars, sDestFile))
                        {
                            return (false);
                        }

                        if (!General.FileSystem.FileCopyWithProgress(sSourceFile, sDestFile, true, CopyStart, CopyProgress))
                        {
                            // Returning here stops the loop. Files earlier in the list are already
                            // moved and their undo entries logged.
                            return (false);
                        }

                        if (log != null)
                        {
                            log.StoreRollbackAction(new CopyFileInstallerAction("Replacing deleted file",sDestFile,sSourceFile));
                        }

                        // Only files are deleted; the source folders remain, emptied.
                        File.Delete(sSourceFile);
                    }
                    catch (IOException e)
                    {
                        // Swallowed outside Install mode, so the loop goes on to the next file.
                        if ((enMlInstallerMode == enumMLInstallerMode.Install))
                        {
                            throw e;
                        }
                    }
                }
            }
            else
            {
                // Unlike the recursive copy, a missing source throws in every mode.
                throw new Exception("source no found");
            }

            RaiseInstallStepProgress(m_lWeight);

            if (log != null)
            {
                log.StoreRollbackAction(new EndTransactionElementInstallerAction(m_sIdentifier, "Finished RecursiveMoveInstallerAction"));
            }

            return (true);
        }
        #endregion

        public override string ToString()
        {
            return string.Format("XMOVE: {0} -> {1}",m_sSource,m_sTarget);
        }
    }
}
