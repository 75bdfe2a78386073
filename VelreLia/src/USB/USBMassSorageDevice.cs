using System;
using System.Security.Cryptography;


namespace VelreLia.USB
{
	/// <summary>
	/// Summary description for USBMassSorageDevice.
	/// </summary>
	public class USBMassSorageDevice : USBDevice
	{
		// these properties refer to /Root/USBSTOR/Whatever
		private string	m_sName;
		private string	m_sDeviceInstanceID;
		private string	m_sUSBSTORDeviceID;
		private string	m_sUSBSTORDevicePath;

		// these properties refer to /Dev/DiskPartMgr/Whatever/Volumes/Whatever
		private string	m_sVolumeDevNumId;
		private string	m_sVolumePath;
		protected string m_sDriveLetter; // e.g. "F:"


		/// <summary>
		/// Only the name and the drive letter get usable values here; the instance ID and the
		/// volume path stay null.
		/// </summary>
		public USBMassSorageDevice()
		{
			m_sName = "Unknown USB Mass Storage Device";
			m_sUSBSTORDeviceID = "";
			m_sUSBSTORDevicePath = "";
			m_sVolumeDevNumId = null;
			m_sDriveLetter = "";

		}

		/// <summary>
		/// Stores the USBSTOR child of the given instance ID, then looks up its interface path,
		/// volume and current drive letter.
		/// </summary>
		public USBMassSorageDevice(string sName, string sDeviceInstanceID)
		{
			m_sName = sName;
			m_sDeviceInstanceID = sDeviceInstanceID;
			m_sUSBSTORDeviceID = VelreLia.General.Win32.GetChildDeviceIDFromDeviceID(sDeviceInstanceID);
			RefreshDeviceInfo();
		}

		/// <summary>
		/// Copies only the base USB fields; the name, IDs and paths stay null, not empty, and no
		/// drive letter is held.
		/// </summary>
		public USBMassSorageDevice(USBDevice dev) :
			base(dev.DeviceID, dev.HardwareKey, dev.SoftwareKey, dev.DeviceSetupClass,
				dev.Manufacturer, dev.ProductDescription, dev.SerialNumber,
				dev.BusPath, dev.HubDevicePath)
		{
			m_sDriveLetter = "";
		}

		#region Public Instance Properties

		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		public string DeviceID
		{
			get { return m_sUSBSTORDeviceID; }
			set { m_sUSBSTORDeviceID = value; }
		}

		public string DevicePath
		{
			get { return m_sUSBSTORDevicePath; }
			set { m_sUSBSTORDevicePath = value; }
		}

		public string VolumeDevNumId
		{
			get { return m_sVolumeDevNumId; }
			set { m_sVolumeDevNumId = value; }
		}

		public string DriveLetter
		{
			get { return m_sDriveLetter; }
		}

		#endregion

		#region Public Instance Methods

		public void RefreshDeviceInfo()
		{
			m_sUSBSTORDevicePath = VelreLia.General.Win32.GetDeviceInterfacePathForDeviceID(m_sUSBSTORDeviceID,
                VelreLia.General.Win32.GUID_DEVINTERFACE_DISK);
			
			
			VelreLia.General.Win32.DeviceNumberIdentifier dni;

			dni = new VelreLia.General.Win32.DeviceNumberIdentifier(
				VelreLia.General.Win32.GetDeviceNumberId(m_sUSBSTORDevicePath));

			// we are only liable to be interested in the 1st partition on the removable devices we use
			dni.PartitionNumber = 1;

			// Both lookups below use this key with the partition forced to 1. A missing key gives
			// "" rather than throwing.
			m_sVolumeDevNumId = dni.ToString();

			// Get the Logical Disk Volume Device ID for the new device
			DiskVolumeDeviceIDs dvdi = new DiskVolumeDeviceIDs();
			m_sVolumePath = dvdi.ContainsKey(m_sVolumeDevNumId) ? dvdi[m_sVolumeDevNumId] : "" ;



			// Get the drive letter.
			DOSDrivesByDeviceID ddevid = new DOSDrivesByDeviceID();
			m_sDriveLetter = ddevid.ContainsKey(m_sVolumeDevNumId) ? ddevid[m_sVolumeDevNumId] : "";


		}

		/// <summary>
		/// If a letter is already held, this returns true and maps nothing. On success the letter
		/// is stored without the colon, e.g. "F".
		/// </summary>
		public bool AssignDriveLetter(string sRequestedDrive)
		{
			if (m_sDriveLetter != "")
			{
				return true;
			}

			sRequestedDrive = sRequestedDrive.ToUpper();

			// IndexOf("") is 0, so an empty request passes this check and is handled by the scan
			// below. Anything with a colon, such as "F:", throws.
			if ("ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(sRequestedDrive) < 0)
			{
				throw new Exception("AssignDriveLetter() passed bad argument: " + sRequestedDrive);
			}

			uint uDrives = VelreLia.General.Win32.GetLogicalDrives();

			if (sRequestedDrive == ""
				|| (((uDrives >> (sRequestedDrive[0] - 'A')) & 1U) != 0))
			{
				// An empty or taken request gets the first free letter from C: to Z:. After this
				// shift bit 0 is B:; each pass below steps to the next letter, then tests it.
				 uDrives = uDrives >> 1; 
			
				sRequestedDrive = "";
				char cNextDrive = 'B';

				// Each pass shifts one bit and advances the letter, so the scan tests C: to Z: and
				// takes the first letter whose bit is clear (free).
				while (cNextDrive < 'Z')
				{
					uDrives = uDrives >> 1;
					cNextDrive = (char) (1 + cNextDrive);
					if ((uDrives & 1) == 0)
					{
						sRequestedDrive = cNextDrive.ToString();
						break;
					}
				}

				if (sRequestedDrive == "")
				{
					// we have run out of free drive letters so we give up!
					throw (new SystemException("There are no free drive letters available"));
				}
			}

			// A flags value of 0 maps the letter straight to the device path. The letter is kept
			// only if this succeeds.
			if (VelreLia.General.Win32.DefineDosDevice(0, sRequestedDrive + ":",  m_sUSBSTORDevicePath))
			{
				// success!
				m_sDriveLetter = sRequestedDrive;
				return true;
			}

			return false; 
		}

		public bool RemoveDriveLetter()
		{
			// The mount point is passed as "F:\". The stored letter is cleared on success.
			if (VelreLia.General.Win32.DeleteVolumeMountPoint(m_sDriveLetter+":\\"))
			{
				m_sDriveLetter = "";
				return true;
			}
			return false;
		}

		public ulong GetFreeSpace()
		{
			if (m_sDriveLetter == "")
			{
				return 0;
			}

			ulong FreeBytesAvailable;
			ulong TotalNumberOfBytes;
			ulong TotalNumberOfFreeBytes;

			// This returns the free bytes open to the calling user, not the total free bytes.
			VelreLia.General.Win32.GetDiskFreeSpaceEx(m_sDriveLetter + ":", out FreeBytesAvailable, out TotalNumberOfBytes, out TotalNumberOfFreeBytes);

			return  FreeBytesAvailable;
		}
		#endregion
	}
}
