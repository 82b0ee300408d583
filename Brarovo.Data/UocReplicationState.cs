/*
 * Persists a long revision counter, a schedule period in minutes and a web address string against
 * a Guid. Its setters accept any value, and BraratroWebAddress starts null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("UocReplicationState")]
    public class UocReplicationState : PersistedEntity
    {
        private long lastRevision;
        /// <summary>
        /// The field initializer runs for both constructors, so a new state reads 10 until set; the
        /// setter stores zero or negative values unchanged.
        /// </summary>
        [HasDefaultValue] private int schedulePeriodInMinutes = 10;
        private string braratroWebAddress;

        protected UocReplicationState()
        {
        }
        
        public UocReplicationState(Guid id, long lastRevision) : base(id)
        {
            this.lastRevision = lastRevision;
        }

        public long LastRevision {
            get { return lastRevision; }
            set { lastRevision = value; }
        }

        public int SchedulePeriodInMinutes {
            get { return schedulePeriodInMinutes; }
            set { schedulePeriodInMinutes = value; }
        }

        public string BraratroWebAddress {
            get { return braratroWebAddress; }
            set { braratroWebAddress = value; }
        }
    }
}
