/*
 * Pairs a CheckReplicationStatus with a set of ReplicationMode values; as a set, it cannot hold
 * the same mode twice.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CheckReplicationResponse")]
    public class CheckReplicationResponse
    {
        private CheckReplicationStatus status;
        /// <summary>
        /// Neither constructor sets this, so it stays null until the setter is called and must be
        /// checked before enumerating.
        /// </summary>
        private HashSet<ReplicationMode> replicationModes;

        protected CheckReplicationResponse()
        {
            
        }
        
        public CheckReplicationResponse(CheckReplicationStatus status)
        {
            this.status = status;
        }

        public CheckReplicationStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public HashSet<ReplicationMode> ReplicationModes
        {
            get { return replicationModes; }
            set { replicationModes = value; }
        }
    }
}
