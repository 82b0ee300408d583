using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// This class represents time pay services, ordered to the waiter order. It holds both Rate Schedule,
    /// describing service intensity dependency on the service existance time, the rate schedule time limit,
    /// and all order timetable entries, describing how long each service rate was applied.
    /// </summary>
    public interface ITimePayServiceOrderItemBuilder : IRootOrderItemBuilder, IDishOrderEntryBuilder, ITimePayServiceOrderItem {
        /// <summary>
        /// Read-only schedule; the time limit and entries are edited separately.
        /// </summary>
        RateSchedule RateSchedule { get; }
        /// <summary>
        /// Nullable time limit; null means no limit is set.
        /// </summary>
        TimeSpan? TimeLimit { get; set; }
        decimal Cost { get; set; }
        IList<IRateScheduleEntryBuilder> RateScheduleEntries { get; }
    }
}
