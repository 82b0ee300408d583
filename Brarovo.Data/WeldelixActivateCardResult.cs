/*
 * Result of a card activation that carries an optional sum and balance on top of the common
 * Weldelix operation result. Both decimals are plain nullable properties with no checks.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixActivateCardResult")]
    public class WeldelixActivateCardResult : WeldelixOperationTaskResult
    {
        private decimal? sum;

        private decimal? balance;

        /// <summary>
        /// Protected and empty: sum and balance start as null.
        /// </summary>
        protected WeldelixActivateCardResult()
        { }

        /// <summary>
        /// Takes the same base arguments as the other Weldelix results. Only the last two are
        /// specific to this class.
        /// </summary>
        public WeldelixActivateCardResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success,
            string message, bool warnings, Guid? deviceId, int merchantId, int locationId, string terminalId,
            string login, string operationTime, int transactionId, decimal? sum, decimal? balance)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId,
                terminalId, login, operationTime, transactionId)
        {
            // Stored as given, after the base constructor has taken the fourteen shared arguments.
            this.sum = sum;
            this.balance = balance;
        }

        public decimal? Sum { get => sum; set => sum = value; }

        public decimal? Balance { get => balance; set => balance = value; }
    }
}
