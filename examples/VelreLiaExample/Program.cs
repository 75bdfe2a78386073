using System;
using System.IO;
using System.Linq;

using VelreLia.General;
using VelreLia.Installer;
using VelreLia.Pen;
using VelreLia.USB;

namespace VelreLiaExample
{
	/// <summary>
	/// On a simulated machine: installs a small queue (a folder and a drive letter for a pen) and
	/// rolls it back, then lists the USB devices and the attached pens with their drive letters.
	/// Usage: VelreLiaExample.exe machine.xml (e.g. stubs/Windows/sample-machine.xml); without an
	/// argument the machine named by VELRELIA_MACHINE is used.
	/// </summary>
	static class Program
	{
		static void Main(string[] args)
		{
			if (args.Length > 0)
			{
				Win32.MachineFile = args[0];
			}

			// The device to map: the first pen without a drive letter.
			AttachedPens pens = new AttachedPens(PenDeviceClass.GetPenClasses());
			pens.RefreshAttachedPens(4);
			USBMassSorageDevice penToMap = new USBMassSorageDevice("Pen", pens.Pens.First(kvp => kvp.Value.DriveLetter == "").Key);

			string sFolder = Path.Combine(Path.GetTempPath(), "VelreLiaExample");
			string sCopy = Path.Combine(sFolder, "machine.xml");
			MLInstaller installer = new MLInstaller();
			installer.Queue.QueueBeginInstallTransaction("Example");
			installer.Queue.QueueCreateFolder("Create a folder", sFolder);
			installer.Queue.QueueFileCopy("Copy the machine file", Win32.MachineFile, sCopy);
			installer.Queue.QueueMapDriveToUSBMassStorageDevice("Map a drive letter to the pen", penToMap, "", "@PEN@");
			installer.Queue.QueueEndInstallTransaction("Example");
			installer.Install();
			Console.WriteLine("Installed:   {0} exists: {1}; pen mapped to {2}", sCopy, File.Exists(sCopy), installer.Vars["@PEN@"]);
			installer.Rollback();
			Console.WriteLine("Rolled back: {0} exists: {1}; pen drive letter: '{2}'", sCopy, File.Exists(sCopy), penToMap.DriveLetter);
			// The undo of a created folder removes the files in it, not the folder.
			Directory.Delete(sFolder);

			// Every USB device, found as a "pen" of a class that matches any USB ID; the bus scan
			// keys a device by its registry key under Enum.
			USBScan scan = new USBScan();
			AttachedPens devices = new AttachedPens(new[] { new PenDeviceClass(PenTechnology.ptUnknown, "^USB\\\\", false, "USB device") });
			devices.RefreshAttachedPens(int.MaxValue);
			Console.WriteLine("\nUSB devices:");
			foreach (string sDeviceID in devices.Pens.Keys)
			{
				USBDevice device = scan[@"SYSTEM\CurrentControlSet\Enum\" + sDeviceID];
				Console.WriteLine("  {0,-16} {1,-38} {2,-14} {3}", device.BusPath, sDeviceID, device.ProductDescription, DriveText(devices[sDeviceID]));
			}

			pens.RefreshAttachedPens(4);
			Console.WriteLine("\nAttached pens:");
			foreach (AttachedPen pen in pens)
			{
				Console.WriteLine("  {0} ({1}) {2}", pen.DeviceClass.Description, pen, DriveText(pen));
			}
		}

		static string DriveText(USBMassSorageDevice device)
		{
			return device.DriveLetter == "" ? "no drive letter" : device.DriveLetter + ":";
		}
	}
}
