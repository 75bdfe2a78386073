/*
 * Marks where one action's rollback entries end in the transaction log, matching the begin marker
 * stored for the same action identifier. Running it has no effect and returns true.
 */
using System.Collections.Generic;

namespace VelreLia.Installer
{
    [System.Serializable]
    public class EndTransactionElementInstallerAction : InstallerAction
    {
        /// <summary>
        /// Identifier of the action whose entries this marker closes. The marker's own
        /// m_sIdentifier is generated fresh.
        /// </summary>
        private readonly string m_sInstallerActionIdentifier;

        public EndTransactionElementInstallerAction(string sInstallerActionIdentifier, string sDescription)
        {
            m_sInstallerActionIdentifier=sInstallerActionIdentifier;

            m_sDescription=sDescription;
            m_sIdentifier=GenerateIdentifier();

            m_ActionType=e_ActionType.EndTransactionElement;
            // Zero weight, so the marker adds nothing to weighted progress.
            m_lWeight=0;
        }

        #region IStackElement Members

        //---------------------------------------------------------------------------
        // Method        : DoAction
        // Description   : perform the element's action
        //---------------------------------------------------------------------------
        public override bool DoAction(MLInstaller installer, MLInstallerTransactionLog log, ref Dictionary<string, string> vars, enumMLInstallerMode enMlInstallerMode)
        {
            return (true);
        }

        #endregion

        public override string ToString()
        {
            return "END TRAN ELEMENT";
        }
    }
}
