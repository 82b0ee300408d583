/*
 * Holds a scheduled task's data and adds nothing to the planned date and period it passes to
 * SimpleContinuousScheduledTask.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass( "ReprocessIncomingServicesTask" )]
    public class ReprocessIncomingServicesTask : SimpleContinuousScheduledTask
    {
        protected ReprocessIncomingServicesTask() : base() { }

        public ReprocessIncomingServicesTask( Guid id, DateTime plannedDate, ClosePeriodSchedulerPeriods period )
            : base( id, plannedDate, period ) { }
    }
}
