/*
 * Runs the installer's action queue against real files under a new temporary folder for each test
 * instance. Each test queues steps on one shared installer and calls Install, and often Rollback,
 * then checks the files, the variables and the progress weights reported. The constructor points
 * the undelete folder into the temporary root and records every progress weight in order, so tests
 * can check the last value or every value seen. Dispose removes the whole root. Transaction tests
 * find their log file through the queued begin action. Tests that leave a log behind delete it
 * themselves, because it lies outside the temporary root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using VelreLia.Installer;
using Xunit;

namespace Tests.Installer
{
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The folder name is unique per test instance, and xUnit builds a new instance for each
        /// test, so tests never share files.
        /// </summary>
        private readonly string m_sRoot = Path.Combine(Path.GetTempPath(), "InstallerTests-" + Guid.NewGuid().ToString("N"));
        private readonly MLInstaller m_installer = new MLInstaller();
        /// <summary>
        /// Only the weight of each progress event is kept; its description is dropped.
        /// </summary>
        private readonly List<long> m_lstProgress = new List<long>();

        public InstallerTests()
        {
            Directory.CreateDirectory(m_sRoot);
            // The variable names a folder inside the root, so whatever the installer leaves there
            // is removed by Dispose, and the transaction test can check that rollback empties it.
            m_installer.Vars["@UNDELETEFOLDER@"] = Path.Combine(m_sRoot, "undelete");
            m_installer.InstallerProgress += (sDescription, lWeight) => m_lstProgress.Add(lWeight);
        }

        public void Dispose()
        {
            // The recursive delete also takes the undelete folder and every file the tests created
            // under the root.
            Directory.Delete(m_sRoot, true);
        }

        private string Root(string sName)
        {
            return Path.Combine(m_sRoot, sName);
        }

        private string WriteFile(string sName, string sText)
        {
            File.WriteAllText(Root(sName), sText);
            return Root(sName);
        }

        // The log of a transaction lies beside VelreLia.dll, named after its TransactionID.
        private string TransactionLogOf(MLInstaller installer)
        {
            // Single throws unless exactly one begin action is queued, so call this only after one
            // QueueBeginInstallTransaction.
            var begin = installer.Queue.OfType<BeginTransactionInstallerAction>().Single();
            return Path.Combine(Path.GetDirectoryName(typeof(MLInstaller).Assembly.Location), begin.TransactionID + ".tlg");
        }

        // Creates a folder, copies a file into it and deletes another file, inside a transaction.
        private void QueueFileSteps(string sCopied, string sDeleted)
        {
            // The transaction is left open here: callers either queue its end or leave the end out
            // to simulate an interrupted run.
            m_installer.Queue.QueueBeginInstallTransaction("Install");
            m_installer.Queue.QueueCreateFolder("Create folder", Root("app"));
            m_installer.Queue.QueueFileCopy("Copy file", sCopied, Path.Combine(Root("app"), "a.txt"));
            m_installer.Queue.QueueFileDelete("Delete file", sDeleted);
        }

        // bExisting: the folder and the file copied into it are there before the install.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TransactionInstallsAndRollsBackInTheSameRun(bool bExisting)
        {
            // bExisting decides whether rollback must bring back earlier content or remove the
            // copied file altogether.
            string sSource = WriteFile("a.txt", "0123456789");
            string sOld = WriteFile("old.txt", "old content");
            if (bExisting)
            {
                Directory.CreateDirectory(Root("app"));
                WriteFile(Path.Combine("app", "a.txt"), "earlier a");
            }
            QueueFileSteps(sSource, sOld);
            m_installer.Queue.QueueEndInstallTransaction("Install");
            // The path is read before Install because a completed transaction removes its log, as
            // the assertion after Install checks.
            string sLog = TransactionLogOf(m_installer);

            m_installer.Install();

            Assert.Equal("0123456789", File.ReadAllText(Path.Combine(Root("app"), "a.txt")));
            Assert.False(File.Exists(sOld));
            Assert.False(File.Exists(sLog));
            // Once every step has run, the last progress report equals the whole queue weight.
            Assert.Equal(m_installer.QueueWeight, m_lstProgress.Last());

            m_installer.Rollback();

            if (bExisting)
            {
                Assert.Equal("earlier a", File.ReadAllText(Path.Combine(Root("app"), "a.txt")));
            }
            else
            {
                Assert.False(File.Exists(Path.Combine(Root("app"), "a.txt")));
            }
            Assert.Equal("old content", File.ReadAllText(sOld));
            // Nothing may be left in the undelete folder after rollback.
            Assert.Empty(Directory.GetFiles(Root("undelete")));
        }

        /// <summary>
        /// Queued as the rollback function with null in place of the install function, so only a
        /// rollback writes the marker file at the path given as the first argument.
        /// </summary>
        public static bool WriteRollbackMarker(ref Dictionary<string, string> vars, object[] arArguments)
        {
            File.WriteAllText((string)arArguments[0], "rolled back");
            return true;
        }

        [Fact]
        public void InterruptedTransactionRollsBackFromItsLogInALaterRun()
        {
            string sSource = WriteFile("a.txt", "0123456789");
            string sOld = WriteFile("old.txt", "old content");
            QueueFileSteps(sSource, sOld);
            // Weight 3. The marker can only appear if the later installer runs this rollback
            // function from the log.
            m_installer.Queue.QueueCustomFunction("Custom", null, WriteRollbackMarker, new object[] { Root("marker.txt") }, 3);
            // No end of transaction: the run stops with its log on disk.
            string sLog = TransactionLogOf(m_installer);
            m_installer.Install();
            Assert.True(File.Exists(sLog));

            try
            {
                // This installer is built from the log file alone and must undo every step
                // recorded by the first run.
                var later = new MLInstaller(sLog);
                var lstProgress = new List<long>();
                later.InstallerProgress += (sDescription, lWeight) => lstProgress.Add(lWeight);
                later.Rollback();

                Assert.False(File.Exists(Path.Combine(Root("app"), "a.txt")));
                Assert.Equal("old content", File.ReadAllText(sOld));
                Assert.Equal("rolled back", File.ReadAllText(Root("marker.txt")));
                // Rollback progress counts down: the first report is above zero and the last is
                // zero.
                Assert.True(lstProgress.First() > 0);
                Assert.Equal(0, lstProgress.Last());
            }
            finally
            {
                // The log lies beside the assembly, outside the temporary root, so it is deleted
                // here even when an assertion fails.
                File.Delete(sLog);
            }
        }

        [Fact]
        public void VariablesAreSetAndExpandedByLaterSteps()
        {
            string sSource = WriteFile("a.txt", "0123456789");
            // @DEST@ is set at run time and @TMP@ receives the path of a new folder under the
            // root. The copies below use both names inside their paths, so they must see values
            // set by earlier steps.
            m_installer.Queue.QueueSetVariable("Set", "@DEST@", Root("out"));
            m_installer.Queue.QueueCreateTemporaryFolder("Temp", m_sRoot, "@TMP@");
            m_installer.Queue.QueueFileCopy("Copy to temp", sSource, Path.Combine("@TMP@", "b.txt"));
            m_installer.Queue.QueueFileCopy("Copy to dest", Path.Combine("@TMP@", "b.txt"), Path.Combine("@DEST@", "c.txt"));

            m_installer.Install();

            Assert.Equal(Root("out"), m_installer.Vars["@DEST@"]);
            // The temporary folder's own name is generated, so only its parent is checked.
            Assert.Equal(m_sRoot, Path.GetDirectoryName(m_installer.Vars["@TMP@"]));
            Assert.True(File.Exists(Path.Combine(m_installer.Vars["@TMP@"], "b.txt")));
            Assert.Equal("0123456789", File.ReadAllText(Path.Combine(Root("out"), "c.txt")));
        }

        [Fact]
        public void CustomFunctionRunsAndItsRollbackFunctionUndoesIt()
        {
            var arArguments = new object[] { "value" };
            var lstCalls = new List<string>();
            m_installer.Queue.QueueBeginInstallTransaction("Install");
            // The rollback lambda removes the variable that the install lambda set, and lstCalls
            // records the order of the two calls. Weight 7 becomes the last progress value after
            // install.
            m_installer.Queue.QueueCustomFunction("Custom",
                (ref Dictionary<string, string> vars, object[] args) => { lstCalls.Add("install"); vars["@RESULT@"] = (string)args[0]; return true; },
                (ref Dictionary<string, string> vars, object[] args) => { lstCalls.Add("rollback"); vars.Remove("@RESULT@"); return true; },
                arArguments, 7);
            m_installer.Queue.QueueEndInstallTransaction("Install");

            m_installer.Install();
            Assert.Equal("value", m_installer.Vars["@RESULT@"]);
            Assert.Equal(7, m_lstProgress.Last());

            m_installer.Rollback();
            Assert.Equal(new[] { "install", "rollback" }, lstCalls);
            Assert.False(m_installer.Vars.ContainsKey("@RESULT@"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DownloadIsKeptOnlyWithTheRightMD5(bool bRightChecksum)
        {
            // 19 characters repeated 2000 times give 38000 bytes. The MD5 is written as 32
            // lowercase hex digits, the form passed to QueueDownloadFile.
            byte[] content = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("downloaded content ", 2000)));
            string sMD5 = string.Concat(MD5.Create().ComputeHash(content).Select(b => b.ToString("x2")));
            string sDestination = Path.Combine(Root("download"), "file.bin");

            // Binding to port 0 lets the system pick a free port. The TCP listener is stopped
            // again so the HttpListener can take that port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int nPort = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", nPort));
                listener.Start();
                // Serves exactly one request, sending the length as Content-Length before the
                // body.
                Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                    context.Response.Close();
                });

                m_installer.Queue.QueueBeginInstallTransaction("Install");
                // The expected size is passed along with the URL. In the wrong case a fixed
                // 32-digit hex string that does not match the content replaces the real checksum.
                m_installer.Queue.QueueDownloadFile("Download", string.Format("http://127.0.0.1:{0}/file.bin", nPort), content.Length, sDestination, bRightChecksum ? sMD5 : "0123456789abcdef0123456789abcdef");
                string sLog = TransactionLogOf(m_installer);
                try
                {
                    if (bRightChecksum)
                    {
                        m_installer.Install();
                        Assert.Equal(content, File.ReadAllBytes(sDestination));
                        Assert.Contains((long)content.Length, m_lstProgress);
                        // The download's weight is its size plus a quarter: 38000 is reported
                        // along the way, and 38000 + 9500 = 47500 at the end.
                        Assert.Equal(content.Length + content.Length / 4, m_lstProgress.Last());
                    }
                    else
                    {
                        var ex = Assert.Throws<MLInstallException>(() => m_installer.Install());
                        // The installer wraps the step's failure, and the inner message calls the
                        // file corrupt. Rollback must then remove the downloaded file.
                        Assert.Contains("corrupt", ex.InnerException.Message);
                        m_installer.Rollback();
                        Assert.False(File.Exists(sDestination));
                    }
                }
                finally
                {
                    // No end of transaction is queued, so the log stays on disk in both cases and
                    // is removed here.
                    File.Delete(sLog);
                }
            }
        }

        // A folder holding x.txt (10 bytes) and sub/y.txt (20 bytes).
        private string TwoLevelFolder()
        {
            Directory.CreateDirectory(Path.Combine(Root("src"), "sub"));
            File.WriteAllText(Path.Combine(Root("src"), "x.txt"), new string('x', 10));
            File.WriteAllText(Path.Combine(Root("src"), "sub", "y.txt"), new string('y', 20));
            return Root("src");
        }

        // The folder actions join target and file name with a backslash, which the copy takes as
        // a separator, as Windows does.
        private void AssertTwoLevelFolderArrived(string sTarget)
        {
            Assert.Equal(new string('x', 10), File.ReadAllText(Path.Combine(sTarget, "x.txt")));
            Assert.Equal(new string('y', 20), File.ReadAllText(Path.Combine(sTarget, "sub", "y.txt")));
        }

        // RecursiveCopy reports progress per chunk as a share of the bytes to copy (S1, S2).
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RecursiveCopyProgressStaysWithinItsWeight(bool bFolder)
        {
            // Folder case: the weight is the byte total, 10 + 20 = 30. Single-file case: the queue
            // weight comes out as 500.
            string sSource = TwoLevelFolder();
            if (bFolder)
            {
                m_installer.Queue.QueueRecursiveCopy("Copy folder", sSource, Root("copy"), m_installer.Vars);
            }
            else
            {
                m_installer.Queue.QueueRecursiveCopy("Copy file", Path.Combine(sSource, "sub", "y.txt"), Root("copy.txt"), m_installer.Vars);
            }

            m_installer.Install();

            long lWeight = m_installer.QueueWeight;
            Assert.Equal(bFolder ? 30 : 500, lWeight);
            // Every report lies within 0 to the weight. For the folder, at least one report falls
            // strictly between, which shows progress is reported per chunk.
            Assert.All(m_lstProgress, l => Assert.InRange(l, 0, lWeight));
            if (bFolder)
            {
                Assert.Contains(m_lstProgress, l => l > 0 && l < lWeight);
                AssertTwoLevelFolderArrived(Root("copy"));
            }
            Assert.Equal(lWeight, m_lstProgress.Last());
        }

        [Fact]
        public void RecursiveDeleteRollsBackFilesOfTheSameNameInDifferentFolders()
        {
            // sub/x.txt shares its name with the top-level x.txt, so rollback must keep the two
            // deleted files apart and restore each to its own folder.
            string sSource = TwoLevelFolder();
            File.WriteAllText(Path.Combine(sSource, "sub", "x.txt"), "other x");
            m_installer.Queue.QueueBeginInstallTransaction("Install");
            m_installer.Queue.QueueRecursiveDelete("Delete folder", sSource);
            m_installer.Queue.QueueEndInstallTransaction("Install");

            m_installer.Install();
            Assert.Empty(Directory.GetFiles(sSource, "*", SearchOption.AllDirectories));
            m_installer.Rollback();

            AssertTwoLevelFolderArrived(sSource);
            Assert.Equal("other x", File.ReadAllText(Path.Combine(sSource, "sub", "x.txt")));
        }

        [Fact]
        public void RecursiveMovePutsEveryFileUnderTheTargetAndRemovesTheSource()
        {
            string sSource = TwoLevelFolder();
            // The whole tree moves. Afterwards the source must hold no files, while its folders
            // are not checked.
            m_installer.Queue.QueueRecursiveMove("Move folder", sSource, Root("moved"), m_installer.Vars);

            m_installer.Install();

            AssertTwoLevelFolderArrived(Root("moved"));
            Assert.Empty(Directory.GetFiles(sSource, "*", SearchOption.AllDirectories));
        }

        // A copy onto a folder fails; the source of the move must stay, whether installing or
        // rolling back.
        [Theory]
        [InlineData(enumMLInstallerMode.Install)]
        [InlineData(enumMLInstallerMode.Rollback)]
        public void MoveKeepsItsSourceWhenTheCopyFails(enumMLInstallerMode mode)
        {
            string sSource = WriteFile("a.txt", "0123456789");
            Directory.CreateDirectory(Root("folder"));
            // A property cannot be passed by ref, so the dictionary is held in a local first.
            var vars = m_installer.Vars;

            // DoAction is called directly rather than through Install, with null as the second
            // argument. The destination is an existing folder, so the copy fails and DoAction
            // returns false.
            Assert.False(new MoveFileInstallerAction("Move", sSource, Root("folder")).DoAction(m_installer, null, ref vars, mode));

            Assert.Equal("0123456789", File.ReadAllText(sSource));
        }

        [Fact]
        public void CopyWithoutOverwriteKeepsAnExistingDestination()
        {
            string sSource = WriteFile("a.txt", "0123456789");
            string sDestination = WriteFile("b.txt", "kept");

            // With overwrite false and an existing destination, the copy returns false and leaves
            // the destination untouched.
            Assert.False(VelreLia.General.FileSystem.FileCopyWithProgress(sSource, sDestination, false, null, null));

            Assert.Equal("kept", File.ReadAllText(sDestination));
        }

        // bRelative: the source is given as "src", a name that is also part of a file name in it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void XcopyPutsEveryFileUnderTheTarget(bool bRelative)
        {
            string sSource = TwoLevelFolder();
            // The file name src.txt contains the source name, yet it must still arrive as
            // sub/src.txt under the target.
            File.WriteAllText(Path.Combine(sSource, "sub", "src.txt"), "src");
            string sCurrentDirectory = Environment.CurrentDirectory;
            // The relative case resolves "src" against the current directory. It is set to the
            // root here and restored in finally, because the current directory is process-wide.
            Environment.CurrentDirectory = m_sRoot;
            try
            {
                VelreLia.General.FileSystem.xcopy(bRelative ? "src" : sSource, Root("xcopied"), true, null, null);
            }
            finally
            {
                Environment.CurrentDirectory = sCurrentDirectory;
            }

            AssertTwoLevelFolderArrived(Root("xcopied"));
            Assert.Equal("src", File.ReadAllText(Path.Combine(Root("xcopied"), "sub", "src.txt")));
        }

        [Fact]
        public void DequeueActionRemovesEveryStepWithTheIdentifier()
        {
            string sKept = WriteFile("kept.txt", "kept");
            string sOther = WriteFile("other.txt", "other");
            m_installer.Queue.QueueFileDelete("Delete", sKept);
            m_installer.Queue.QueueFileDelete("Delete again", sKept);
            m_installer.Queue.QueueFileDelete("Delete other", sOther);

            // Both steps queued with kept.txt go, leaving only the delete of other.txt.
            m_installer.Queue.DequeueAction(sKept);
            m_installer.Install();

            Assert.Single(m_installer.Queue);
            Assert.True(File.Exists(sKept));
            Assert.False(File.Exists(sOther));
        }

        [Fact]
        public void FailingStepStopsTheInstallWithMLInstallException()
        {
            string sSource = WriteFile("a.txt", "0123456789");
            // The first step fails because the folder does not exist, so the copy queued after it
            // never runs. The message is also stored in @ERROR_MESSAGE@.
            m_installer.Queue.QueueRecursiveDelete("Delete missing", Root("missing"));
            m_installer.Queue.QueueFileCopy("Copy", sSource, Root("b.txt"));

            var ex = Assert.Throws<MLInstallException>(() => m_installer.Install());

            Assert.Contains("target not found", ex.InnerException.Message);
            Assert.Contains("target not found", m_installer.Vars["@ERROR_MESSAGE@"]);
            Assert.False(File.Exists(Root("b.txt")));
        }
    }
}
