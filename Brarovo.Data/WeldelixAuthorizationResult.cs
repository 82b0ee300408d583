/*
 * Authorization result that adds an optional balance and an int authorization id to the common
 * Weldelix operation result. The constructor forwards the fourteen shared arguments and stores the
 * last two as given.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixAuthorizationResult")]
    public class WeldelixAuthorizationResult : WeldelixOperationTaskResult
    {
        private decimal? balance;

        /// <summary>
        /// Plain int, so it is 0 rather than null when not set, unlike the nullable balance.
        /// </summary>
        private int authId;

        protected WeldelixAuthorizationResult()
        { }

        public WeldelixAuthorizationResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success,
            string message, bool warnings, Guid? deviceId, int merchantId, int locationId, string terminalId,
            string login, string operationTime, int transactionId, decimal? balance, int authId)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId,
                terminalId, login, operationTime, transactionId)
        {
            this.balance = balance;
            this.authId = authId;
        }

        public decimal? Balance { get => balance; set => balance = value; }

        public int AuthId { get => authId; set => authId = value; }
    }
}
