using System;
using Brarovo.CashServer.Services.Data.ReportDecomposition.SalesRegister;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Some order entry related to timer (e.g. detached loaned hall item, station item or room dish item)
    ///</summary>
    public interface IRateScheduleEntry: IDishOrderEntry, IChildOrderEntry
    {
        ///<summary>
        ///Timer rate
        ///</summary>
        Rate Rate { get; }

        ///<summary>
        ///Timer start time
        ///</summary>
        DateTime? StartTime { get; }

        ///<summary>
        ///Elapsed time, including sub tables and sub stations usage time
        ///</summary>
        TimeSpan ElapsedTime { get; }
    }
}
