/*
 * Result of a bonus activation that adds four optional decimals (sum, balance, bonus percent and
 * bonus) to the common Weldelix operation result. The constructor hands the fourteen shared
 * arguments to WeldelixOperationTaskResult in the same order and keeps the last four here; a null
 * in any of them is kept as is.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixActivateBonusResult")]
    public class WeldelixActivateBonusResult : WeldelixOperationTaskResult
    {
        private decimal? sum;

        private decimal? balance;

        private decimal? bonusPercent;

        private decimal? bonus;

        /// <summary>
        /// Protected and empty, so all four decimals are null until set.
        /// </summary>
        protected WeldelixActivateBonusResult()
        { }

        public WeldelixActivateBonusResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success,
            string message, bool warnings, Guid? deviceId, int merchantId, int locationId, string terminalId,
            string login, string operationTime, int transactionId, decimal? sum, decimal? balance, decimal? bonusPercent,
            decimal? bonus)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId, merchantId, locationId,
                terminalId, login, operationTime, transactionId)
        {
            this.sum = sum;
            this.balance = balance;
            this.bonusPercent = bonusPercent;
            this.bonus = bonus;
        }

        public decimal? Sum { get => sum; set => sum = value; }

        public decimal? Balance { get => balance; set => balance = value; }

        public decimal? BonusPercent { get => bonusPercent; set => bonusPercent = value; }

        public decimal? Bonus { get => bonus; set => bonus = value; }
    }
}
