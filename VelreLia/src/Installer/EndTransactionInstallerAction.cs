using System.Collections.Generic;

namespace VelreLia.Installer
{
    /// <summary>
    /// Closes a transaction: the installer deletes its log before this step runs. The step itself
    /// does nothing.
    /// </summary>
    [System.Serializable]
    public class EndTransactionInstallerAction : InstallerAction
    {
        public EndTransactionInstallerAction()
        {
            m_sIdentifier=GenerateIdentifier();
            m_lWeight=0;
        }

        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            return (true);
        }

        public override string ToString()
        {
            return "END TRANSACTION";
        }
    }
}
