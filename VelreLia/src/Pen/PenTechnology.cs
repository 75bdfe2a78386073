using System;


namespace VelreLia.Pen
{
    /// <summary>
    /// The pen's PenID encryption technology
    /// </summary>
    public enum PenTechnology
    {
        /// <summary>
        /// Pen technology unknown
        /// </summary>
        ptUnknown = 0,
        /// <summary>
        /// OID Version 1.0
        /// </summary>
        ptOID1 = 1,
        /// <summary>
        /// OID Version 2.0
        /// </summary>
        ptOID2 = 2,
        /// <summary>
        /// GTI v1.0 SDK
        /// </summary>
        ptMemoryCard = 99
    }
}
