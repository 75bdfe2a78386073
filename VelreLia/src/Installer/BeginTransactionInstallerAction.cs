using System.Collections.Generic;

namespace VelreLia.Installer
{
    /// <summary>
    /// Opens a transaction: the installer starts a log named after TransactionID for the steps
    /// that follow. The step itself does nothing.
    /// </summary>
    [System.Serializable]
    public class BeginTransactionInstallerAction : InstallerAction
    {
        public BeginTransactionInstallerAction()
        {
            m_sIdentifier=GenerateIdentifier();
            m_lWeight=0;
        }

        public string TransactionID
        {
            get
            {
                return m_sIdentifier;
            }
        }

        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            return (true);
        }

        public override string ToString()
        {
            return "BEGIN TRANSACTION " + TransactionID;
        }
    }
}
