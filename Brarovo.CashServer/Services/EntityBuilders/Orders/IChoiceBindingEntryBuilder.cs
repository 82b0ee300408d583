using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// This class represents a modifier, that may be fixed or not. If it's not, its dish is completely
    /// referenced by this class. If it's, this class also references a parent compound item component.
    /// Each modifier has to be defined explicitly. 
    /// Modifiers misses modification schema info.
    /// </summary>
    public interface IChoiceBindingEntryBuilder : ICookingDishOrderEntryBuilder, IChoiceBindingEntry {
        TimeSpan? CookingRequiredTime { get; set; }
        /// <summary>
        /// Read-only; set when the modifier is built, not through this contract.
        /// </summary>
        IProductGroup ParentGroupModifer { get; }
        IFixedSimpleChoiceBinding SimpleChoiceBinding { get; }
        IFixedChildChoiceBinding ChildChoiceBinding { get; }
        IOrderDeletionMethod DeletionMethod { get; set; }
        IChoiceBindingEntry ToChoiceBindingEntry();
        /// <summary>
        /// Secondary event ids are nullable, so null means no such event is linked.
        /// </summary>
        Guid? ItemSaleEventIdSecondary { get; set; }
        Guid? ItemCookingEventIdSecondary { get; set; }
        Guid CopiedFromItemId { get; set; }
        /// <summary>
        /// Nullable; null means no payable amount is predefined.
        /// </summary>
        int? PredefinedPayableAmount { get; set; }
        bool IsCommodityMarkScanningSkipped { get; set; }
    }
}
