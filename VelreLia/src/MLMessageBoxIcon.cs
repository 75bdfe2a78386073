using System.Windows.Forms;


namespace VelreLia
{
    /// <summary>
    /// Different types of the icon
    /// </summary>
    public enum MLMessageBoxIcon
    {
        /// <summary>
        /// Display an error message icon
        /// </summary>
        Error = 16,

        /// <summary>
        /// Display an information message icon
        /// </summary>
        Information = 64, // 0x00000040

        /// <summary>
        /// Display "no icon"
        /// </summary>
        None = 0,

        /// <summary>
        /// Display a question message icon
        /// </summary>
        Question = 32, // 0x00000020

        /// <summary>
        /// Display a warning message icon
        /// </summary>
        Warning = 48, // 0x00000030

        /// <summary>
        /// Display an update message icon
        /// </summary>
        Update = 49,
    }
}
