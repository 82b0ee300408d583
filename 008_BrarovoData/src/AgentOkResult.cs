/*
 * Concrete success result for an agent request: it adds a warnings flag to the task outcome held
 * by AgentPostResult and routes itself to the visitor's overload for AgentOkResult.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentOkResult")]
    public class AgentOkResult : AgentPostResult
    {
        private bool warnings;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public AgentOkResult()
        {
        }

        public AgentOkResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message, bool warnings)
            : base (agentId, localTime, name, taskId, success, message)
        {
            this.warnings = warnings;
        }

        public bool Warnings
        {
            get { return warnings; }
            set { warnings = value; }
        }

        /// <summary>
        /// Sets only Success: agent and task ids stay null, local time stays 0, name and message
        /// stay null and Warnings stays false.
        /// </summary>
        public AgentOkResult(bool success)
        {
            Success = success;
        }

        public override ServerResponse Process(AgentRequestVisitor visitor)
        {
            // Because this is typed as AgentOkResult here, subclasses that don't override Process,
            // such as the device and print results, reach this same overload.
            return visitor.Visit(this);
        }
    }
}
