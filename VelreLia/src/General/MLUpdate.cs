using System;
using VelreLia.General;
using System.Windows.Forms;

namespace VelreLia.General
{
    /// <summary>
    /// Options for Update and options
    /// </summary>
    [Flags]
    public enum MLUpdateOptions
    {
        /// <summary>
        /// No Options
        /// </summary>
        None = 0,

        /// <summary>
        /// Optional Update
        /// </summary>
        Optional = 1
    }

    /// <summary>
    /// Result of an Update
    /// </summary>
    public enum MLUpdateResult
    {
        /// <summary>
        /// No Updates available
        /// </summary>
        NoUpdate = 0,

        /// <summary>
        /// The user cancelled the update
        /// </summary>
        UserCancelledUpdate = 1,

        /// <summary>
        /// Update application failure occurred
        /// </summary>
        UpdateApplicationFailed = 2
    }


    /// <summary>
    /// Type of fields
    /// </summary>
    public enum enumFieldType
    { 
        /// <summary>
        /// Explicit values keep each field type's number fixed, so reordering or inserting members
        /// does not change String 0, Integer 1, Date 2.
        /// </summary>
        String = 0,
        Integer = 1,
        Date  = 2
    }

    /// <summary>
    /// Call back to a custom validation function - provided by the application
    /// </summary>
    public delegate bool deligateCustomValidationCallback(Control cValidating, out string sError);
}
