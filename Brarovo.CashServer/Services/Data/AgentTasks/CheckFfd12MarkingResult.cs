using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Result of checking a marking code (FFD 1.2) on the fiscal register. Each optional code has a
    /// Have* flag; an absent code is stored as 0 with its flag false.
    /// </summary>
    public sealed class CheckFfd12MarkingResult : AgentOkDeviceResult
    {
        [Obsolete]
        private CheckFfd12MarkingResult()
        {
        }

        public CheckFfd12MarkingResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message,
            bool warnings, Guid? deviceId)
            : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
        }

        public bool IsOnlineValidationError { get; set; }

        public bool HaveOnlineValidationErrorDescription { get; set; }

        public string OnlineValidationErrorDescription { get; set; }

        public bool HaveItemProcessCode { get; set; }

        public int ItemProcessCode { get; set; }

        public bool HaveMarkingCodeType { get; set; }

        public int MarkingCodeType { get; set; }

        public bool HaveMarkingParseResult { get; set; }

        public int MarkingParseResult { get; set; }

        public bool HaveLocalValidateResult { get; set; }

        public int LocalValidateResult { get; set; }

        public bool HaveOnlineValidateResult { get; set; }

        public int OnlineValidateResult { get; set; }

        public bool HaveItemStatusCode { get; set; }

        public int ItemStatusCode { get; set; }
    }
}
