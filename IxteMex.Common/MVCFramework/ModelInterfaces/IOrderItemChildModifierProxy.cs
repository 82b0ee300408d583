using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemChildModifierProxy : IDisposable
    {
        bool CanAddOne { get; }

        bool CanRemoveOne { get; }

        bool IsValid { get; }

        int MinAmount { get; }

        /// <summary>
        /// The only settable property here. CanAddOne, CanRemoveOne and MinAmount are read
        /// alongside it.
        /// </summary>
        int Amount { get; set; }

        IProductModel Product { get; }

        string Name { get; }

        string LocalizedName { get; }

        bool AmountIndependentOfParentAmount { get; }

        IFixedChildChoiceBinding FixedChoiceBinding { get; }

        /// <summary>
        /// An ICollection, so callers can add and remove entries directly.
        /// </summary>
        ICollection<IChoiceBindingEntryBuilder> CurrentMarkModifiers { get; }
    }
}
