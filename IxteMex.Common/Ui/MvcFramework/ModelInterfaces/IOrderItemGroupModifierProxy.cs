/*
 * Editable view of a group modifier: its name, the child proxies as an observable list and as a
 * ScrollProxyList, product group, owning product, rank, current amount with minimum and maximum, a
 * new flag and a settable user.
 */
using System;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemGroupModifierProxy : IDisposable
    {
        string Name { get; }
        bool CanAddOne { get; }
        bool IsValid { get; }
        IReadOnlyObservableCollection<IOrderItemChildModifierProxy> Modifiers { get; }
        ScrollProxyList<IOrderItemChildModifierProxy> ModifiersProxy { get; }
        Brarovo.CashServer.Services.Data.IProductGroup ModifierProductGroup { get; }
        IOrderItemProductModel Owner { get; }
        int Rank { get; }
        int Amount { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        bool IsNew { get; }
        /// <summary>
        /// The only settable member; it holds an IUser linked to cancelling group modifier
        /// additions.
        /// </summary>
        Brarovo.CashServer.Services.Data.IUser GroupModifiersAdditionCancelAuthUser { get; set; }
    }
}
