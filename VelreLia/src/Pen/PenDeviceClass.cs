using System.Text.RegularExpressions;

namespace VelreLia.Pen
{
	/// <summary>
	/// This class stores a specific type of pen device.
	/// </summary>
	public class PenDeviceClass
	{
		// Private members
		private readonly PenTechnology m_pt;
		private readonly string m_sUSBIDTemplate;
		/// <summary>
		/// The template is compiled as a regular expression and has no anchors, so it can match
		/// anywhere in the device ID. Each doubled backslash is a regex escape for one literal
		/// backslash, and '.' matches any character.
		/// </summary>
		private readonly Regex m_regIDTemplate;

		private readonly bool m_bRequiresUniqueTitleLanguage;
		private readonly string m_sDescription;
		
		/// <summary>
		/// Constructs a PenDeviceClass with the specified unique attributes.
		/// </summary>
		/// <param name="pt">The technology of the pen device.</param>
		/// <param name="sUSBID">The USB identifier of the pen device.</param>
		/// <param name="bRequiresUniqueTitleLanguage">True if the pen device requires uniuqe title language properties.</param>
		/// <param name="sDescription">A description of the pen device.</param>
		public PenDeviceClass(PenTechnology pt, string sUSBID, bool bRequiresUniqueTitleLanguage, 
							  string sDescription)
		{
			m_pt = pt;
			// The raw pattern text is kept only so USBIdentifierTemplate can return it.
			m_sUSBIDTemplate = sUSBID;
			m_bRequiresUniqueTitleLanguage = bRequiresUniqueTitleLanguage;
			m_regIDTemplate = new Regex(sUSBID);
			m_sDescription = sDescription;
		}

        /// <summary>
		/// Gets the technology of the pen device.
		/// </summary>
		public PenTechnology Technology
		{
			get { return m_pt; }
		}

        /// <summary>
		/// Gets USB identifier of the pen device.
		/// </summary>
		public string USBIdentifierTemplate
		{
			get { return m_sUSBIDTemplate; }
		}

        /// <summary>
        /// Gets whether the pen device needs a unique spoken language title.
        /// </summary>
		public bool RequiresUniqueTitleLanguage
		{
			get { return m_bRequiresUniqueTitleLanguage; }
		}

        /// <summary>
		/// Gets the description of the pen device.
		/// </summary>
		public string Description
		{
			get { return m_sDescription; }
		}

		/// <summary>
		/// Returns true if the specified device identifier matches this pen device class.
		/// </summary>
		/// <param name="sDeviceID">A device identifier.</param>
		/// <returns>True if pen device is proper.</returns>
		public bool IsMatch(string sDeviceID)
		{
//			USB\VID_08EC&PID_0008\06A1425012C17C51												My test USB drive
//			USB\VID_03EB&PID_2002\4710765066451													CrayonPEN	afaya fw_5_4
//			USB\\VID_08EC&PID_0008\\06A1425012C17C51											My test USB drive
//			USB\\VID_03EB&PID_2036\\12350														Afaya KidPen
//			USB\\VID_0C76&PID_0005\\BBS-RecorderPen-OID3SAY										A105SR OID2 say
//			USB\\VID_1620&PID_003b\\5555														A102SR OID2 tts
//			USB\\VID_1620&PID_003b\\4266														A402G OID3 record
//			USB\\VID_03EB&PID_2036\\12345														RecorderPEN Generation 1
//			USB\\VID_03EB&PID_2036\\12349														RecorderPEN Generation 2
//			USB\\VID_03EB&PID_2036\\1																
//			USB\\VID_0C76&PID_0005\\AFAYA-A105SR-..........:A5KF5A0HD2													RecorderPEN2 Generation 1 (black cap)
//			USB\\VID_0C76&PID_0005\\AFAYA-M12N-.........:810100000003A0003												MatthewPEN
//			USB\\VID_03EB&PID_2036\\5&10344491&0&2																		PenFriend Generation1
//			USB\VID_0C76&PID_1620&REV_0000&MI_03\8&14B674F8&0&0003														Happy Classroom pen
//			USB\VID_0C76&PID_1620&MI_03\6&15E85A78&0&0003																Happy Classroom pen
//			USB\VID_0C76&PID_1620\AUDIO3B02A555F4C94800																	Happy Classroom pen
//			USB\\VID_0C76&PID_1620\\AUDIO................:AAJPN0003													Happy Classroom pen
//			USB\VID_0C76&PID_0005\\AFAYA-A10N-.............:18600700A0101													MagicPEN
//			USB\\VID_0C76&PID_0005\\AFAYA-A102SR-.........:A55TP2ACBX													A102SRV2 say
//			USB\VID_0C76&PID_0005\\AFAYA-A105SR-...........:A5KF5A0HD2													Recorderpen 2?
//			USB\VID_0C76&PID_0005\5&363D7E4D&0&4																		Recorderpen 2?
//			USB\\VID_1234&PID_5678\\012345																				PenPAL
//			USB\VID_0C76&PID_0007&REV_0001&MI_01\7&20490E4E&0&0001														PenPAL
//			USB\VID_16DF&PID_1234\\1&14F8BCA8&0&3																		PenPAL
// USB\VID_16DF&PID_1234\\123456																							PenPAL New Firmware

			return m_regIDTemplate.IsMatch(sDeviceID);
		}

		/// <summary>
		/// Gets variations of pen device classes currently supported by this software.  It can be useful
		/// to iterate through these variations to determine some information about the device.
		/// </summary>
		/// <returns>Specific pen device class information.</returns>
		public static PenDeviceClass[] GetPenClasses()
		{
			// The array length must equal the number of entries filled below, or trailing slots
			// stay null.
			PenDeviceClass[] penDeviceClasses = new PenDeviceClass[15];
			// This ID is also listed at index 2 under ptOID2 with a different flag. A first-match
			// scan therefore returns this ptOID1 entry.
			penDeviceClasses[0] = new PenDeviceClass( PenTechnology.ptOID1, "USB\\\\VID_08EC&PID_0008\\\\06A1425012C17C51", false, "My test USB drive" );
			penDeviceClasses[1] = new PenDeviceClass( PenTechnology.ptOID1, "USB\\\\VID_03EB&PID_2002\\\\4710765066451", false, "CrayonPEN afaya fw_5_4" );

			penDeviceClasses[2] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_08EC&PID_0008\\\\06A1425012C17C51", true, "My test USB drive" );
			penDeviceClasses[3] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_03EB&PID_2036\\\\12350", true, "Afaya KidPen" );
			// With no end anchor, "12345" also matches a serial such as "123456".
			penDeviceClasses[4] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_03EB&PID_2036\\\\12345", true, "RecorderPEN Generation 1" );
			penDeviceClasses[5] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_03EB&PID_2036\\\\12349", true, "RecorderPEN Generation 2" );
			// "[0-9].*" also matches the serials 12350, 12345 and 12349 above. Indexes 3 to 5 must
			// stay ahead of it for a first-match scan to reach them.
			penDeviceClasses[6] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_03EB&PID_2036\\\\[0-9].*", true, "RecorderPEN Generation 3 (dark blue)" );
			penDeviceClasses[7] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_0C76&PID_0005\\\\AFAYA-A105SR-.*", false, "RecorderPEN2 Generation 1 (black cap)" );
			penDeviceClasses[8] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_0C76&PID_0005\\\\ML.*", false, "RecorderPEN2 Generation 1 (black cap) Custom serial" );
			// '&' is literal in a regex, so this matches the serial "5&10344491&0&2" exactly,
			// wherever it appears.
			penDeviceClasses[9] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_03EB&PID_2036\\\\5&10344491&0&2", false, "PenFriend Generation1" );
			penDeviceClasses[10] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_0C76&PID_1620\\\\AUDIO.*", false, "Happy Classroom pen" );
			penDeviceClasses[11] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_0C76&PID_0005\\\\AFAYA-A10N-.*", false, "MagicPEN" );
			// Matches PID_0005 serials starting with a digit, so it does not overlap the AFAYA-
			// and ML entries, which start with letters.
			penDeviceClasses[12] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_0C76&PID_0005\\\\[0-9].*", false, "RecorderPEN Generation 2 Black top new FW" );
			penDeviceClasses[13] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_1234&PID_5678\\\\012345", false, "PenPAL" );
			penDeviceClasses[14] = new PenDeviceClass( PenTechnology.ptOID2, "USB\\\\VID_16DF&PID_1234\\\\123456", false, "PenPAL New Firmware" );

			return penDeviceClasses;
		}
	}
}
