/*
 * Keeps a table of the USB devices currently attached, keyed by hardware key. The constructor
 * fills it through Refresh, which clears the table and walks each host controller's root hub;
 * ProcessHub recurses into child hubs and records each connected device with a BusPath such as
 * "Bus0/Hub0/Port1".
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace VelreLia.USB
{
    /// <summary>
    /// Summary description for USBScan.cs
    /// </summary>
    public class USBScan
    {
        private readonly Dictionary<string, USBDevice> _dictUSB;

        public USBScan()
        {
            _dictUSB = new Dictionary<string, USBDevice>();
            Refresh();
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key, so check Contains first.
        /// </summary>
        public USBDevice this[string sHardwareKey]
        {
            get { return _dictUSB[sHardwareKey]; }
        }

        public bool Contains(string sHardwareKey)
        {
            return _dictUSB.ContainsKey(sHardwareKey);
        }

        public void Refresh()
        {
            _dictUSB.Clear();

            string[] iidList = { "blah" };
            List<USBMassSorageDevice> massStorageDevList = new List<USBMassSorageDevice>();

            Array.Sort(iidList);

            // get the DiskPart stuff in a big dictioary for faster searching
            DiskVolumeDeviceIDs diskParts = new DiskVolumeDeviceIDs();
            DOSDrivesByDeviceID DOSDrives = new DOSDrivesByDeviceID();
            DiskDeviceDriverKeys driverKeys = new DiskDeviceDriverKeys();

            int i = 0;
            foreach (USBController cont in USBController.GetHostControllers())
            {
                // Controllers are numbered in the order GetHostControllers returns them, giving
                // Bus0, Bus1 and so on.
                string sBasePath = string.Format("Bus{0}", i++);

                ProcessHub(cont.GetRootHub(), iidList, massStorageDevList, sBasePath);
            }

        }

        
        private void ProcessHub(USBHub h, string[] iidList, List<USBMassSorageDevice> l, string sBasePath)
        {
            int i = 0;
            // One counter numbers both hubs and devices on this hub, and empty ports do not
            // advance it, so a hub followed by a device gives Hub0 and Port1.
            foreach (USBPort p in h.GetPorts())
            {
                if (p.IsHub)
                {
                    USBHub uHub = p.GetHub();
                    string s = string.Format("{0}/Hub{1}", sBasePath, i++);
                    ProcessHub(uHub, iidList, l, s);
                    continue;
                }

                if (p.IsDeviceConnected)
                {
                    USBDevice dev = p.GetDevice();
                    dev.BusPath = string.Format("{0}/Port{1}", sBasePath, i++);
                    // Add throws if two devices report the same hardware key, which stops the rest
                    // of the scan.
                    _dictUSB.Add(dev.HardwareKey, dev);
                }
            }
            return;
        }

    }
}
