/*
 * Root of every message an agent sends. It holds the agent id, a local time, a name and a list of
 * addresses, and declares Process so that each concrete request picks its own visitor overload and
 * returns that overload's ServerResponse.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AgentRequest")]
    public abstract class AgentRequest
    {
        /// <summary>
        /// The field is readonly and is created empty with each instance, so Addresses returns the
        /// same collection for the object's whole life; callers change its contents instead of
        /// replacing it.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly ICollection<string> addresses = new List<string>();
        private Guid? agentId;
        private long localTime;
        private string name;

        protected AgentRequest()
        {
        }

        protected AgentRequest(Guid? agentId, long localTime, string name)
        {
            this.agentId = agentId;
            this.localTime = localTime;
            this.name = name;
        }

        public Guid? AgentId
        {
            get { return agentId; }
            set { agentId = value; }
        }

        public ICollection<string> Addresses
        {
            get { return addresses; }
        }

        public long LocalTime
        {
            get { return localTime; }
            set { localTime = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        // ReSharper disable once RedundantNameQualifier
        public abstract ServerResponse Process(AgentRequestVisitor visitor);
    }
}
