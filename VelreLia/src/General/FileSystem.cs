/*
 * Static helpers for copying files and folder trees through the Win32 CopyFileEx call with
 * progress callbacks, creating and deleting folder chains, estimating copy work, checking write
 * permission against the current user's access rules, hashing, making random names and temporary
 * paths, and reading embedded resources. xcopy walks a source tree and mirrors each file path
 * under the destination. It creates missing folders through CreateMultipleLevelDirectories and
 * copies each file through FileCopyWithProgress. That method runs the caller's start delegate and
 * then hands the caller's progress callback to the native copy. DeleteFile depends on
 * IsFileWritable, and no state is shared between calls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using VelreLia.General;

namespace VelreLia.General
{
    public class FileSystem
    {
        /// <summary>
        /// Bit flags for the dwCopyFlags argument of CopyFileEx, combined with a bitwise OR.
        /// </summary>
        public const int COPY_FILE_FAIL_IF_EXISTS = 0x00000001;
        public const int COPY_FILE_OPEN_SOURCE_FOR_WRITE = 0x00000004;
        public const int COPY_FILE_RESTARTABLE = 0x00000002;
        public const int COPY_FILE_COPY_SYMLINK = 0x00000800;
        /// <summary>
        /// A dwCallbackReason value that a progress callback can compare against to tell a finished
        /// chunk from other callback reasons.
        /// </summary>
        public const int COPY_PROGRESS_REASON_CHUNK_FINISHED = 0;
        
        /// <summary>
        /// Called with the source and destination paths just before the native copy of a file
        /// starts.
        /// </summary>
        public delegate void CopyStartDelegate(string sSourceFile, string sDestinationFile);
        /// <summary>
        /// Matches the native progress routine that CopyFileEx calls while copying; its int return
        /// is the progress result that the native copy acts on.
        /// </summary>
        public delegate int CopyFileExCallbackDelegate(long TotalFileSize,
        long BytesTransfered,
        long StreamSize,
        long StreamBytesTransfered,
        uint DwStreamNumber,
        uint dwCallbackReason,
        nint hSourceFile,
        nint hDestinationFile,
        nint lpData);

        /// <summary>
        /// Binds the ANSI CopyFileExA entry point, so both paths are marshalled as ANSI strings.
        /// The delegate is passed as a function pointer, and a nonzero return means the copy
        /// succeeded.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CopyFileExA", SetLastError = true)]
        private static extern int CopyFileEx(
            string lpExistingFileName,
            string lpNewFileName,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)] CopyFileExCallbackDelegate copycallback,
            nint lpData,
            bool pbCancel,
            int dwCopyFlags);

        /// <summary>
        /// Returns false without copying when the source is missing, and creates the destination
        /// folder chain when it is absent. With bOverwrite, an existing destination is deleted
        /// first; without it, an existing destination is kept and the copy fails. A file in use
        /// brings up a Retry/Cancel dialog, and Cancel rethrows the IOException. Returns false
        /// when the copy itself fails.
        /// </summary>
        public static bool FileCopyWithProgress(string sSourceFile, string sDestinationFile, bool bOverwrite, CopyStartDelegate csd, CopyFileExCallbackDelegate cbf)
        {
            // A missing source returns false before any folder is created or any destination file
            // is deleted.
            if (!File.Exists(sSourceFile))
                return false;

            var sDestDir = Path.GetDirectoryName(sDestinationFile);
            // GetDirectoryName gives null for a root path such as "C:\", which has no containing
            // folder to create.
            if (sDestDir is null)
                throw new Exception(string.Format("FileCopyWithProgress({0}, {1}, {2}, ..., ...) - destination filename not recognised", sSourceFile, sDestinationFile, bOverwrite));
            if (!Directory.Exists(sDestDir))
                CreateMultipleLevelDirectories(sDestDir);

            // Loops until the delete succeeds or the user cancels. Only IOException, such as a
            // file locked by another process, is caught; other exceptions from File.Delete reach
            // the caller.
            if (bOverwrite && File.Exists(sDestinationFile))
            {
                while (true)
                {
                    try
                    {
                        File.Delete(sDestinationFile);
                    }
                    catch (IOException e)
                    {
                        DialogResult dlgr = MessageBox.Show("A file cannot be copied becasue it is being used by another program.  To continue, please close ALL other progams and press the Retry button.   Alternatively, press the ClearLog button to abort.", "Cannot copy file", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                        if (dlgr == DialogResult.Cancel)
                        {
                            // Cancel ends the copy by passing the IOException back to the caller.
                            throw e;
                        }
                        continue;
                    }
                    break;
                }
            }

            MLTrace.Log(" CopyFileEx( {0}, {1}, ..)", sSourceFile, sDestinationFile);
            // The start delegate is optional and runs only when one is supplied.
            if (csd != null)
            {
                csd.Invoke(sSourceFile, sDestinationFile);
            }

            // With bOverwrite set, the flags are 0x2 (restartable). Without it, they are 0x2 | 0x1
            // = 0x3, so an existing destination makes the native call fail and the method return
            // false.
            return CopyFileEx(sSourceFile, sDestinationFile, cbf, IntPtr.Zero, false,
                              bOverwrite ? COPY_FILE_RESTARTABLE : COPY_FILE_RESTARTABLE | COPY_FILE_FAIL_IF_EXISTS) != 0;
        }

        /// <summary>
        /// Creates intermediate folders if they do not exist
        /// </summary>
        /// <param name="sFolder">Full path of folder to create</param>
        public static void CreateMultipleLevelDirectories(string sFolder)
        {
            // Drops one trailing backslash so that GetFileName returns the last folder name rather
            // than an empty string.
            if (sFolder.Length > 0 && sFolder[sFolder.Length - 1] == '\\')
                sFolder = sFolder.Substring(0, sFolder.Length - 1);
            
            // Cuts the last component off the path. For "C:\a\b", GetFileName gives "b", so the
            // parent is "C:\a\"; the next recursion strips that trailing backslash.
            string sParentFolder = sFolder.Substring(0, sFolder.Length - Path.GetFileName(sFolder).Length);

            // Recurses upward until an existing ancestor is found, then creates each level on the
            // way back down.
            if (sParentFolder.Length > 0 && !Directory.Exists(sParentFolder))
            {
                // A parent with no backslash, such as a bare drive that is absent, cannot be
                // reached by recursing further, so the method throws instead.
                if(sParentFolder.IndexOf('\\') == -1)
                    throw new ArgumentException(string.Format("CreateMultipleLevelDirectories({0}) - Non-existent drive in parameter", sFolder));
                
                CreateMultipleLevelDirectories(sParentFolder);
            }

            Directory.CreateDirectory(sFolder);
        }

        /// <summary>
        /// Selects whether xcopy_estimate counts files or sums their bytes.
        /// </summary>
        public enum xcopy_estimate_mode
        {
            xem_FileCount = 0,
            xem_FileSize = 1
        }

        /// <summary>
        /// For a file, returns 1 or its length. For a folder, counts or sums every file in all
        /// subfolders, so files of 10 and 20 bytes give 2 or 30. A path that does not exist gives
        /// 0.
        /// </summary>
        public static long xcopy_estimate(string sSource, xcopy_estimate_mode emode)
        {
            if (File.Exists(sSource))
            {
                return emode == xcopy_estimate_mode.xem_FileSize ? new FileInfo(sSource).Length : 1;
            }
            if (Directory.Exists(sSource))
            {
                long t = 0;
                if(xcopy_estimate_mode.xem_FileCount == emode)
                {
                    t = Directory.GetFiles(sSource, "*", SearchOption.AllDirectories).GetLength(0);
                }
                else
                {
                    var sFiles = Directory.GetFiles(sSource, "*", SearchOption.AllDirectories);
                    foreach (string sFile in sFiles)
                    {
                        var fi = new FileInfo(sFile);
                        t += fi.Length;
                    }
                }
                return t;
            }
            return 0;
        }

        /// <summary>
        /// Copies a source network resource to a destination.
        /// </summary>
        /// <param name="sSource">Source file/folder</param>
        /// <param name="sDestination">Destination file/folder</param>
        /// <param name="bOverwrite">Overwrite existing files?</param>
        /// <param name="csd">Delegate to run at the start of each file copy</param>
        /// <param name="cbf">Callback function for CopyFileEx</param>
        public static void xcopy(string sSource, string sDestination, bool bOverwrite,
            CopyStartDelegate csd, CopyFileExCallbackDelegate cbf)
        {
            // A single file goes through File.Copy rather than CopyFileEx, so neither csd nor cbf
            // is called in this case.
            if (File.Exists(sSource))
            {
                try
                {
                    // Without bOverwrite, an existing destination file is left as it is and no
                    // error is raised.
                    if (bOverwrite || !File.Exists(sDestination))
                    {
                        File.Copy(sSource, sDestination, bOverwrite);
                    }
                }
                catch (IOException ex)
                {
                    throw ex;
                }
            }
            else if (Directory.Exists(sSource))
            {
                // Only files are listed, so empty subfolders in the source are not recreated at
                // the destination.
                var arsFiles = Directory.GetFiles(sSource, "*", SearchOption.AllDirectories);

                foreach (string sFile in arsFiles)
                {
                    try
                    {
                        // The leading sSource of the path is swapped for sDestination plus a
                        // backslash, mirroring the tree under sDestination.
                        var sNewFile = sDestination + @"\" + sFile.Substring(sSource.Length);
                        // Each file's folder is created on demand before its copy starts.
                        var sDirectory = Path.GetDirectoryName(sNewFile);
                        if (!Directory.Exists(sDirectory))
                        {
                            CreateMultipleLevelDirectories(sDirectory);
                        }
                        // Uses the same rules as the single-file case: an existing file is kept
                        // unless bOverwrite is set, and a failed copy throws.
                        if ((bOverwrite || !File.Exists(sNewFile)) && !FileCopyWithProgress(sFile, sNewFile, bOverwrite, csd, cbf))
                        {
                            // Copying stops at the first failed file, and files copied before it
                            // stay at the destination.
                            throw new IOException(string.Format("xcopy({0}, {1}, {2}, ..., ...) - {3} not copied", sSource, sDestination, bOverwrite, sFile));
                        }
                    }
                    catch (IOException ex)
                    {
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes depth first, removing subfolders and then files, so each folder is empty by the
        /// time Directory.Delete runs on it.
        /// </summary>
        public static void DeleteFolder(string sFolder)
        {
            if (!Directory.Exists(sFolder))
                return;

            var arsDirs = Directory.GetDirectories(sFolder);
            foreach (string sDir in arsDirs)
                DeleteFolder(sDir);
        
            var arsFiles = Directory.GetFiles(sFolder);
            foreach (string sFile in arsFiles)
                File.Delete(sFile);
            
            // Trailing backslashes are stripped so that a drive root such as "E:\" becomes "E:"
            // and can be recognised on the next line.
            while (sFolder.Length > 0 && sFolder[sFolder.Length - 1] == '\\')
                sFolder = sFolder.Substring(0, sFolder.Length - 1);

            // A path ending in ':' is a drive root. Its contents are removed, but the root itself
            // is not deleted.
            if (sFolder.Length > 0 && sFolder[sFolder.Length - 1] != ':')
                Directory.Delete(sFolder);
        }

        /// <summary>
        /// Only folders without subfolders are tested and deleted. A parent whose last child folder
        /// is removed in this pass stays until a later call.
        /// </summary>
        public static void DeleteEmptyFolders(string sFolder)
        {
            if (!Directory.Exists(sFolder))
                return;

            var arsDirs = Directory.GetDirectories(sFolder);
            if (0 != arsDirs.GetLength(0))
            {
                foreach (string sDir in arsDirs)
                    DeleteEmptyFolders(sDir);
            }
            else
            {
                var arsFiles = Directory.GetFiles(sFolder);

                if (0 == arsFiles.GetLength(0))
                {
                    while (sFolder.Length > 0 && sFolder[sFolder.Length - 1] == '\\')
                        sFolder = sFolder.Substring(0, sFolder.Length - 1);

                    if (sFolder.Length > 0 && sFolder[sFolder.Length - 1] != ':')
                        Directory.Delete(sFolder);
                }
            }
        }

        /// <summary>
        /// Similar to File.Delete(...), but returns false instead of throwing an exception
        /// </summary>
        /// <param name="sFilename">The file to delete - fully qualified path</param>
        /// <returns></returns>
        public static bool DeleteFile(string sFilename)
        {
            // Returns false for a missing file, a read-only file or a file with no matching allow
            // rule for WriteData. Exceptions from reading the access rules are not caught here.
            if (!IsFileWritable(sFilename))
                return false;

            File.Delete(sFilename);
            return true;
        }

        public static long FileSize(string sFile)
        {
            // A missing file gives 0, the same result as an empty file.
            if (!File.Exists(sFile))
                return 0;
            return new FileInfo(sFile).Length;
        }

        /// <summary>
        /// Checks if sFolder is writable by the current user
        /// </summary>
        /// <param name="sFolder">Folder to check writability</param>
        /// <returns></returns>
        public static bool IsFolderWritable(string sFolder)
        {
            if (!Directory.Exists(sFolder))
                return false;

            try
            {
                // Reads both explicit and inherited rules, with identities given as SIDs so they
                // can be compared with the user's own SID and group SIDs.
                var rules =
                    File.GetAccessControl(sFolder).GetAccessRules(true, true, typeof(SecurityIdentifier));

                bool bWritable = false;

                using WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                var groups = currentUser.Groups;
                string sUserSID = currentUser.User.Value;

                // First pass: any deny rule that covers WriteData for the user or one of the
                // user's groups wins at once, whatever the rule order.
                foreach (FileSystemAccessRule rule in rules)
                {
                    if (groups.Contains(rule.IdentityReference) || (rule.IdentityReference.Value == sUserSID))
                    {
                        if ((rule.AccessControlType == AccessControlType.Deny) && ((rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData))
                            return false;
                    }
                }

                // Second pass: at least one matching allow rule with WriteData is needed, so a
                // folder with no matching rule gives false.
                foreach (FileSystemAccessRule rule in rules)
                {
                    if (groups.Contains(rule.IdentityReference) || (rule.IdentityReference.Value == sUserSID))
                    {
                        if (rule.AccessControlType == AccessControlType.Allow && (rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                            bWritable = true;
                    }
                }
                
                return bWritable;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks if sFilename is writable by the current user
        /// </summary>
        /// <param name="sFilename">File to check writability</param>
        /// <returns></returns>
        public static bool IsFileWritable(string sFilename)
        {
            if (!File.Exists(sFilename))
                return false;

            // The read-only attribute makes the file unwritable before any access rule is checked.
            if ((File.GetAttributes(sFilename) & FileAttributes.ReadOnly) != 0)
                return false;

            // Uses the same deny-then-allow check as IsFolderWritable. There is no catch here, so
            // exceptions from reading the access rules reach the caller.
            var rules =
                File.GetAccessControl(sFilename).GetAccessRules(true, true, typeof(SecurityIdentifier));

            bool bWritable = false;

            using WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            var groups = currentUser.Groups;
            string sUserSID = currentUser.User.Value;

            foreach (FileSystemAccessRule rule in rules)
            {
                if (groups.Contains(rule.IdentityReference) || (rule.IdentityReference.Value == sUserSID))
                {
                    if ((rule.AccessControlType == AccessControlType.Deny) && ((rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData))
                        return false;
                }
            }

            foreach (FileSystemAccessRule rule in rules)
            {
                if (groups.Contains(rule.IdentityReference) || (rule.IdentityReference.Value == sUserSID))
                {
                    if (rule.AccessControlType == AccessControlType.Allow && (rule.FileSystemRights & FileSystemRights.WriteData) == FileSystemRights.WriteData)
                        bWritable = true;
                }
            }

            return bWritable;
        }

        /// <summary>
        /// Lazy breadth-first walk that runs only as results are enumerated. Each folder's files
        /// that match the pattern are yielded, then all of its subfolders are queued, whether or
        /// not they match. A folder that cannot be read is skipped without error.
        /// </summary>
        private static IEnumerable<string> Search(string root, string searchPattern)
        {
            var pending = new Queue<string>();
            pending.Enqueue(root);

            while (pending.Count > 0)
            {
                var path = pending.Dequeue();
                string[] next = null;

                try
                {
                    // If reading the files fails, next stays null and no files from this folder
                    // are yielded.
                    next = Directory.GetFiles(path, searchPattern);
                }
                catch
                {
                    // do nothing
                }

                if (next != null && next.Length != 0)
                {
                    foreach (var subpath in next)
                    {
                        yield return subpath;
                    }
                }

                try
                {
                    next = Directory.GetDirectories(path);
                }
                catch
                {
                    next = null;
                }

                if (next != null && next.Length != 0)
                {
                    foreach (var subpath in next)
                    {
                        pending.Enqueue(subpath);
                    }
                }
            }
        }
		
        /// <summary>
        /// Hashes the whole file stream and returns 32 lowercase hex characters.
        /// </summary>
        public static string GetMD5HashFromFile(string fileName)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] retVal;
            using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                retVal = md5.ComputeHash(file);
            }

            var sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Each byte becomes two lowercase hex digits; for example, byte 10 becomes "0a".
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }

        public static string CalculateMD5Hash(string input)
        {
            MD5 md5 = MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?' before hashing, so strings
            // that differ only in such characters give the same hash.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        public static string GenerateRandomName()
        {
            // Hashes the current tick count together with a new GUID, so names differ even when
            // two are made in the same tick.
            return CalculateMD5Hash(DateTime.Now.Ticks.ToString() + Guid.NewGuid().ToString());
        }

        public static string GenerateTemporaryPath()
        {
            // Only builds a path under the system temp folder; nothing is created on disk.
            return GenerateTemporaryPath(Path.GetTempPath());
        }

        public static string GetExecutingAssemblyFolder()
        {
            // The folder of the assembly that contains this class.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public static string GetExecutingAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GenerateTemporaryPath(string sBasePath)
        {
            // Appends a name made the same way as in GenerateRandomName to the given base path.
            return Path.Combine(sBasePath, CalculateMD5Hash(DateTime.Now.Ticks.ToString() + Guid.NewGuid().ToString()));
        }

        /// <summary>
        /// Tests for the existence of multiple files
        /// </summary>
        /// <param name="arFiles">A collection of files to check for the existence of</param>
        /// <returns>Returns true if all files in the collection exist</returns>
        public static bool CheckFilesExist(IEnumerable<string> arFiles)
        {
            // Relative names are resolved against the folder of the running executable.
            string sMainFolder = Path.GetDirectoryName(Application.ExecutablePath);
            string sFilePath;
            foreach (string s in arFiles)
            {
                // A name is taken as absolute when its second character is ':' (a drive) or its
                // first is '\' (a root or a UNC path); for example, "data\x.txt" becomes the
                // executable folder plus "data\x.txt". An empty collection returns true.
                if (s.Length > 1 && s[1] == ':' || s.Length > 0 && s[0] == '\\')
                    sFilePath = s;
                else
                    sFilePath = Path.Combine(sMainFolder, s);
                if (!File.Exists(sFilePath))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a resource file embedded in the executable
        /// </summary>
        /// <param name="sResourceName">The fully qualified name of the resource file.  e.g. "Galvevik_DAISYcore.Resources.test.DTBook.dtb"</param>
        /// <returns>The contents of the text resource file</returns>
        public static string ReadResourceFile(string sResourceName)
        {
            var assem = Assembly.GetExecutingAssembly();
            if (assem == null)
                throw new Exception(string.Format("ReadResourceFile({0}) - unknown resource name", sResourceName));
            // A null stream means no resource has that name.
            var stream = assem.GetManifestResourceStream(sResourceName);
            if (stream == null)
                throw new Exception(string.Format("ReadResourceFile({0}) - unable to read resource", sResourceName));
            using (var sr = new StreamReader(stream))
            {
                // An empty resource returns an empty string; otherwise the whole text is read, and
                // the using block disposes the reader along with the stream.
                if(sr.Peek() == -1)
                    return "";

                return sr.ReadToEnd();
            }
        }
    }
}
