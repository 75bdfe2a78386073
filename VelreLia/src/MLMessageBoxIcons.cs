/*
 * Gives named message-box icons by asking the Resources class's ResourceManager for each name and
 * casting the result to Bitmap; a name with no resource gives null.
 */
using System.Drawing;
using VelreLia.General;

namespace VelreLia
{
    /// <summary>
    /// Icons shown by MLMessageBox, kept in the library's Resources.resx.
    /// </summary>
    internal static class MLMessageBoxIcons
    {
        internal static Bitmap error { get { return GetBitmap("error"); } }
        internal static Bitmap question { get { return GetBitmap("question"); } }
        internal static Bitmap info { get { return GetBitmap("info"); } }
        internal static Bitmap warning { get { return GetBitmap("warning"); } }
        internal static Bitmap update { get { return GetBitmap("update"); } }

        private static Bitmap GetBitmap(string sName)
        {
            return (Bitmap)Resources.ResourceManager.GetObject(sName);
        }
    }
}
