/*
 * Holds a scheduled task's data and adds a list of document ids to the planned date and period
 * passed to SimpleContinuousScheduledTask.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "ReprocessDocumentsTask" )]
    public class ReprocessDocumentsTask : SimpleContinuousScheduledTask
    {
        protected ReprocessDocumentsTask() : base() { }

        public ReprocessDocumentsTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period )
            : base( id, plannedDate, period ) { }

        /// <summary>
        /// Null after either constructor; the setter keeps the caller's list reference, so later
        /// edits to that list show through.
        /// </summary>
        private List<Guid> documentIds;

        public List<Guid> DocumentIds
        {
            get
            {
                return documentIds;
            }
            set
            {
                this.documentIds = value;
            }
        }
    }
}
