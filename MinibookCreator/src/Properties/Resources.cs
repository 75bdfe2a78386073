/*
 * Gives typed access to the images embedded in this assembly: each property passes its resource
 * name to GetBitmap, which asks one shared ResourceManager for the object and casts it to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace MinibookCreator.Properties
{
    /// <summary>
    /// Images embedded from Resources.resx. Each get returns a new Bitmap.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        /// <summary>
        /// Made on first read and kept; if no resources exist under this base name in this
        /// assembly, lookups throw MissingManifestResourceException.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("MinibookCreator.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        private static Bitmap GetBitmap(string sName)
        {
            // A name with no resource gives null, which the cast passes on; an object that is not
            // a Bitmap throws InvalidCastException.
            return (Bitmap)ResourceManager.GetObject(sName);
        }

        /// <summary>
        /// Each string must match its resource key exactly, case included, since the manager is not
        /// set to ignore case.
        /// </summary>
        internal static Bitmap DefaultThumbnail { get { return GetBitmap("DefaultThumbnail"); } }
        internal static Bitmap ElephantLogo { get { return GetBitmap("ElephantLogo"); } }
        internal static Bitmap NewMBSmall { get { return GetBitmap("NewMBSmall"); } }
        internal static Bitmap NewMBLarge { get { return GetBitmap("NewMBLarge"); } }
        internal static Bitmap HomeSmall { get { return GetBitmap("HomeSmall"); } }
        internal static Bitmap HomeLarge { get { return GetBitmap("HomeLarge"); } }
        internal static Bitmap SaveSmall { get { return GetBitmap("SaveSmall"); } }
        internal static Bitmap SaveLarge { get { return GetBitmap("SaveLarge"); } }
        internal static Bitmap SaveAsSmall { get { return GetBitmap("SaveAsSmall"); } }
        internal static Bitmap SaveAsLarge { get { return GetBitmap("SaveAsLarge"); } }
        internal static Bitmap info_16 { get { return GetBitmap("info_16"); } }
        internal static Bitmap info_32 { get { return GetBitmap("info_32"); } }
    }
}
