/*
 * Registers a window for USB device-interface notifications and turns the WM_DEVICECHANGE messages
 * that its owner passes to ProcessWndProc into DeviceInserted and DeviceRemoved events carrying a
 * device ID. An arrival takes two messages: the device-interface message stores the interface
 * path, and a later volume message raises the insertion for that stored path, so a USB arrival not
 * followed by a volume raises nothing. A removal is raised directly from the device-interface
 * message. The finalizer unregisters the notification.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using VelreLia.General;

namespace VelreLia.USB
{
	/// <summary>
	/// Summary description for USBWatcher.
	/// </summary>
	public class USBWatcher
	{
		// Utils ===========================================================================
		// Private variables -----------------------------------------------------------
		private IntPtr m_RegisterDeviceNotificationHandle;
		/// <summary>
		/// Holds the interface path from the last device-interface arrival until a volume arrival
		/// consumes it; empty means nothing is pending.
		/// </summary>
		private string m_sLastDeviceArrivedVolumePath = "";

		// Events ----------------------------------------------------------------------
		public event USBWatcherEventDelegate DeviceInserted;
		public event USBWatcherEventDelegate DeviceRemoved;

		// Construction ====================================================================
		public USBWatcher(IWin32Window cMessageRecipient)
		{
			// Notifications are sent to this window handle, so its owner must forward them to
			// ProcessWndProc.
			RegisterForEvents(cMessageRecipient.Handle);
		}

		// Destruction =====================================================================
		~USBWatcher()
		{
			UnregisterForEvents();
		}

		// Public methods ==================================================================
		public void ProcessWndProc(ref Message m)
		{
			int nEventId; 
			Win32.DEV_BROADCAST_DEVICEINTERFACE cDI;
			IntPtr lpString;

			switch( m.Msg )
			{
				case Win32.WM_DEVICECHANGE: 

					switch( m.WParam.ToInt32() )
					{
						case Win32.DBT_DEVICEARRIVAL: 

							// Determine if this is a device we are interested in..
							nEventId = Marshal.ReadInt32( m.LParam, 4 );
							// The device type, read from offset 4 of the broadcast header, decides
							// how the rest of the block at LParam is read.
							switch( nEventId )
							{	
								case Win32.DBT_DEVTYP_DEVICEINTERFACE: 				

									cDI = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
									// The size, type and reserved header fields are copied one by
									// one from offsets 0, 4 and 8.
									cDI.dbcc_size = (uint)Marshal.ReadInt32( m.LParam, 0 );
									cDI.dbcc_devicetype = (uint)Marshal.ReadInt32( m.LParam, 4 ); 
									cDI.dbcc_reserved = (uint)Marshal.ReadInt32( m.LParam, 8 ); 
									cDI.dbcc_name = "";

									// nEventId is reused here to hold the byte offset of dbcc_name
									// in the marshaled structure, where the name string starts in
									// the message block.
									nEventId = Marshal.OffsetOf( typeof(Win32.DEV_BROADCAST_DEVICEINTERFACE), "dbcc_name" ).ToInt32();
									lpString = (IntPtr)((long)m.LParam + nEventId);
									cDI.dbcc_name = Marshal.PtrToStringAuto( lpString );

									// The path is only stored here; the insertion event waits for
									// the volume message.
									m_sLastDeviceArrivedVolumePath = cDI.dbcc_name;
									break;

								case Win32.DBT_DEVTYP_VOLUME: 					
									// Raise the arrival for the device interface that preceded this volume
									if (m_sLastDeviceArrivedVolumePath != "")
									{
										// For example, an interface arrival stores a path, then
										// the volume arrival raises DeviceInserted for it and
										// clears it, so a second volume message raises nothing.
										ProcessDBT_DEVICEARRIVAL( m_sLastDeviceArrivedVolumePath );
										m_sLastDeviceArrivedVolumePath = "";
									}
									break;

								case Win32.DBT_DEVTYP_PORT:  					
									break;
							}
							break;

						case Win32.DBT_DEVICEREMOVECOMPLETE: 
							// Determine if this is a device we are interested in..
							nEventId = Marshal.ReadInt32( m.LParam, 4 );
							switch( nEventId )
							{			
								case Win32.DBT_DEVTYP_DEVICEINTERFACE:
									cDI = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
										
									// Removal computes the same name offset inline and reads only
									// the name; the header fields are left at their defaults.
									lpString = (IntPtr)((long)m.LParam + Marshal.OffsetOf( typeof(Win32.DEV_BROADCAST_DEVICEINTERFACE), "dbcc_name" ).ToInt32());
									cDI.dbcc_name = Marshal.PtrToStringAuto( lpString );

									ProcessDBT_DEVICEREMOVECOMPLETE( cDI.dbcc_name );	
									break;
								
								case Win32.DBT_DEVTYP_VOLUME :
									break;							
							}
							break;
					}
					break;          
			} 
		}

		// Private methods =================================================================
		private void ProcessDBT_DEVICEARRIVAL( string sInternalDeviceName )
		{
			// Handlers receive the converted device ID, not the raw interface path.
			string sDeviceID = Win32.ConvertUSBDeviceInterfacePathToDeviceID(sInternalDeviceName);
			if (DeviceInserted != null) DeviceInserted(sDeviceID);
		}

		private void ProcessDBT_DEVICEREMOVECOMPLETE( string sInternalDeviceName )
		{
			string sDeviceID = Win32.ConvertUSBDeviceInterfacePathToDeviceID(sInternalDeviceName);
			if (DeviceRemoved != null) DeviceRemoved(sDeviceID);
		}

		private void RegisterForEvents(IntPtr hRecipient)
		{
			// Set up the filter...
			Win32.DEV_BROADCAST_DEVICEINTERFACE NF = new Win32.DEV_BROADCAST_DEVICEINTERFACE();

			NF.dbcc_devicetype    = Win32.DBT_DEVTYP_DEVICEINTERFACE;
			NF.dbcc_reserved      = 0;
			NF.dbcc_classguid     = Win32.GUID_DEVINTERFACE_USB_DEVICE;
			NF.dbcc_name          = "";   
			NF.dbcc_size          = (uint)Marshal.SizeOf(NF);

			IntPtr devHandleBuffer;
			devHandleBuffer = Marshal.AllocHGlobal( (int)NF.dbcc_size + 1000 );

			// Marshal from Managed to Unmanaged
			Marshal.StructureToPtr( NF, devHandleBuffer, false );
			try
			{
				// A flags value of 0 tells RegisterDeviceNotification that the recipient is a
				// window handle.
				m_RegisterDeviceNotificationHandle = Win32.RegisterDeviceNotification( hRecipient, devHandleBuffer, 0 );
				if (m_RegisterDeviceNotificationHandle == IntPtr.Zero)
				{
					// A zero handle means registration failed, and the Win32 error code becomes
					// the exception message.
					throw new Exception(Marshal.GetLastWin32Error().ToString());
				}
			}
			finally
			{
				// The filter is only needed during the call, so it is freed whether or not
				// registration succeeded.
				Marshal.FreeHGlobal(devHandleBuffer);
			}
		}

		private void UnregisterForEvents()
		{
			Win32.UnregisterDeviceNotification( m_RegisterDeviceNotificationHandle );
		}
	}
}
