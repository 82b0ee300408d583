using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.Ui.CustomControls;
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemGroupModifierProxy : IDisposable
    {
        string Name { get; }

        bool CanAddOne { get; }

        bool IsValid { get; }

        IReadOnlyObservableCollection<IOrderItemChildModifierProxy> Modifiers { get; }
        
        ScrollProxyList<IOrderItemChildModifierProxy> ModifiersProxy { get; }

        IProductGroup ModifierProductGroup { get; }

        IOrderItemProductModel Owner { get; }

        int Rank { get; }

        /// <summary>
        /// Amount, MinimumAmount and MaximumAmount are integers, unlike the decimal amounts on
        /// order items. Amount has no setter here, whereas each child proxy has a settable Amount.
        /// </summary>
        int Amount { get; }

        int MinimumAmount { get; }

        int MaximumAmount { get; }

        bool IsNew { get; }

        /// <summary>
        /// The only settable member on this proxy.
        /// </summary>
        IUser GroupModifiersAdditionCancelAuthUser { get; set; }
    }
}
