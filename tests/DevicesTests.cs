/*
 * Tests the USB scan, pen detection, drive-letter mapping, device-change notifications, installer
 * drive steps and OS version against simulated machines. Each test uses Port, Controller and
 * Drives to build an XML machine of controllers, hubs, ports, devices, disks, volumes and taken
 * drive letters. Machine writes it to the test's own temp file and points Win32.MachineFile there
 * before the objects under test are built. Results are read back from those objects and from
 * Win32.GetLogicalDrives, whose bit mask shows the letters in use on the simulated machine.
 * Notification tests hand WM_DEVICECHANGE messages to a USBWatcher, either directly or through a
 * form's message loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using VelreLia.General;
using VelreLia.Installer;
using VelreLia.Pen;
using VelreLia.USB;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// The USB, pen and OS version code on simulated machines written by each test.
    /// </summary>
    public class DevicesTests : IDisposable
    {
        /// <summary>
        /// Each ID has three backslash-separated parts. When Port builds a disk it takes the third
        /// part as the serial, and every '&amp;' is escaped before it goes into the XML.
        /// </summary>
        private const string c_sRecorderPen = @"USB\VID_03EB&PID_2036\12345";
        private const string c_sPenPal = @"USB\VID_1234&PID_5678\012345";
        private const string c_sKeyboard = @"USB\VID_046D&PID_C31C\6&1F2E3D&0&1";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own file name and no
        /// test reads another's machine.
        /// </summary>
        private readonly string m_sMachineFile = Path.Combine(Path.GetTempPath(), "devices-" + Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            // MachineFile is cleared before the file is deleted, so nothing after this test reads
            // its machine; the next test sets its own through Machine.
            Win32.MachineFile = null;
            File.Delete(m_sMachineFile);
        }

        private void Machine(string sInside)
        {
            // To change the machine midway, a test calls Machine again, as the OS version test
            // does with Machine(""), or rewrites the same file, as the watcher test does.
            File.WriteAllText(m_sMachineFile, "<machine>" + sInside + "</machine>");
            Win32.MachineFile = m_sMachineFile;
        }

        /// <summary>
        /// A form that hands its messages to a watcher, as the library's callers do.
        /// </summary>
        private class WatchingForm : Form
        {
            public USBWatcher Watcher;

            protected override void WndProc(ref Message m)
            {
                // The test assigns Watcher only after the form is shown, so messages that arrive
                // earlier skip it; every message still goes on to the base WndProc.
                if (Watcher != null)
                    Watcher.ProcessWndProc(ref m);
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// A port with a device; with volume attributes the device is a disk with one volume.
        /// </summary>
        private static string Port(string sDeviceID, string sVolume = null)
        {
            // For example, Port(c_sRecorderPen, "letter='E'") gives a device with id
            // USB\VID_03EB&amp;PID_2036\12345 holding a disk USBSTOR\DISK&amp;VEN_PEN\12345&amp;0
            // with one volume letter='E'. Split('\\')[2] needs an ID with at least three parts.
            string sDisk = sVolume == null ? "" : "<disk id='" + SecurityElement.Escape(@"USBSTOR\DISK&VEN_PEN\" + sDeviceID.Split('\\')[2] + "&0") + "'><volume " + sVolume + "/></disk>";
            return "<port><device id='" + SecurityElement.Escape(sDeviceID) + "'>" + sDisk + "</device></port>";
        }

        private static string Controller(params string[] asPorts)
        {
            // Each call makes one controller whose hub holds the ports in order. The scan test
            // shows that buses are numbered in controller order, so the second call's device is on
            // Bus1.
            return "<controller><hub>" + string.Concat(asPorts) + "</hub></controller>";
        }

        private static string Drives(string sLetters)
        {
            // Drives("CD") gives two drive elements, for C and D, which the simulated machine then
            // counts as taken letters.
            return string.Concat(sLetters.Select(c => "<drive letter='" + c + "'/>"));
        }

        [Fact]
        public void UsbScan_NamesEachDeviceByBusHubAndPort()
        {
            // The keyboard's port holds a nested hub, so its path gains a Hub part. Scan entries
            // are looked up by the device's path under SYSTEM\CurrentControlSet\Enum.
            Machine(Controller("<port/>", Port(c_sRecorderPen), "<port><hub>" + Port(c_sKeyboard) + "</hub></port>")
                    + Controller(Port(c_sPenPal)));

            USBScan scan = new USBScan();

            Assert.Equal("Bus0/Port0", scan[@"SYSTEM\CurrentControlSet\Enum\" + c_sRecorderPen].BusPath);
            Assert.Equal("Bus0/Hub1/Port0", scan[@"SYSTEM\CurrentControlSet\Enum\" + c_sKeyboard].BusPath);
            Assert.Equal("Bus1/Port0", scan[@"SYSTEM\CurrentControlSet\Enum\" + c_sPenPal].BusPath);
        }

        [Fact]
        public void DeviceScan_KeysEveryPresentUsbDeviceByInstanceID()
        {
            Machine(Controller(Port(c_sRecorderPen, "letter='E'"), Port(c_sKeyboard)));
            // The C# literal "^USB\\\\" is the regex ^USB\\, which matches the literal prefix
            // USB\, so this class accepts every USB device.
            AttachedPens devices = new AttachedPens(new[] { new PenDeviceClass(PenTechnology.ptUnknown, "^USB\\\\", false, "any") });

            devices.RefreshAttachedPens(10);

            // Both devices come back, keyboard included, in bus order; the limit of 10 is above
            // the two present.
            Assert.Equal(new[] { c_sRecorderPen, c_sKeyboard }, devices.Pens.Keys);
        }

        [Theory]
        [InlineData(4, 3)]
        [InlineData(2, 2)]
        public void RefreshAttachedPens_FindsSupportedPensUpToTheLimit(int nMaxPens, int nExpected)
        {
            // Four devices: the recorder pen with drive E, the keyboard, a second device with the
            // same VID and PID but a different serial, and PenPal on the last port.
            Machine(Controller(Port(c_sRecorderPen, "letter='E'"), Port(c_sKeyboard), Port(@"USB\VID_03EB&PID_2036\5&10344491&0&2"), Port(c_sPenPal)));
            AttachedPens pens = new AttachedPens(PenDeviceClass.GetPenClasses());

            // With a limit of 4, the three pens are found and the keyboard matches no pen class.
            // With a limit of 2, the two pens on earlier ports fill the limit, so PenPal is left
            // out.
            Assert.Equal(nExpected, pens.RefreshAttachedPens(nMaxPens));

            Assert.Equal(nExpected, pens.Pens.Count);
            Assert.Equal("RecorderPEN Generation 1", pens[c_sRecorderPen].DeviceClass.Description);
            Assert.Equal("E", pens[c_sRecorderPen].DriveLetter);
            // The PenFriend's serial also matches the earlier "[0-9].*" class, which wins.
            Assert.Equal("RecorderPEN Generation 3 (dark blue)", pens[@"USB\VID_03EB&PID_2036\5&10344491&0&2"].DeviceClass.Description);
            Assert.Equal(nMaxPens > 2, pens.ContainsDeviceID(c_sPenPal));
        }

        [Fact]
        public void MassStorageDevice_FindsItsDiskVolumeAndDriveLetter()
        {
            // An unrelated IDE disk with C is listed first, so the device must pick the disk under
            // its own port, and with it the letter E.
            Machine("<disk id='IDE\\DISK0'><volume letter='C'/></disk>" + Controller(Port(c_sRecorderPen, "letter='E'")));

            USBMassSorageDevice device = new USBMassSorageDevice("pen", c_sRecorderPen);

            Assert.Equal(@"USBSTOR\DISK&VEN_PEN\12345&0", device.DeviceID);
            // DevicePath is the lower-cased DeviceID with each '\' turned into '#', after the \\?\
            // prefix and followed by an interface GUID.
            Assert.Equal(@"\\?\usbstor#disk&ven_pen#12345&0#{53f56307-b6bf-11d0-94f2-00a0c91efb8b}", device.DevicePath);
            Assert.Equal("7:1:1", device.VolumeDevNumId);
            Assert.Equal("E", device.DriveLetter);
        }

        [Theory]
        [InlineData("CDFG", "", "E")]
        [InlineData("CFG", "H", "H")]
        [InlineData("CFG", "f", "D")]
        public void AssignDriveLetter_TakesAFreeRequestElseTheFirstFreeLetterFromC(string sInUse, string sRequested, string sExpected)
        {
            // free='5' gives the pen a volume with no letter, so AssignDriveLetter has a volume to
            // map.
            Machine(Drives(sInUse) + Controller(Port(c_sPenPal, "free='5'")));
            USBMassSorageDevice device = new USBMassSorageDevice("pen", c_sPenPal);

            Assert.True(device.AssignDriveLetter(sRequested));

            Assert.Equal(sExpected, device.DriveLetter);
            // A second object built afterwards reads the same letter, so the mapping is held by
            // the simulated machine and not only by the first object.
            Assert.Equal(sExpected, new USBMassSorageDevice("pen", c_sPenPal).DriveLetter);
        }

        [Fact]
        public void AssignDriveLetter_ThrowsWhenNoLetterIsFree()
        {
            // Every letter from C to Z is taken, and the search never goes below C, so no letter
            // is left.
            Machine(Drives("CDEFGHIJKLMNOPQRSTUVWXYZ") + Controller(Port(c_sPenPal, "free='5'")));
            USBMassSorageDevice device = new USBMassSorageDevice("pen", c_sPenPal);

            Assert.Throws<SystemException>(() => device.AssignDriveLetter(""));
        }

        [Fact]
        public void AssignDriveLetter_FailsForADeviceCopiedFromTheBusScanAsItHasNoDiskPath()
        {
            Machine(Controller(Port(c_sPenPal, "free='5'")));
            // A device copied from the USBScan entry has no disk path, so AssignDriveLetter
            // returns false; the zero mask shows that nothing was mapped.
            USBMassSorageDevice device = new USBMassSorageDevice(new USBScan()[@"SYSTEM\CurrentControlSet\Enum\" + c_sPenPal]);

            Assert.False(device.AssignDriveLetter(""));
            Assert.Equal(0U, Win32.GetLogicalDrives());
        }

        [Fact]
        public void RemoveDriveLetter_FreesAndForgetsTheLetterSoItCanBeMappedAgain()
        {
            Machine(Controller(Port(c_sPenPal, "letter='E'")));
            USBMassSorageDevice device = new USBMassSorageDevice("pen", c_sPenPal);

            Assert.True(device.RemoveDriveLetter());

            Assert.Equal("", device.DriveLetter);
            Assert.Equal(0U, Win32.GetLogicalDrives());
            // With no letter left to remove, a second call returns false.
            Assert.False(device.RemoveDriveLetter());
            Assert.True(device.AssignDriveLetter("K"));
            // Bit 0 of the mask is A, so K is bit 10: 1 << 10 = 1024.
            Assert.Equal(1U << 10, Win32.GetLogicalDrives());
        }

        [Fact]
        public void GetFreeSpace_ReadsTheMappedVolumeElseZero()
        {
            // Only the recorder pen's volume has a letter, so only it reports free space; PenPal's
            // volume has 3000 free, but without a letter it reads 0.
            Machine(Controller(Port(c_sRecorderPen, "letter='E' free='1500' total='2000'"), Port(c_sPenPal, "free='3000'")));

            Assert.Equal(1500UL, new USBMassSorageDevice("pen", c_sRecorderPen).GetFreeSpace());
            Assert.Equal(0UL, new USBMassSorageDevice("pen", c_sPenPal).GetFreeSpace());
        }

        [Fact]
        public void ScanRecordings_KeysEachNumberOnceAndRemovesTheLetterItMapped()
        {
            Machine(Controller(Port(c_sPenPal, "free='5'")));
            AttachedPen pen = new AttachedPen("pen", PenDeviceClass.GetPenClasses().First(), c_sPenPal);
            string sCurrent = Environment.CurrentDirectory;
            string sFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // The current folder is switched to a new temp folder, so the relative "C:\Rec" below
            // is created there; the original folder is restored in the finally block.
            Environment.CurrentDirectory = sFolder;
            // Under Mono "C:\Rec" names one folder in the current folder, and a move keeps the '\'
            // that begins each file name, so the scan finds the files as on the pen's drive.
            Directory.CreateDirectory(@"C:\Rec");
            try
            {
                // Both names carry the number 5, so the scan must keep a single entry for them.
                foreach (string sFile in new[] { "Rec5.wav", "Rec05.wav" })
                {
                    File.WriteAllText(sFile, "");
                    // Under Mono, the '/' makes the target sit inside the "C:\Rec" folder, under
                    // the name "\Rec5.wav".
                    File.Move(sFile, @"C:\Rec/\" + sFile);
                }

                pen.ScanRecordings();

                Assert.Equal(new[] { 5 }, pen.Recordings.Keys);
                // The machine has no drives, so the scan maps C for the pen's volume; the empty
                // letter and zero mask show it unmapped C again afterwards.
                Assert.Equal("", pen.DriveLetter);
                Assert.Equal(0U, Win32.GetLogicalDrives());
            }
            finally
            {
                // Mono deletes no folder with a '\' in its name.
                Directory.Move(@"C:\Rec", "Rec");
                Environment.CurrentDirectory = sCurrent;
                Directory.Delete(sFolder, true);
            }
        }

        private static void Send(USBWatcher watcher, int nEvent, IntPtr lParam)
        {
            // The window handle is zero and wParam carries the event code. The buffer is freed as
            // soon as ProcessWndProc returns, so the watcher must read lParam during the call.
            Message m = Message.Create(IntPtr.Zero, Win32.WM_DEVICECHANGE, new IntPtr(nEvent), lParam);
            watcher.ProcessWndProc(ref m);
            Marshal.FreeHGlobal(lParam);
        }

        private static IntPtr InterfaceBroadcast(string sDeviceInterfacePath)
        {
            Win32.DEV_BROADCAST_DEVICEINTERFACE broadcast = new Win32.DEV_BROADCAST_DEVICEINTERFACE
            {
                dbcc_size = (uint)Marshal.SizeOf(typeof(Win32.DEV_BROADCAST_DEVICEINTERFACE)),
                dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE,
                dbcc_classguid = Win32.GUID_DEVINTERFACE_USB_DEVICE,
                dbcc_name = sDeviceInterfacePath
            };
            // The buffer is sized from the struct's own dbcc_size. Because the memory is new,
            // StructureToPtr is told not to free any old contents.
            IntPtr lParam = Marshal.AllocHGlobal((int)broadcast.dbcc_size);
            Marshal.StructureToPtr(broadcast, lParam, false);
            return lParam;
        }

        /// <summary>
        /// DEV_BROADCAST_VOLUME: size, type, reserved, unit mask (here E:), flags.
        /// </summary>
        private static IntPtr VolumeBroadcast()
        {
            IntPtr lParam = Marshal.AllocHGlobal(20);
            // Five 4-byte ints fill the 20 bytes. In the unit mask 1 << 4 = 16, which is bit 4,
            // counting A as bit 0.
            int[] anFields = { 20, Win32.DBT_DEVTYP_VOLUME, 0, 1 << 4, 0 };
            Marshal.Copy(anFields, 0, lParam, anFields.Length);
            return lParam;
        }

        [Fact]
        public void UsbWatcher_RaisesInsertedAtTheVolumeAfterAnInterfaceAndRemovedAtOnce()
        {
            const string sPath = @"\\?\usb#vid_03eb&pid_2036#12345#{a5dcbf10-6530-11d2-901f-00c04fb951ed}";
            // No machine is set here: the removal and insertion events are named from the
            // interface path alone, upper-cased with each '#' turned into '\'.
            USBWatcher watcher = new USBWatcher(new NativeWindow());
            string sInserted = null, sRemoved = null;
            watcher.DeviceInserted += s => sInserted = s;
            watcher.DeviceRemoved += s => sRemoved = s;

            Send(watcher, Win32.DBT_DEVICEARRIVAL, InterfaceBroadcast(sPath));
            // An interface arrival on its own raises nothing; the watcher waits for the volume
            // that follows.
            Assert.Null(sInserted);
            Send(watcher, Win32.DBT_DEVICEARRIVAL, VolumeBroadcast());
            Assert.Equal(c_sRecorderPen, sInserted);

            // A removal is raised at the interface message itself, with no volume message after
            // it.
            Send(watcher, Win32.DBT_DEVICEREMOVECOMPLETE, InterfaceBroadcast(sPath));
            Assert.Equal(c_sRecorderPen, sRemoved);
        }

        [Fact]
        public void UsbWatcher_RaisesInsertedAndRemovedWhenADeviceComesAndGoesInTheMachineFile()
        {
            Machine(Controller(Port(c_sKeyboard)));
            using (WatchingForm frm = new WatchingForm())
            {
                // The form is shown before the watcher is made, so its handle already exists when
                // USBWatcher receives the form.
                frm.Show();
                frm.Watcher = new USBWatcher(frm);
                string sInserted = null, sRemoved = null;
                frm.Watcher.DeviceInserted += s => sInserted = s;
                frm.Watcher.DeviceRemoved += s => sRemoved = s;

                // Adding PenPal, which has a letter, to the file is the only change the watcher
                // can notice.
                File.WriteAllText(m_sMachineFile, "<machine>" + Controller(Port(c_sKeyboard), Port(c_sPenPal, "letter='E'")) + "</machine>");
                // The loop pumps messages for at most 250 × 20 ms = 5 s and stops as soon as the
                // event has been raised.
                for (int i = 0; i < 250 && sInserted == null; i++, Thread.Sleep(20))
                    Application.DoEvents();
                Assert.Equal(c_sPenPal, sInserted);
                Assert.Null(sRemoved);

                File.WriteAllText(m_sMachineFile, "<machine>" + Controller(Port(c_sKeyboard)) + "</machine>");
                for (int i = 0; i < 250 && sRemoved == null; i++, Thread.Sleep(20))
                    Application.DoEvents();
                Assert.Equal(c_sPenPal, sRemoved);
            }
        }

        // Rolled back in the same run, or from the .tlg of an interrupted run by a new installer.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MapDriveStep_MapsAndSetsTheVariableAndRollbackUnmaps(bool bFromLog)
        {
            Machine(Drives("CD") + Controller(Port(c_sPenPal, "free='5'")));
            AttachedPens pens = new AttachedPens(PenDeviceClass.GetPenClasses());
            // C and D are taken, so the map step below is expected to give PenPal E.
            pens.RefreshAttachedPens(1);
            AttachedPen device = pens.Pens[c_sPenPal];
            MLInstaller installer = new MLInstaller();
            installer.Queue.QueueBeginInstallTransaction("map");
            installer.Queue.QueueMapDriveToUSBMassStorageDevice("map", device, "", "@PEN@");
            // Without the end step the transaction stays open, and its .tlg log next to the
            // installer assembly is what a later installer rolls back from.
            if (!bFromLog)
                installer.Queue.QueueEndInstallTransaction("map");
            string sLog = Path.Combine(Path.GetDirectoryName(typeof(MLInstaller).Assembly.Location),
                                       installer.Queue.OfType<BeginTransactionInstallerAction>().Single().TransactionID + ".tlg");

            installer.Install();
            Assert.Equal(@"E:\", installer.Vars["@PEN@"]);
            // 0x1C sets bits 2, 3 and 4, which are C, D and E: the two taken drives plus the pen's
            // new letter.
            Assert.Equal(0x1CU, Win32.GetLogicalDrives());

            if (bFromLog)
            {
                new MLInstaller(sLog).Rollback();
                File.Delete(sLog);
            }
            else
            {
                installer.Rollback();
                Assert.Equal("", device.DriveLetter);
            }
            // 0xC is C and D alone, so the pen's E was unmapped on either rollback path.
            Assert.Equal(0xCU, Win32.GetLogicalDrives());
        }

        [Fact]
        public void UnmapDriveStep_UnmapsAndClearsTheVariableAndRollbackMapsAgain()
        {
            Machine(Controller(Port(c_sPenPal, "letter='G'")));
            USBMassSorageDevice device = new USBMassSorageDevice("pen", c_sPenPal);
            MLInstaller installer = new MLInstaller();
            // The variable is preset as an earlier map step would have left it, so the unmap step
            // has a value to clear.
            installer.Vars["@PEN@"] = @"G:\";
            installer.Queue.QueueBeginInstallTransaction("unmap");
            installer.Queue.QueueUnmapDriveToUSBMassStorageDevice("unmap", device, "@PEN@");
            installer.Queue.QueueEndInstallTransaction("unmap");

            installer.Install();
            Assert.Equal("", installer.Vars["@PEN@"]);
            Assert.Equal(0U, Win32.GetLogicalDrives());

            installer.Rollback();
            // The undo asks for no letter, so the device gets the first free one.
            Assert.Equal(@"C:\", installer.Vars["@PEN@"]);
            Assert.Equal("C", device.DriveLetter);
        }

        [Fact]
        public void OSVersion_NamesAndServicePackComeFromTheMachinesVersion()
        {
            // The service pack text comes back with a leading space.
            Machine("<version major='6' minor='1' platform='2' csd='Service Pack 1' producttype='1' product='48'/>");
            // The name switches on the runtime's platform, Unix under Mono, once the version is read.
            Assert.Equal("UNIX", OSVersion.GetOSName());
            Assert.Equal(" Service Pack 1", OSVersion.GetOSServicePack());

            // An empty machine has no version, so both the name and the service pack are empty.
            Machine("");
            Assert.Equal("", OSVersion.GetOSName());
            Assert.Equal("", OSVersion.GetOSServicePack());
        }
    }
}
