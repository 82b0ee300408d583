using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.ReportDecomposition.SalesRegister;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Order item with timer and rate
    ///</summary>
    public interface ITimePayServiceOrderItem : IDishOrderEntry, IRootOrderItem
    {
        ///<summary>
        ///Rate schedule
        ///</summary>
        RateSchedule RateSchedule { get; }

        ///<summary>
        ///Time limit (null if not limited)
        ///</summary>
        System.TimeSpan? TimeLimit { get; }

        ///<summary>
        ///Fixed total sum
        ///</summary>
        decimal Cost { get; }

        ///<summary>
        ///Related child item (single for each station/room used in hall session)
        ///</summary>
        IReadOnlyList<IRateScheduleEntry> RateScheduleEntries { get; }
    }
}
