/*
 * Declares the read-only customer view used with orders, extending the discount-info contract with
 * an order builder, an unbind flag and a read-only list of user wallets.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    /// <summary>
    /// Contains a full readonly set of customer properties.
    /// </summary>
    public interface ICustomerReadOnlyInfoModel: ICustomerWithDiscountInfoModel {
        IBaseOrderBuilder OrderBuilder { get; }
        bool CanUnbindCustomer { get; }
        IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }
    }
}
