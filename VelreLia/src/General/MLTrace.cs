using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using VelreLia.General;

namespace VelreLia.General
{
    /// <summary>
    /// This class is used for Galvevik tracing
    /// </summary>
    public class MLTrace
    {
        #region Constants

        /// <summary>
        /// Default file stub. The current log is GalvevikLINK.log and its rotated copies are
        /// GalvevikLINK.1.log to GalvevikLINK.9.log.
        /// </summary>
        private const string c_sLogFile = "GalvevikLINK";
        private const string c_sLogPath = "WellaDor\\GalvevikLINK";
        /// <summary>
        /// Number of old logs kept besides the current one.
        /// </summary>
        private const int c_nLogRotation = 9;

        #endregion

        #region Private variables
        private readonly string _sLogFileFolder;
        private readonly string _sLogFilenameStub;
        private readonly int _nLogRotation;
        #endregion

        #region Public methods

        /// <summary>
        /// Constructor for the MLTrace class.
        /// Sets the trace log file to a default path and format
        /// </summary>
        public MLTrace()
        {
            // The default folder sits under the roaming application data folder.
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _sLogFileFolder = Path.Combine(sPath, c_sLogPath);
            _sLogFilenameStub = c_sLogFile;
            _nLogRotation = c_nLogRotation;
        }

        /// <summary>
        /// Constructor for the MLTrace class.
        /// Must be called before any doing any trace logging
        /// </summary>
        /// <param name="sLogPathUnderAppData">Folder for trace logs, relative to the application data folder</param>
        /// <param name="sLogFile">Filename for tace logs (minus the |.n.log| suffix for backup copies)</param>
        public MLTrace(string sLogPathUnderAppData, string sLogFile)
        {
            string sPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            _sLogFileFolder = Path.Combine(sPath, sLogPathUnderAppData);
            _sLogFilenameStub = sLogFile;
            _nLogRotation = c_nLogRotation;
        }

        /// <summary>
        /// The folder is used as given and is not combined with the application data folder.
        /// </summary>
        public MLTrace(string sLogFileFolder, string sLogFilenameStub, int nLogRotation)
        {
            _sLogFileFolder = sLogFileFolder;
            _sLogFilenameStub = sLogFilenameStub;
            _nLogRotation = nLogRotation;
        }


        public string LogFileFolder { get { return _sLogFileFolder; } }
        public string LogFilenameStub { get { return _sLogFilenameStub; } }
        public int LogRotation { get { return _nLogRotation; } }

        /// <summary>
        /// Redirects all subsequent debug traces to log file specified
        /// </summary>
        public void StartTracing()
        {
            // First see if we need to rotate old trace logs to make way for a new trace log
            // Create tracing directory if it does not exist
            if (!Directory.Exists(_sLogFileFolder))
            {
                try
                {
                    Directory.CreateDirectory(_sLogFileFolder);
                }
                catch (Exception ex)
                {
                    throw new Exception("Cannot create directory for trace logging", ex);
                }
            }


            // Check we have permission to write to log folder
            if (!IsFolderWritable(_sLogFileFolder))
            {
                throw new Exception("Insufficent permissions to access trace log folder");
            }

            // Delete logfiles too old to be retained in a rotation
            string sLogFileName = Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, _nLogRotation));
            // The highest-numbered log is deleted first so that each file can move up one number.
            // With a rotation of 9, .9 is deleted, then .8 becomes .9, down to the current log
            // becoming .1.
            if (File.Exists(sLogFileName))
            {
                File.Delete(sLogFileName);
            }

            // Rotate remaining files
            for (int nLogfileNumber = LogRotation; nLogfileNumber > 0; nLogfileNumber--)
            {
                // The loop counts down so every target has just been vacated. At number 1 the
                // source is the current, unnumbered log.
                string sLogFileOld = nLogfileNumber > 1 ? Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, nLogfileNumber - 1))
                    : Path.Combine(_sLogFileFolder, string.Format("{0}.log", _sLogFilenameStub));

                string sLogFileNew = Path.Combine(_sLogFileFolder, string.Format("{0}.{1}.log", _sLogFilenameStub, nLogfileNumber));

                // The target should be empty at this point. If a file is still there, rotation
                // stops with an exception instead of overwriting it.
                if (File.Exists(sLogFileNew))
                {
                    throw new Exception(string.Format("Error rotating log file {0}.", nLogfileNumber));
                }

                if (File.Exists(sLogFileOld))
                {
                    // A read-only or write-denied log raises a specific error here before any move
                    // is attempted.
                    if (!IsFileWritable(sLogFileOld))
                    {
                        throw new Exception(string.Format("Log file '{0}' could not be rotated due to file permissions", sLogFileOld));
                    }

                    // Move File
                    try
                    {
                        File.Move(sLogFileOld, sLogFileNew);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Log file '{0}' could not be rotated", sLogFileOld), ex);
                    }
                }
            }

            sLogFileName = Path.Combine(_sLogFileFolder, string.Format("{0}.log", _sLogFilenameStub));
            // Trace.Listeners is process-wide, so every later Trace output, including MLTrace.Log,
            // goes to the current log file as well as to any existing listeners.
            Trace.Listeners.Add(new TextWriterTraceListener(sLogFileName, "MLNK"));
        }

        /// <summary>
        /// Returns true if folder exists and current user has ability to write files to folder
        /// </summary>
        private static bool IsFolderWritable(string sFolder)
        {
            // Returns true only if some Allow rule covers WriteData for the current user or one of
            // their groups and no matching Deny rule exists, whichever order the rules come in.
            // Any exception returns false.
            bool bGrantAccess = false;
            try
            {
                if (!Directory.Exists(sFolder))
                {
                    return false;
                }

                // Inherited rules are included, and identities come back as SIDs so they can be
                // compared with the group list and the user's SID string.
                AuthorizationRuleCollection accessRules = File.GetAccessControl(sFolder).GetAccessRules(true, true, typeof(SecurityIdentifier));
                WindowsIdentity windowsID = WindowsIdentity.GetCurrent();
                IdentityReferenceCollection arCurrentGroups = windowsID.Groups;
                string sCurrentUserID = windowsID.User.Value;

                // Get all the DENY rules from the file rules collection                
                foreach (AuthorizationRule rule in accessRules)
                {
                    if (rule is FileSystemAccessRule)
                    {
                        FileSystemAccessRule fsa = (FileSystemAccessRule)rule;
                        if (arCurrentGroups.Contains(fsa.IdentityReference) || fsa.IdentityReference.Value == sCurrentUserID)
                        {
                            // A rule only counts if it carries the whole WriteData right.
                            if (fsa.AccessControlType == AccessControlType.Deny &&
                                (fsa.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                            {
                                return false;
                            }
                        }
                    }
                }

                // Get the ALLOW rules from the file rules collection                
                foreach (AuthorizationRule rule in accessRules)
                {
                    if (rule is FileSystemAccessRule)
                    {
                        FileSystemAccessRule fsa = (FileSystemAccessRule)rule;
                        if (arCurrentGroups.Contains(fsa.IdentityReference) || fsa.IdentityReference.Value == sCurrentUserID)
                        {
                            if (fsa.AccessControlType == AccessControlType.Allow &&
                                (fsa.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                            {
                                bGrantAccess = true;
                            }
                        }
                    }
                }

            }
            catch
            {
                return false;
            }

            return bGrantAccess;
        }

        /// <summary>
        /// Returns true if file exists and current user has ability to write/modify file
        /// </summary>
        /// <param name="sFilename">Complete path and filename</param>
        private static bool IsFileWritable(string sFilename)
        {
            // First - see if file exists
            if (!File.Exists(sFilename))
            {
                return false;
            }

            // A read-only attribute fails the check regardless of the access rules.
            if ((File.GetAttributes(sFilename) & FileAttributes.ReadOnly) != 0)
            {
                // File is marked as ReadOnly, therefore no point in going any further
                return false;
            }

            // Now see if we have any Deny constraints agianst writing to file
            // ('Deny' takes precedence over Allow in Access Control Lists)
            AuthorizationRuleCollection accessRules = File.GetAccessControl(sFilename).GetAccessRules(true, true, typeof(SecurityIdentifier));
            // Unlike IsFolderWritable, this has no catch, so a failure to read the access rules
            // reaches StartTracing.
            WindowsIdentity windowsID = WindowsIdentity.GetCurrent();
            IdentityReferenceCollection arCurrentGroups = windowsID.Groups;
            string sCurrentUserID = windowsID.User.Value;

            // Get all the DENY rules first from the file rules collection                
            foreach (AuthorizationRule rule in accessRules)
            {
                if (rule is FileSystemAccessRule)
                {
                    FileSystemAccessRule fsa = (FileSystemAccessRule)rule;

                    if (arCurrentGroups.Contains(fsa.IdentityReference) || fsa.IdentityReference.Value == sCurrentUserID)
                    {
                        if (fsa.AccessControlType == AccessControlType.Deny &&
                            (fsa.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                        {
                            return false; // found deny on the file     
                        }
                    }
                }
            }

            bool bGrantAccess = false;

            // Get the ALLOW rules from the file rules collection                
            foreach (AuthorizationRule rule in accessRules)
            {
                if (rule is FileSystemAccessRule)
                {
                    FileSystemAccessRule fsa = (FileSystemAccessRule)rule;
                    if (arCurrentGroups.Contains(fsa.IdentityReference) || fsa.IdentityReference.Value == sCurrentUserID)
                    {
                        if (fsa.AccessControlType == AccessControlType.Allow &&
                            (fsa.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                        {
                            bGrantAccess = true;
                        }
                    }
                }
            }

            return bGrantAccess;
        }

        /// <summary>
        /// Displays a trace log exception to the user in a message box
        /// </summary>
        /// <param name="ex">Exception to display to the user</param>
        public void ShowTraceExceptionMessageBox(Exception ex)
        {
            // Only one level of inner exception is included.
            string sTrace = ex.Message + '\n' + ex.StackTrace;
            if (ex.InnerException != null)
            {
                sTrace = String.Format("{0}\n{1}\n{2}", sTrace, ex.InnerException.Message, ex.InnerException.StackTrace);
            }

            string sMsg = Resources.TraceLogError;
            // The [ERROR] placeholder in the resource text is replaced with the trace, with every
            // backslash doubled.
            sMsg = sMsg.Replace("[ERROR]", sTrace.Replace("\\", "\\\\"));
            MLMessageBox.Show(sMsg, "Trace Log Error", MessageBoxButtons.OK, MLMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Writes an entry to the trace log file
        /// </summary>
        /// <param name="sEntry">Log entry</param>
        public static void Log(string sEntry, params Object[] args)
        {
            // The timestamp is added before formatting, and the whole entry is a format string. A
            // literal brace must be written as {{ or }}, or string.Format throws, even when no
            // args are given.
            sEntry = DateTime.Now.ToString("u") + ": " + sEntry;
            Trace.WriteLine(string.Format(sEntry, args));
            // Flushing after every line keeps the file complete if the process ends abruptly.
            Trace.Flush();
        }

        /// <summary>
        /// Writes an entry to the trace log file without flushing the output
        /// - useful if you are writing multiple trace messages quickly, 
        ///   and/or working in a multi-threaded environment
        /// </summary>
        /// <param name="sEntry">Log entry</param>
        public static void LogNoFlush(string sEntry, params Object[] args)
        {
            // Same format-string rule as Log. Lines stay buffered until something calls
            // Trace.Flush or the listener is closed.
            sEntry = DateTime.Now.ToString("u") + ": " + sEntry;
            Trace.WriteLine(string.Format(sEntry, args));
        }
        #endregion
    }
}
