/*
 * Runs a queue of InstallerAction objects in install mode, and replays the actions recorded in a
 * transaction log in reverse to roll them back. Install subscribes to each action's step-progress
 * event, runs the queue through ProcessInstallActions and then unsubscribes. Rollback reverses the
 * logged actions and runs them through the same method in rollback mode. ProcessInstallActions
 * handles begin and end transaction marker actions specially, creating and deleting the
 * transaction log and recording the current step through the PutSetting event. Progress is a
 * running weight that grows by each action's Weight during install, shrinks during rollback, and
 * is reported through InstallerProgress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using VelreLia.General;

namespace VelreLia.Installer
{
    /// <summary>
    /// Holds the action queue, the run-time variables passed by reference to every action, and the
    /// transaction log shared by Install, Rollback and ProcessInstallActions.
    /// </summary>
    public class MLInstaller
    {
        #region Variables

        protected readonly MLInstallerQueue m_queue;                    // List of InstallerActions
        protected Dictionary<string, string> m_vars;                    // Run-time variables
        protected MLInstallerTransactionLog m_TranLog;                  // Transaction log for rollback capabilities
        private long m_lTotalWeight;                                     // Weight of entire operation
        /// <summary>
        /// Sum of Weight over completed actions; rollback subtracts from it, and it is the value
        /// sent with each InstallerProgress report.
        /// </summary>
        private long m_lInstallProgressWeight;                           // Completed weight of InstallerActions in the queue

        // Deligate declarations for status events
        protected delegate void delHandleInstallException(Exception ex, Dictionary<string, string> dictionary);
        protected event delHandleInstallException HandleInstallExceptionEvent;
        public event d_InstallProgress InstallerProgress;                      // Event which gets raised when progress occurs
        public event d_GetSetting GetSetting;                           // Returns a setting value to the bootstrapper
        public event d_PutSetting PutSetting;                           // Save a setting value to the bootstrapper

        #endregion


        #region Public methods
        public MLInstaller()
        {
            m_queue = new MLInstallerQueue();
            m_vars = new Dictionary<string, string>();
            m_TranLog = null;
        }

        /// <summary>
        /// Loads an existing transaction log and starts the progress weight at the total of its
        /// rollback actions, so a later Rollback counts down from that total; logged weights 10 and
        /// 20 start it at 30, and it reaches 0 after both run.
        /// </summary>
        public MLInstaller(string sRollbackLogFilename) : this()
        {
            m_TranLog = new MLInstallerTransactionLog(sRollbackLogFilename);
            m_lInstallProgressWeight = 0;
            foreach (InstallerAction Action in m_TranLog.RollbackActions)
            {
                m_lInstallProgressWeight = QueueProgressWeight + Action.Weight;
            }
        }

        /// <summary>
        /// Same object as Queue, exposed as its List base type.
        /// </summary>
        public List<InstallerAction> Actions
        {
            get
            {
                return m_queue;
            }
        }

        public Dictionary<string, string> Vars
        {
            get
            {
                return m_vars;
            }
        }

        /// <summary>
        /// Recomputed on each read by summing every queued action's Weight.
        /// </summary>
        public long QueueWeight
        {
            get
            {
                long l = 0;

                foreach (InstallerAction Action in m_queue)
                {
                    l += Action.Weight;
                }

                return l;
            }
        }

        public long QueueProgressWeight
        {
            get
            {
                return m_lInstallProgressWeight;
            }
        }

        public MLInstallerQueue Queue { get { return m_queue; } }


        /// <summary>
        /// Adds the current action's partial weight to the weight of actions already finished, so
        /// progress moves within a long action; 40 finished plus 5 of the current one reports 45.
        /// </summary>
        private void OnInstallStepProgress(string sDescription, long lInstallerActionWeightComplete, long lTotalWeight)
        {
            if (InstallerProgress != null)
            {
                InstallerProgress(sDescription, QueueProgressWeight + lInstallerActionWeightComplete);
            }
        }


        public bool Install()
        {
            // Cleared because a new transaction log is created only when a BeginTransaction action
            // is reached.
            m_TranLog = null;

            // Work out how much the queue weighs
            m_lTotalWeight = 0;
            foreach (InstallerAction Action in m_queue)
            {
                // Handlers are added here and removed after processing, so repeated Install calls
                // do not stack handlers on the same actions.
                Action.InstallStepProgress += new d_InstallStepProgress(OnInstallStepProgress);
                m_lTotalWeight += Action.Weight;
            }

            m_lInstallProgressWeight = 0;
            if (InstallerProgress != null)
            {
                InstallerProgress("Initialising", QueueProgressWeight);
            }

            // An install failure propagates as MLInstallException, so the true return only ever
            // means the whole queue ran.
            ProcessInstallActions(m_queue, enumMLInstallerMode.Install);

            // Remove the event handlers 
            foreach (InstallerAction Action in m_queue)
            {
                Action.InstallStepProgress -= new d_InstallStepProgress(OnInstallStepProgress);
            }

            return true;
        }

        public bool Rollback()
        {
            // Inserting each logged action at the front reverses the log, so the last action
            // performed is undone first.
            List<InstallerAction> reversedList = new List<InstallerAction>();
            foreach (InstallerAction Action in m_TranLog.RollbackActions)
            {
                reversedList.Insert(0, Action);
            }

            foreach (InstallerAction Action in reversedList)
            {
                // Progress callbacks are cleared so that only the weight updates in
                // ProcessInstallActions report rollback progress.
                Action.ClearProgressCallbacks();
            }

            if (InstallerProgress != null)
            {
                InstallerProgress("Rolling back...", QueueProgressWeight);
            }
            ProcessInstallActions(reversedList, enumMLInstallerMode.Rollback);

            return true;
        }

        private void ProcessInstallActions(IEnumerable<InstallerAction> arActions, enumMLInstallerMode enMlInstallerMode)
        {
            // nStep is -1 outside a transaction and counts actions from 0 inside one.
            int nStep = -1;
            bool bInTransaction = false;
            foreach (InstallerAction Action in arActions)
            {

                MLTrace.Log("");
                MLTrace.Log("(INSTALL)  " + Action);

                if (Action is BeginTransactionInstallerAction)
                {
                    // The flag is set before the action runs, so the begin marker itself executes
                    // inside the transaction as step 0.
                    bInTransaction = true;
                    m_vars["@IN_TRANSACTION@"] = "true";
                    nStep = 0;
                    RaisePutSetting("InstallTransactionStep", "0");

                    // Create transaction log
                    string sFolder = FileSystem.GetExecutingAssemblyFolder();
                    string sTransactionID = ((BeginTransactionInstallerAction)Action).TransactionID;
                    // The log sits beside the executing assembly, named after the transaction ID
                    // with a .tlg extension.
                    string sPath = Path.Combine(sFolder, sTransactionID + ".tlg");

                    m_TranLog = new MLInstallerTransactionLog(sPath);
                }
                else if (Action is EndTransactionInstallerAction)
                {
                    // Cleared before the action runs, so the end marker executes outside the
                    // transaction and without a log, after the log has already been deleted below.
                    bInTransaction = false;
                    if (m_vars.ContainsKey("@IN_TRANSACTION@"))
                    {
                        m_vars.Remove("@IN_TRANSACTION@");
                    }

                    nStep = -1;
                    if (m_vars.ContainsKey("@TRANSACTION_STEP@"))
                    {
                        m_vars.Remove("@TRANSACTION_STEP@");
                    }

                    RaisePutSetting("InstallTransactionStep", "");

                    // Delete Transaction Log
                    m_TranLog.DeleteLog();
                }

                try
                {
                    if (bInTransaction)
                    {
                        // The step is published before DoAction, so the setting store holds the
                        // number of the action in progress if that action fails.
                        m_vars["@TRANSACTION_STEP@"] = nStep.ToString();
                        RaisePutSetting("InstallTransactionStep", nStep.ToString());

                        // Only install mode passes the log; rollback actions receive null.
                        Action.DoAction(this, enMlInstallerMode == enumMLInstallerMode.Install ? m_TranLog : null, ref m_vars, enMlInstallerMode);
                        nStep++;
                    }
                    else
                    {
                        Action.DoAction(this, null, ref m_vars, enMlInstallerMode);
                    }
                }
                catch (Exception ex)
                {
                    // In rollback mode the exception is swallowed and processing carries on with
                    // the next action.
                    if (enMlInstallerMode == enumMLInstallerMode.Install)
                    {
                        foreach (InstallerAction a in arActions)
                        {
                            a.ClearProgressCallbacks();
                        }

                        // Stored so the HandleInstallExceptionEvent handler can read the message
                        // and stack trace from the variables.
                        m_vars["@ERROR_MESSAGE@"] = ex.Message + " " + ex.StackTrace;
                        if (HandleInstallExceptionEvent != null)
                        {
                            HandleInstallExceptionEvent(ex, m_vars);
                        }

                        throw new MLInstallException("Installation Error", ex);
                    }

                }

                if (enMlInstallerMode == enumMLInstallerMode.Install)
                {
                    m_lInstallProgressWeight = QueueProgressWeight + Action.Weight;

                    if (InstallerProgress != null)
                    {
                        // Actions without a description are reported as 'Working...'.
                        InstallerProgress((Action.Description == null ? "Working..." : Action.Description), QueueProgressWeight);
                    }
                }
                else
                {
                    m_lInstallProgressWeight = QueueProgressWeight - Action.Weight;
                    if (InstallerProgress != null)
                    {
                        InstallerProgress("Rolling back...", QueueProgressWeight);
                    }
                }
            }
        }

        internal void RaisePutSetting(string sName, string sValue)
        {
            if (PutSetting != null)
            {
                PutSetting(sName, sValue);
            }
        }

        internal string RaiseGetSetting(string sName)
        {
            if (GetSetting != null)
            {
                return GetSetting(sName);
            }
            // Null is returned when no GetSetting handler is attached.
            return null;
        }
        #endregion


    }

}
