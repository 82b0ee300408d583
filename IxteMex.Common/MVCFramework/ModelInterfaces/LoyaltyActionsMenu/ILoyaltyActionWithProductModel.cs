/*
 * Tree node that offers a product through a loyalty action, with the action type, action name,
 * group id, selectable sizes and an unread flag.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu
{
    public interface ILoyaltyActionWithProductModel : ILoyaltyActionTreeNodeModel
    {
        IProductModel Product { get; }

        LoyaltyActionType Type { get; }

        string ActionName { get; }

        Guid GroupId { get; }

        IReadOnlyCollection<IProductSize> AvailableSizes { get; }

        bool NotRead { get; }

        /// <summary>
        /// Marks this node as read; NotRead reports whether it is still unread.
        /// </summary>
        void MarkAsRead();
    }
}
