using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Root entity holding the last delta revision sent by push replication.
    /// </summary>
    [RootEntity]
    [DataClass("PushReplicationState")]
    public class PushReplicationState : PersistedEntity
    {
        private int lastPushDeltaRevision;

        protected PushReplicationState()
        {
            
        }

        public PushReplicationState(Guid id, int lastPushDeltaRevision) : base(id)
        {
            this.lastPushDeltaRevision = lastPushDeltaRevision;
        }

        /// <summary>
        /// Leaves the revision at 0.
        /// </summary>
        public PushReplicationState(Guid id) : base(id)
        {
        }

        public int LastPushDeltaRevision
        {
            get
            {
                return lastPushDeltaRevision;
            }
            set
            {
                lastPushDeltaRevision = value;
            }
        }
    }
}
