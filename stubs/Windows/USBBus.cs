// Stand-in for the Windows USB bus walk (host controllers, root hubs, hub ports and the devices on
// them, as the USB hub driver reports them) and for the disk drivers' registry keys, realised over
// the machine description of the Windows stand-in (Win32.MachineFile).
using System.Collections.Generic;
using System.Xml;

using VelreLia.General;

namespace VelreLia.USB
{
	internal class USBController
	{
		private readonly XmlElement m_xeController;

		private USBController(XmlElement xeController)
		{
			m_xeController = xeController;
		}

		internal static List<USBController> GetHostControllers()
		{
			List<USBController> lstControllers = new List<USBController>();
			foreach (XmlElement xe in Win32.Machine.SelectNodes("controller"))
			{
				lstControllers.Add(new USBController(xe));
			}
			return lstControllers;
		}

		internal USBHub GetRootHub()
		{
			return new USBHub(m_xeController["hub"]);
		}
	}

	internal class USBHub
	{
		private readonly XmlElement m_xeHub;

		internal USBHub(XmlElement xeHub)
		{
			m_xeHub = xeHub;
		}

		internal List<USBPort> GetPorts()
		{
			List<USBPort> lstPorts = new List<USBPort>();
			foreach (XmlElement xe in m_xeHub.SelectNodes("port"))
			{
				lstPorts.Add(new USBPort(xe));
			}
			return lstPorts;
		}
	}

	internal class USBPort
	{
		private readonly XmlElement m_xePort;

		internal USBPort(XmlElement xePort)
		{
			m_xePort = xePort;
		}

		internal bool IsHub
		{
			get { return m_xePort["hub"] != null; }
		}

		internal bool IsDeviceConnected
		{
			get { return m_xePort["device"] != null; }
		}

		internal USBHub GetHub()
		{
			return new USBHub(m_xePort["hub"]);
		}

		/// <summary>
		/// The device on the port. Its hardware key is its registry key under Enum, its software key
		/// its driver key in the USB class, its serial number the last part of its instance ID.
		/// </summary>
		internal USBDevice GetDevice()
		{
			XmlElement xe = m_xePort["device"];
			string sDeviceID = xe.GetAttribute("id").ToUpper();
			string sHubID = ((XmlElement)m_xePort.ParentNode).GetAttribute("id");
			return new USBDevice(sDeviceID,
				@"SYSTEM\CurrentControlSet\Enum\" + sDeviceID,
				Win32.DriverKey(xe, "{36FC9E60-C465-11CF-8056-444553540000}"),
				"USB",
				xe.GetAttribute("manufacturer"),
				xe.GetAttribute("product"),
				sDeviceID.Substring(sDeviceID.LastIndexOf('\\') + 1),
				"",
				sHubID == "" ? "" : Win32.InterfacePath(sHubID, Win32.GUID_DEVINTERFACE_USB_HUB));
		}
	}

	/// <summary>
	/// Driver key of each disk (in the disk drive class) to the disk's instance ID.
	/// </summary>
	internal class DiskDeviceDriverKeys : Dictionary<string, string>
	{
		internal DiskDeviceDriverKeys()
		{
			foreach (XmlElement xe in Win32.Machine.SelectNodes("//disk"))
			{
				Add(Win32.DriverKey(xe, "{4D36E967-E325-11CE-BFC1-08002BE10318}"), xe.GetAttribute("id").ToUpper());
			}
		}
	}
}
