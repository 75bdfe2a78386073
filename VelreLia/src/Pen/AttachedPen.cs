/*
 * Tracks a pen that appears as a USB mass-storage drive and reads or changes its files through the
 * drive letter held by the base class. DeleteFiles and ScanRecordings share one pattern: if no
 * letter is held they assign a free one, work under it, then remove it again, so the pen need not
 * stay mounted. DetectStartArrow reads DriveLetter as it is, so a letter must already be held when
 * it is called. The lists, dictionary and flags hold results for callers, and the flags change
 * only through their setters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using VelreLia.Pen;
using VelreLia.General;

namespace VelreLia.Pen
{
	/// <summary>
	/// Summary description for AttachedPen.
	/// </summary>
	public class AttachedPen : USB.USBMassSorageDevice
	{
		struct FilePair
		{
			public string sAP4File;
			public string sAPFFile;
			public FilePair(string sAP4, string sAPF)
			{
				sAP4File = sAP4;
				sAPFFile = sAPF;
			}
		};

		private readonly PenDeviceClass m_pdc;
		private readonly Dictionary<int, string> m_htRecordings;
		private readonly List<string> m_arMissingFilesToInstall;
		/// <summary>
		/// Paths relative to the drive root; DeleteFiles prefixes the letter, so "x.ap4" on letter
		/// F becomes "F:\x.ap4".
		/// </summary>
		private readonly List<string> m_arFilesToDelete;
		private bool m_bMissingStartArrow;
		private bool m_bPenIsEmpty;
		private bool m_bMissingPublicationFiles;
		private bool m_bPublicationUpgradesAvailable;
		private long m_lTotalInstalledBytes;
		private long m_lAvailableDiskSpace;

		public AttachedPen(string sPenName, PenDeviceClass pdc, string sDeviceID) : base(sPenName, sDeviceID)
		{
			m_pdc = pdc;
			m_htRecordings = new Dictionary<int, string>();
			m_arMissingFilesToInstall = new List<string>();
			m_arFilesToDelete = new List<string>();

			m_lTotalInstalledBytes = 0;
			m_lAvailableDiskSpace = 0;

			m_bMissingStartArrow	= false;	
			m_bPenIsEmpty			= false;
			
		}

		/// <summary>
		/// Wraps the live list without copying, so it shows later removals by DeleteFiles but
		/// cannot be changed through it.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<string> FilesToDelete
		{
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<string>(m_arFilesToDelete); }
		}

		public bool MissingStartArrow
		{
			get { return m_bMissingStartArrow; }
			set { m_bMissingStartArrow = value; }
		}

		public PenDeviceClass DeviceClass
		{
			get { return m_pdc; }
		}

		public long AvailableDiskSpace
		{
			get
			{
				return m_lAvailableDiskSpace;
			}
		}

		/// <summary>
		/// if true, there are no recordings loaded on the pen
		/// </summary>
		public bool PenIsEmpty
		{
			get { return m_bPenIsEmpty; }
			set { m_bPenIsEmpty = value; }
		}

		public bool MissingPublicationFiles
		{
			get { return m_bMissingPublicationFiles; }
			set { m_bMissingPublicationFiles = value; }
		}

		public bool PublicationUpgradesAvailable
		{
			get { return m_bPublicationUpgradesAvailable; }
			set { m_bPublicationUpgradesAvailable = value; }
		}
 
		/// <summary>
		/// Returns the live list, so callers add to or clear it directly.
		/// </summary>
		public List<string> MissingFilesToInstall
		{
			get { return m_arMissingFilesToInstall; }
		}

		public long TotalInstalledBytes
		{
			get { return m_lTotalInstalledBytes; }
		}

		public Dictionary<int, string> Recordings
		{
			get { return m_htRecordings; }
		}

		public override string ToString()
		{
			// Any technology other than ptOID1 and ptOID2 falls to "TalkingPEN".
			if (m_pdc.Technology == PenTechnology.ptOID1)
			{
				return "CrayonPEN";
			}
			else if (m_pdc.Technology == PenTechnology.ptOID2)
			{
				return "RecorderPEN";
			}
			else
			{
				return "TalkingPEN";
			}
		}

		public void DeleteFiles()
		{
			bool letterFrig = false;
			// An empty letter means the drive has no letter; one assigned here is removed at the
			// end.
			if (DriveLetter == "")
			{
				this.AssignDriveLetter("");
				letterFrig = true;
			}
			// Loops over a copy because removing from the list being enumerated would throw; a
			// path whose delete fails stays listed for a later call.
			foreach (string s in new List<string>(m_arFilesToDelete))
			{
				string p = DriveLetter + @":\" + s;
				if (FileSystem.DeleteFile(p))
				{
					m_arFilesToDelete.Remove(s);
				}
			}
			if (letterFrig)
			{
				RemoveDriveLetter();
			}
		}

		public bool DetectStartArrow()
		{
			FilePair[] filePairs = 
		{
				new FilePair(@":\Ap4\1_Start.ap4", @":\Rec\1_Start.apf"),
				new FilePair(@":\Ap4\1_Start MagicPEN.ap4", @":\Rec\1_Start MagicPEN.apf"),
				new FilePair(@":\Ap4\1_PENpal instruction.ap4", @":\Rec\1_PENpal instruction.apf"),
				new FilePair(@":\Ap4\1_ Start swedish new.ap4", @":\Rec\1_ Start swedish new.apf"),
				new FilePair(@":\Ap4\1_PENpal instruction NEW I m ur penpal.ap4", @":\Rec\1_PENpal instruction NEW I m ur penpal.apf"),
				new FilePair(@":\Ap4\1_PENpal instruction NEW.ap4", @":\Rec\1_PENpal instruction NEW.apf"),
				new FilePair(@":\Ap4\1_start RecorderPEN.ap4", @":\Rec\1_start RecorderPEN.apf"),
		};

			bool bAP4Found = false, bAPFFound = false;
			List<string> allFiles = new List<string>();
			// Lists every file on the drive recursively and lowercases the full paths so all later
			// checks ignore case.
			foreach (string strFile in Directory.GetFiles(this.DriveLetter + @":\", "*.*", SearchOption.AllDirectories))
			{
				allFiles.Add(strFile.ToLower());
			}
			string a1_ap4 = (this.DriveLetter + @":\ap4\1_").ToLower();
			string a1_apf = (this.DriveLetter + @":\rec\1_").ToLower();
			// First test: any .ap4 under "<letter>:\ap4\1_" and any .apf under "<letter>:\rec\1_",
			// seen in either order, return true as soon as both are found.
			foreach (string f in allFiles)
			{
				string s = System.IO.Path.GetExtension(f).ToLower();
				if (s == ".ap4" && f.ToLower().StartsWith(a1_ap4))
				{
					bAP4Found = true;
				}
				else if (s == ".apf" && f.ToLower().StartsWith(a1_apf))
				{
					bAPFFound = true;
				}
				if (bAP4Found && bAPFFound)
				{
					return true;
				}
			}
			// A fixed pair counts only when both of its files exist.
			foreach (FilePair filePair in filePairs)
			{
				if (allFiles.Contains((this.DriveLetter + filePair.sAP4File).ToLower()) 
					&& allFiles.Contains((this.DriveLetter + filePair.sAPFFile).ToLower()))
				{
					return true;
				}
			}
			return false;
		}

		public void ScanRecordings()
		{
			bool letterFrig = false;
			if (DriveLetter == "")
			{
				this.AssignDriveLetter("");
				letterFrig = true;
			}
			// Catches an AssignDriveLetter call that left the letter empty; no letter is held
			// then, so nothing is removed before the throw.
			if ((DriveLetter == null) || (DriveLetter.Length == 0))
			{
				throw new Exception("ScanRecordings: drive letter not assigned");
			}
			// Cleared first so recordings gone from the pen drop out even when Rec is missing.
			m_htRecordings.Clear();
			string path = String.Format(@"{0}:\Rec", DriveLetter);
			if (!Directory.Exists(path))
			{
				if (letterFrig)
				{
					RemoveDriveLetter();
				}
				return;
			}

			// Matches names such as Rec12.wav at the end of a path; the captured digits become the
			// key.
			Regex re = new Regex(@"\\Rec(\d+).wav$", RegexOptions.IgnoreCase);
			foreach (string strFile in Directory.GetFiles(path, "*.wav", SearchOption.AllDirectories))
			{
				if (re.IsMatch(strFile))
				{
					Match m = re.Match(strFile);
					// The key is the file number and the value is the path below Rec. For example
					// "F:\Rec\sub\Rec12.wav" gives 12 and "sub\Rec12.wav". Rec5 and Rec05 both
					// give 5, and the file found later replaces the earlier.
					m_htRecordings[Int32.Parse(m.Groups[1].Value)] = strFile.Remove(0, path.Length + 1);
				}
			}
			if (letterFrig)
			{
				// we did not open it up, so there is no assigned letter, so we get rid of the letter 
				RemoveDriveLetter();
			}
		}

	}
}
