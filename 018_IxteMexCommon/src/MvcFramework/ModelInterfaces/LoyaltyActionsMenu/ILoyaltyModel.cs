/*
 * Brings together the loyalty actions menu, the combo menu and the order they belong to.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyModel : IDisposable
    {
        ILoyaltyActionsMenuModel LoyaltyActionsMenu { get; }

        IComboMenuModel ComboMenu { get; }

        /// <summary>
        /// Update receives a LoyaltyResult, and OrderEditModeObservable lets callers follow
        /// OrderEditMode changes.
        /// </summary>
        bool IsEnabled { get; set; }

        bool CustomerHasReferrer { get; set; }

        IObservable<OrderEditMode> OrderEditModeObservable { get; }

        IOrderModel Order { get; }

        void Update(LoyaltyResult loyaltyInfo);
    }
}
