/*
 * Abstract base for results an agent posts back about a task. It stores the task id, success flag
 * and message on top of the agent data kept by AgentRequest, and leaves Process to the concrete
 * result classes.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentPostResult")]
    public abstract class AgentPostResult : AgentRequest
    {
        /// <summary>
        /// Nullable, so a result can be posted without a task id.
        /// </summary>
        private Guid? taskId;
        private bool success;
        private string message;

        protected AgentPostResult()
        {
        }

        protected AgentPostResult(Guid? agentId, long localTime, string name, Guid? taskId,
            bool success, string message)
            : base(agentId, localTime, name)
        {
            this.taskId = taskId;
            this.success = success;
            this.message = message;
        }

        public Guid? TaskId
        {
            get { return taskId; }
            set { taskId = value; }
        }

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
