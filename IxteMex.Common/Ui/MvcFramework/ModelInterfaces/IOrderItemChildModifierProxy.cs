/*
 * Editable proxy for one child modifier inside a group modifier proxy: a settable amount with a
 * minimum and add and remove flags, product and naming data, sale price and the choice bindings it
 * maps to.
 */
using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemChildModifierProxy : IDisposable
    {
        bool CanAddOne { get; }
        bool CanRemoveOne { get; }
        bool IsValid { get; }
        int MinAmount { get; }
        /// <summary>
        /// Amount is the only setter here, so edits go through it while CanAddOne, CanRemoveOne,
        /// IsValid and MinAmount report state back.
        /// </summary>
        int Amount { get; set; }
        IProductModel Product { get; }
        string Name { get; }
        string LocalizedName { get; }
        bool AmountIndependentOfParentAmount { get; }
        Brarovo.CashServer.Services.Data.IFixedChildChoiceBinding FixedChoiceBinding { get; }
        /// <summary>
        /// A mutable ICollection, so callers can add or remove entry builders directly through it.
        /// </summary>
        ICollection<Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder> CurrentMarkModifiers { get; }
        decimal SalePrice { get; }
    }
}
