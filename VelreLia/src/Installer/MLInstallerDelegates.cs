using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelreLia.General;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace VelreLia.Installer
{
    /// <summary>
    /// Progress Delegates
    /// </summary>
    public delegate void d_InstallProgress(string sDescription, long nWeightComplete);

    /// <summary>
    /// Progress Delegates
    /// </summary>
    public delegate void d_InstallStepProgress(string sDescription, long nWeightComplete, long nTotalWeight);

    /// <summary>
    /// Installer mode description.
    /// </summary>
    public enum enumMLInstallerMode
    {
        /// <summary>
        /// Install
        /// </summary>
        Install,
        /// <summary>
        /// Rollback
        /// </summary>
        Rollback
    }

    /// <summary>
    /// Get a value from an installer variables dictionary
    /// </summary>
    public delegate string d_GetSetting(string sName);


    /// <summary>
    /// Changes a value in the installer variables dictionary
    /// </summary>
    public delegate void d_PutSetting(string sName, string sValue);

    /// <summary>
    /// Function that can be called from the installer.
    /// </summary>
    public delegate bool delCustomInstallerFunction(ref Dictionary<string, string> vars, object[] arArguments);
}
