using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Pulsar task that voids an operation
    /// </summary>
    [DataClass("PulsarVoidOperationTask")]
    public class PulsarVoidOperationTask : PulsarTask
    {
        /// <summary>
        /// Identifies the transaction to void; zero is the default when the RPC constructor is
        /// used.
        /// </summary>
        private int transactionId;
        /// <summary>
        /// Transaction id
        /// </summary>
        public int TransactionId
        {
            get { return transactionId; }
            set { transactionId = value; }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Terminal settings
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        private PulsarOperationData operationData;
        /// <summary>
        /// Operation data
        /// </summary>
        public PulsarOperationData OperationData
        {
            get { return operationData; }
            set { operationData = value; }
        }

        /// <summary>
        /// Constructor to be used by RPC code ONLY!
        /// </summary>
        protected PulsarVoidOperationTask()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PulsarVoidOperationTask(bool success, Guid? id, Guid? deviceId, int transactionId,
            PulsarTerminalSettings terminalSettings, PulsarOperationData operationData)
            : base(success, id, deviceId)
        {
            // The constructor stores the settings and operation data by reference, so later
            // changes to those objects show up in this task.
            this.transactionId = transactionId;
            this.terminalSettings = terminalSettings;
            this.operationData = operationData;
        }
    }
}
