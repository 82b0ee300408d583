using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// A service order timetable item. Tells how long the service rate works.
    /// </summary>
    public interface IRateScheduleEntryBuilder : IChildOrderEntryBuilder, IEntityBuilder, IRateScheduleEntry {
        /// <summary>
        /// Read-only rate; only start time and elapsed time are editable.
        /// </summary>
        Rate Rate { get; }
        /// <summary>
        /// Nullable; null means this entry has not started.
        /// </summary>
        DateTime? StartTime { get; set; }
        TimeSpan ElapsedTime { get; set; }

        IRateScheduleEntry ToRateScheduleEntry();
    }
}
