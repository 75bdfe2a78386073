/*
 * Reads the version of the assembly that defines an object's runtime type, and parses version
 * text, returning null instead of throwing when it is not a valid version.
 */
using System;

namespace VelreLia.General
{
	/// <summary>
	/// Summary description for Versioning.
	/// </summary>
	public class Versioning
	{
		public static Version GetVersion( object oExecutingType )
		{
			return oExecutingType.GetType().Assembly.GetName().Version;
		}

        public static Version GetVersionFromString(String sVersion)
        {
            try
            {
                return new Version(sVersion);
            }
            catch (Exception)
            {
                return null;
            }
        }

		public Versioning()
		{
		}
	}
}
