using System;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Modifier entry within dish tree in bill
    ///</summary>
    public interface IChoiceBindingEntry: IChildOrderEntry, IDishOrderEntry, ICookingDishOrderEntry
    {
        ///<summary>
        ///Modifier choice schema binding
        ///</summary>
        IFixedSimpleChoiceBinding SimpleChoiceBinding { get; }

        ///<summary>
        ///Parent group modifier if this entry is for simple modifier inside group modifier, null otherwise
        ///</summary>
        IProductGroup ParentGroupModifer { get; }

        ///<summary>
        ///Group choice schema binding if this entry is for group modifier, null otherwise
        ///</summary>
        IFixedChildChoiceBinding ChildChoiceBinding { get; }

        ///<summary>
        ///Sorting rank
        ///</summary>
        CompoundOrderRank Rank { get; }

        ///<summary>
        ///Additional time required for cooking of this order item
        ///</summary>
        TimeSpan? CookingRequiredTime { get;  }

        ///<summary>
        ///Order deletion method
        ///</summary>
        IOrderDeletionMethod DeletionMethod { get; }

        /// <summary>
        /// Id of the entry this one was cloned from; Guid.Empty when the entry was not copied.
        /// </summary>
        Guid CopiedFromItemId { get; }
        /// <summary>
        /// Secondary sale and cooking event ids are nullable and are set only when a second event
        /// exists for this modifier.
        /// </summary>
        Guid? ItemSaleEventIdSecondary { get; }
        Guid? ItemCookingEventIdSecondary { get; }
        /// <summary>
        /// Payable amount fixed in advance; null means the amount is calculated as usual.
        /// </summary>
        int? PredefinedPayableAmount { get; }

        /// <summary>
        /// True when commodity mark scanning was deliberately skipped for this entry, so no mark is
        /// expected on it.
        /// </summary>
        bool IsCommodityMarkScanningSkipped { get; }
    }
}
