using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Answer of a fiscal register to QueryInfoTask: its payment types and taxes, the extended
    /// commands it supports, and whether it can query the electronic journal by the last session.
    /// </summary>
    [DataClass("QueryInfoResult")]
    public class QueryInfoResult : AgentOkDeviceResult
    {
        [Obsolete("For RPC purposes only.")]
        public QueryInfoResult()
        {
        }

        public QueryInfoResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
            bool warnings, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
        }

        public List<FiscalRegisterPaymentTypeInfo> PaymentTypesInfo { get; set; }

        public List<FiscalRegisterTaxItem> TaxesInfo { get; set; }

        public List<SupportedCommand> SupportedCommands { get; set; }

        public bool CapQueryElectronicJournalByLastSession { get; set; }
    }
}
