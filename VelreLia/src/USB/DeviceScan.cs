/*
 * Windows device enumeration helpers. DOSDrivesByDeviceID maps an identifier of each logical
 * drive's device to its drive letter. DeviceScan lists the present interfaces of one
 * device-interface class through SetupAPI, keyed by device instance ID. Both types fill themselves
 * entirely in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using VelreLia.General;

namespace VelreLia.USB
{
    class DOSDrivesByDeviceID : Dictionary<string, string>
    {
        public DOSDrivesByDeviceID()
        {
            // GetLogicalDrives returns one bit per drive, with bit 0 for A.
            uint bitmask = Win32.GetLogicalDrives();
            // The mask shifts right once per letter, so bit 0 always belongs to the current
            // letter; for example, a mask of 0b1100 yields C and D.
            for (int i = 'A'; i <= 'Z'; i++)
            {
                if ((bitmask & 0x1) == 0x1)
                {
                    // Builds a device-namespace path such as "\\.\C:" for the drive being queried.
                    string sDeviceIDToQuery = "\\\\.\\" + ((char)i) + ":";
                    string sDeviceId = Win32.GetDeviceNumberId(sDeviceIDToQuery);
                    if (sDeviceId != null)
                    {
                        MLTrace.Log(string.Format("DOSDrivesByDeviceID: Identified '{0}' -> '{1}'", sDeviceId, sDeviceIDToQuery));
                        // When two volumes give the same identifier, the first letter is kept and
                        // the later one is only logged.
                        if (ContainsKey(sDeviceId))
                            MLTrace.Log(string.Format("DOSDrivesByDeviceID: Key '{0}' is a duplicate of a key for another volume!", sDeviceId));
                        else
                            Add(sDeviceId, ((char)i).ToString());
                    }
                }
                bitmask = bitmask >> 1;
            }
        }
    }

    public class DeviceScan : Dictionary<string, Win32.Device>
    {
        internal DeviceScan(Guid DeviceInterfaceClass)
        {
            // Only interfaces of currently present devices are returned; -1 is the invalid-handle
            // value SetupAPI returns on failure.
            IntPtr hDevicesInClass = Win32.SetupDiGetClassDevs(ref DeviceInterfaceClass, 0, IntPtr.Zero, Win32.DIGCF_DEVICEINTERFACE | Win32.DIGCF_PRESENT);
            if (hDevicesInClass != new IntPtr(-1))
            {
                nint nBuffer = Marshal.AllocHGlobal(2048);
                bool b = true;
                int nDeviceIndex = 0;
                // Indexes through the class until SetupDiEnumDeviceInterfaces returns false, which
                // ends the list.
                do
                {
                    Win32.Device dev = new Win32.Device();
                    Win32.SP_DEVINFO_DATA da = dev.da;
                    Win32.SP_DEVICE_INTERFACE_DATA dia = dev.dia;
                    Win32.SP_DEVICE_INTERFACE_DETAIL_DATA didd = dev.didd;

                    b = Win32.SetupDiEnumDeviceInterfaces(hDevicesInClass, IntPtr.Zero, ref DeviceInterfaceClass, nDeviceIndex, ref dia);
                    if (b)
                    {
                        int needed = 0;
                        b = Win32.SetupDiGetDeviceInterfaceDetail(hDevicesInClass,
                                    ref dia, ref didd, 2048, ref needed, ref da);

                        if (b)
                        {
                            // Get Device Serial Number
                            StringBuilder sb = new StringBuilder(2048);
                            // The instance ID becomes the dictionary key for the device.
                            Win32.SetupDiGetDeviceInstanceId(hDevicesInClass, ref da, sb, 2048, out needed);
                            dev.InstanceID = sb.ToString();
                            dev.da = da;
                            dev.dia = dia;
                            dev.didd = didd;

                            // Add to our devices list
                            Add(dev.InstanceID, dev);
                        }
                        else
                        {
                            // A failed detail query throws with the Win32 error code as the
                            // exception message.
                            throw new Exception(Marshal.GetLastWin32Error().ToString());
                        }
                    }
                    nDeviceIndex++;
                } while (b);

                Marshal.FreeHGlobal(nBuffer);
                // Releases the device information set obtained from SetupDiGetClassDevs.
                Win32.SetupDiDestroyDeviceInfoList(hDevicesInClass);
            }
        }
    }
}
