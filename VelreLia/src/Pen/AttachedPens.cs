/*
 * Tracks pens attached over USB. The supported pen device classes are fixed at construction.
 * RefreshAttachedPens scans the present USB device interfaces through DeviceScan, matches each
 * instance ID against those classes and registers each match keyed by its device ID. Enumerating
 * the object yields the attached pens.
 */
using System.Collections;
using System.Collections.Generic;
using VelreLia.General;
using VelreLia.USB;

namespace VelreLia.Pen
{
    public class AttachedPens : IEnumerable<AttachedPen>
    {
        /// <summary>
        /// Copied at construction, so later changes to the caller's collection do not affect
        /// matching.
        /// </summary>
        readonly List<PenDeviceClass> m_arSupportedPens;
        /// <summary>
        /// Replaced with a new dictionary on every refresh, so a dictionary taken from Pens earlier
        /// keeps the old set of pens.
        /// </summary>
        Dictionary<string, AttachedPen> m_arAttachedPens;

        public AttachedPens(IEnumerable<PenDeviceClass> arSupportedPens)
        {
            m_arSupportedPens = new List<PenDeviceClass>(arSupportedPens);
            m_arAttachedPens = new Dictionary<string, AttachedPen>();
        }

        public Dictionary<string, AttachedPen> Pens => m_arAttachedPens;

        /// <summary>
        /// The first supported class whose IsMatch accepts the ID wins, in the order the classes
        /// were supplied; null means the ID matches none.
        /// </summary>
        public PenDeviceClass GetPenDeviceClassFromDeviceID(string sDeviceID)
        {
            foreach (PenDeviceClass pd in m_arSupportedPens)
            {
                if (pd.IsMatch(sDeviceID))
                {
                    return pd;
                }
            }
            return null;
        }

        public int RefreshAttachedPens(int nMaxPens)
        {
            // Previously attached pens are discarded before the scan.
            m_arAttachedPens = new Dictionary<string, AttachedPen>();
            int nPensFound = 0;

            var ds = new DeviceScan(Win32.GUID_DEVINTERFACE_USB_DEVICE);
            foreach (string sDeviceID in ds.Keys)
            {
                PenDeviceClass pd = GetPenDeviceClassFromDeviceID(sDeviceID);
                if (pd != null)
                {
                    MLTrace.Log("USB: recognised attached pen: {0}", pd.Description);

                    // only allow nMaxPens TalkingPens to be utilised simultaneously
                    if (++nPensFound > nMaxPens)
                    {
                        MLTrace.Log("Maximum simultaneous pen connection limit ({0}) reached.  Pen ignored.", nMaxPens);
                        return nMaxPens;
                    }

                    // Every pen recognised by the scan is given the name "TalkingPEN".
                    AttachedPen apenNewPen = AddPen("TalkingPEN", pd, sDeviceID);
                    if (string.IsNullOrEmpty(apenNewPen.DriveLetter))
                    {
                        MLTrace.Log("USB: pen does not have a drive mapping");
                    }
                    else
                    {
                        MLTrace.Log("USB: pen is mapped to {0}:\\", apenNewPen.DriveLetter);
                    }
                }
            }
            return m_arAttachedPens.Count;
        }

        public AttachedPen AddPen(string sPenName, PenDeviceClass pdc, string sDeviceID)
        {
            var pen = new AttachedPen(sPenName, pdc, sDeviceID);
            // Dictionary.Add throws ArgumentException if the device ID is already present.
            m_arAttachedPens.Add(sDeviceID, pen);
            return pen;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a device ID that is not attached.
        /// </summary>
        public AttachedPen this[string index] => m_arAttachedPens[index];
		
		public bool RemovePen (string sDeviceID) =>
			m_arAttachedPens.Remove (sDeviceID);
		
		public bool ContainsDeviceID (string sDeviceID) =>
			m_arAttachedPens.ContainsKey (sDeviceID);
		
		public void Clear() =>
			m_arAttachedPens.Clear ();

        public IEnumerator<AttachedPen> GetEnumerator()
        {
            return m_arAttachedPens.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Whichever pen the dictionary enumerates first, or null when no pens are attached.
        /// </summary>
        public AttachedPen FirstPen
        {
            get
            {
                AttachedPen pen = null;
                foreach (KeyValuePair<string, AttachedPen> kvp in Pens)
                {
                    pen = kvp.Value;
                    break;
                }
                return pen;
            }
        }
    }
}
