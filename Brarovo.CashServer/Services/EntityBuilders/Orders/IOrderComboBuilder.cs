using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

// combo options must be applied to the dish item or service item that enters the combo
// one item can only enter 1 combo of a concrete type (combo action id selects a combo type)
// one combo can contain more than 1 item of a concrete dish as a group

namespace Brarovo.CashServer.Services.EntityBuilders.Orders {
    /// <summary>
    /// A combo applied to the order; its root items are keyed by group id and name.
    /// </summary>
    public interface IOrderComboBuilder : IEntityBuilder, IOrderCombo {
        Guid SourceActionId { get; set; }
        Guid ProgramId { get; set; }
        string Name { get; set; }
        /// <summary>
        /// >= 1
        /// </summary>
        int Amount { get; set; }
        /// <summary>
        /// If no dish or dish size was allowed by option, can be != 0
        /// </summary>
        decimal Price { get; set; }
        /// <summary>
        /// Guest who is entitled to the discount to which this IOrderCombo refers (BirthdayGuest, etc)
        /// </summary>
        Guid GuestId { get; set; }
        /// <summary>
        /// Maps each combo group to the id of the root order item filling it.
        /// </summary>
        Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; }
        int OrderRank { get; set; }
        IProductSize Size { get; set; }

        IOrderCombo ToOrderCombo();
    }
}
