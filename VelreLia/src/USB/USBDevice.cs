/*
 * Holds the descriptive and location details of one USB device as plain string properties, each
 * backed by its own field with no checks or conversion.
 */
namespace VelreLia.USB
{
    /// <summary>
    /// Class representing a USB device
    /// </summary>
    public class USBDevice
    {   
        private string _sDeviceID;
        private string _sHardwareKey;
        private string _sSoftwareKey;
        private string _sDeviceSetupClass;
        private string _sManufacturer;
        private string _sProductDescription;
        private string _sSerialNumber;
        private string _nBusPath;
        private string _sHubDevicePath;

        // Default constructor for Xml Deserialization
        public USBDevice()
        {
            // Every field starts empty except ProductDescription, so a device created this way and
            // never filled in shows as 'Unknown USB Device'.
            _sDeviceID = "";
            _sHardwareKey = "";
            _sSoftwareKey = "";
            _sDeviceSetupClass = "";
            _sManufacturer = "";
            _sProductDescription = "Unknown USB Device";
            _sSerialNumber = "";
            _nBusPath = "";
            _sHubDevicePath = "";
        }

        /// <summary>
        /// Stores each argument as given with no null checks; sProduct becomes ProductDescription
        /// and sBusPath becomes BusPath.
        /// </summary>
        public USBDevice(
            string sDeviceID,
            string sHardwareKey,
            string sSoftwareKey,
            string sDeviceSetupClass,
            string sManufacturer,
            string sProduct,
            string sSerialNumber,
            string sBusPath,
            string sHubDevicePath
        )
        {
            _sDeviceID = sDeviceID;
            _sHardwareKey = sHardwareKey;
            _sSoftwareKey = sSoftwareKey;
            _sDeviceSetupClass = sDeviceSetupClass;
            _sManufacturer = sManufacturer;
            _sProductDescription = sProduct;
            _sSerialNumber = sSerialNumber;
            _nBusPath = sBusPath;
            _sHubDevicePath = sHubDevicePath;
        }

        /// <summary>
        /// Each property is a plain read-write wrapper over its field, so any value, including
        /// null, can be assigned after construction and is returned unchanged.
        /// </summary>
        public string DeviceID
        {
            get { return _sDeviceID; }
            set { _sDeviceID = value; }
        }

        public string HardwareKey
        {
            get { return _sHardwareKey; }
            set { _sHardwareKey = value; }
        }

        public string SoftwareKey
        {
            get { return _sSoftwareKey; }
            set { _sSoftwareKey = value; }
        }

        public string DeviceSetupClass
        {
            get { return _sDeviceSetupClass; }
            set { _sDeviceSetupClass = value; }
        }

        public string Manufacturer
        {
            get { return _sManufacturer; }
            set { _sManufacturer = value; }
        }

        public string ProductDescription
        {
            get { return _sProductDescription; }
            set { _sProductDescription = value; }
        }

        public string SerialNumber
        {
            get { return _sSerialNumber; }
            set { _sSerialNumber = value; }
        }

        /// <summary>
        /// Reads and writes the _nBusPath field, which holds a string like every other field here.
        /// </summary>
        public string BusPath
        {
            get { return _nBusPath; }
            set { _nBusPath = value; }
        }

        public string HubDevicePath
        {
            get { return _sHubDevicePath; }
            set { _sHubDevicePath = value; }
        }

    }
}
