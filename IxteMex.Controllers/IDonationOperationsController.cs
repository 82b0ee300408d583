using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Операции с благотворительными пожертвованиями в заказе.
    /// </summary>
    public interface IDonationOperationsController
    {
        /// <summary>
        /// Добавляет в заказ оплату пожертвования; false, если оплату нельзя создать или смена закрыта.
        /// </summary>
        bool AddDonation(
            IBaseOrderBuilder order,
            IDonationType donationType,
            PaymentTypeAndCurrency paymentType,
            IAccount account,
            decimal sum,
            IReadOnlyDictionary<IAdditionalCurrency, decimal> currencyRates,
            ICashRegister cashRegister,
            ILockedObjectsToken token,
            Guid? guestId = null);
    }
}
