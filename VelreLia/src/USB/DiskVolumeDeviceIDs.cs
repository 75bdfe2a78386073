using System;
using System.Text;
using System.Collections.Generic;

using VelreLia.General;

namespace VelreLia.USB
{
	/// <summary>
	/// This class inherits an <see cref="Dictionary{TKey,TValue}"/> and fills it with entries mapping portable device id's to
	/// volume paths.  This is useful to determine what the drive letter is for a portable device with a specific id.
	/// </summary>
	internal class DiskVolumeDeviceIDs : Dictionary<string,string>
	{
        /// <summary>
        /// Builds a one-time snapshot at construction. Each key is a device ID and each value is
        /// the volume GUID path with its trailing backslash.
        /// </summary>
        internal DiskVolumeDeviceIDs() : base()
		{
			// Get the volume paths
			StringBuilder sb_Volume = new StringBuilder(1024, 1024);
			IntPtr ptr_Volume = Win32.FindFirstVolume(sb_Volume, (uint)sb_Volume.Capacity);
			do
			{
				// Get the current volume path
				String s_Volume = sb_Volume.ToString();

				// Find the device ID
				String s_DeviceID = Win32.GetDeviceNumberId(s_Volume);

				// See if there is a device ID
				if (s_DeviceID == null)
				{
					MLTrace.Log("DiskVolumeDeviceIDs: Could not identity volume 'NULL' -> '{0}'", s_Volume);

					// Output mappings to device links
					String[] saDosDeviceLinks = Win32.QueryDosDevice(s_Volume.TrimEnd(new char[]{'\\'}));
					foreach (String s_DosDevice in saDosDeviceLinks)
					{
						MLTrace.Log("DiskVolumeDeviceIDs:        '{0}' links to '{1}'", s_Volume, s_DosDevice);
					}

					// Space out the contents
					if (saDosDeviceLinks.GetLength(0) > 0)
					{
						MLTrace.Log("");
					}

					// In a do-while, continue jumps to the loop condition, so FindNextVolume still
					// advances.
					continue;
				}
				else
				{
					MLTrace.Log("DiskVolumeDeviceIDs: Identified '{0}' -> '{1}'", s_DeviceID, s_Volume);
				}

				// Output mappings to device links
				String[] sa_DosDeviceLinks = Win32.QueryDosDevice(s_Volume.TrimEnd(new char[]{'\\'}));
				foreach (String s_DosDevice in sa_DosDeviceLinks)
				{
					MLTrace.Log("DiskVolumeDeviceIDs:        '{0}' links to '{1}'", s_Volume, s_DosDevice);
				}

				// Space out the contents
				if (sa_DosDeviceLinks.GetLength(0) > 0)
				{
					MLTrace.Log("");
				}

				// Check if this device ID exists already
				if (ContainsKey(s_DeviceID))
				{
					// When two volumes give the same ID, the first one found is kept.
					MLTrace.Log("DiskVolumeDeviceIDs: Key '{0}' is a duplicate of a key for another volume!", s_DeviceID);
				}
				else
				{
					Add(s_DeviceID, sb_Volume.ToString());
				}

			} while (Win32.FindNextVolume(ptr_Volume, sb_Volume, (uint)sb_Volume.Capacity));

			Win32.FindVolumeClose(ptr_Volume);
		}
    }
}
