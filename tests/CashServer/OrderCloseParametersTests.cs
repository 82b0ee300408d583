using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The change of an order is taken out of its payments that give change, in list order, and
    /// the total of each payment type falls by what was taken from its payments.
    /// </summary>
    public class OrderCloseParametersTests
    {
        static OrderCloseParametersTests() => EntitiesRegistry.RegisterClasses();

        [Fact]
        public void ChangeTakenFromTwoCashPaymentsLowersTheCashTotalByTheChange()
        {
            var parameters = new OrderCloseParameters(null, Substitute.For<IOrderPaymentEvent>(), 30m, false,
                Substitute.For<IOrderPrices>(), Substitute.For<IOrderTaxes>(), Array.Empty<IAppliedDiscountItem>(), DateTime.Now);
            var cash = Substitute.For<IPaymentType>();
            cash.CanGiveChange.Returns(true);
            parameters.AddTransaction(Cash(cash, 20m));
            parameters.AddTransaction(Cash(cash, 50m));

            ServiceFakes.Call(parameters, "SubstractChange", Substitute.For<IBaseOrder>());

            Assert.Equal(40m, parameters.PaymentByType.GetAmount(TransactionType.CASH));
        }

        private static IOrderPaymentTransaction Cash(IPaymentType type, decimal sum)
        {
            var transaction = Substitute.For<IOrderPaymentTransaction>();
            transaction.PaymentType.Returns(type);
            transaction.Type.Returns(TransactionType.CASH);
            transaction.CurrencyInfo.Returns((Brarovo.CashServer.Services.Data.CurrencyInfo)null);
            transaction.Sum = sum;
            return transaction;
        }
    }
}
