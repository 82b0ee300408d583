using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Order item that's cooking prioritized
    ///</summary>
    public interface ICookingOrderItem: IRootOrderItem
    {
        ///<summary>
        ///Serve group number or 0 if not selected
        ///</summary>
        int ServeGroupNumber { get; }

        ///<summary>
        ///Has mix
        ///</summary>
        ///<remarks>
        ///It seems ServeGroupList does not contain such information, so Mix stores it separately.
        ///</remarks>
        bool HasMix { get; }

        ///<summary>
        ///Whether the order has had its mix deleted
        ///</summary>
        bool MixDeleted { get; }

        ///<summary>
        ///Cooking start time
        ///</summary>
        DateTime? CookingStartTime { get; }

        ///<summary>
        ///Cooking finish time
        ///</summary>
        DateTime? CookingFinishTime { get; }

        ///<summary>
        ///Order item packed time
        ///</summary>
        DateTime? PackedTime { get; }

        ///<summary>
        ///Order item serve time
        ///</summary>
        DateTime? ServeTime { get; }

        ///<summary>
        ///Order item auto service print delay start time
        ///</summary>
        DateTime? AutoServicePrintDelayStart { get; }

        ///<summary>
        ///Is item cooking started by waiter
        ///</summary>
        bool CookingStartedByWaiter { get; }

        ///<summary>
        ///Whether order item serve was explicitly marked by waiter
        ///</summary>
        bool ServedOrUnservedByUser { get; }

        ///<summary>
        ///Course number
        ///</summary>
        int Course { get; }

        ///<summary>
        ///Custom fast code for this dish
        ///</summary>
        string FastCode { get; }

        ///<summary>
        ///Order item comment
        ///</summary>
        IProductOrderItemComment Comment { get; }

        ///<summary>
        ///Additional time required for cooking of this order item
        ///</summary>
        TimeSpan? CookingRequiredTime { get;  }

        ///<summary>
        ///Product size for order item, never null. If product is not sized, DefaultSize should be used
        ///</summary>
        IProductSize ProductSize { get; }

        /// <summary>
        /// Id of the item this one was cloned from; Guid.Empty when the item is an original.
        /// </summary>
        Guid CopiedFromItemId { get; }

        /// <summary>
        /// Идентификаторы фискальных чеков на каждую фискализацию блюда (если услуга была фискализирована отдельным чеком)
        /// </summary>
        IReadOnlyList<int> ServiceCheques { get; }
    }
}
