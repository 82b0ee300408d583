/*
 * Read-only customer view tied to an order builder; beyond the shared customer contracts it adds
 * whether the customer can be unbound and the customer's wallet models.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICustomerReadOnlyInfoModel : ICustomerWithDiscountInfoModel, ICustomerBaseInfoModel, IDisposable
    {
        IBaseOrderBuilder OrderBuilder { get; }
        bool CanUnbindCustomer { get; }
        IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }
    }
}
