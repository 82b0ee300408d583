using System;
using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    /// <summary>
    /// An order entry's VAT from its tax category: taken out of the cost when the price includes
    /// it, added on top of the cost otherwise.
    /// </summary>
    public class PriceListServiceTaxesTests : IDisposable
    {
        private static readonly FieldInfo ServicesField = typeof(IPriceListService).Assembly
            .GetType("Brarovo.CashServer.Services.ServiceBase", true).GetField("services", BindingFlags.Static | BindingFlags.NonPublic);

        public void Dispose() => ServicesField.SetValue(null, null);

        private static IOrderEntryTaxes Taxes(bool vatIncluded)
        {
            var currencyProvider = Substitute.For<ICurrencyProvider>();
            currencyProvider.Currency.Returns(Substitute.For<ICurrency>());
            currencyProvider.MoneyPrecision.Returns(2);
            CurrencyHelper.SetCurrencyProviderResolver(() => currencyProvider);
            var taxCategoryId = Guid.NewGuid();
            var taxCategory = Substitute.For<ITaxCategory>();
            taxCategory.VatPercent.Returns(20m);
            var factory = Substitute.For<IServiceFactory>();
            factory.ServerEntities.Get<ITaxCategory>(taxCategoryId).Returns(taxCategory);
            factory.Orders.GetLocalTaxesData(null, null, null, null, null, false).ReturnsForAnyArgs((IOrderEntryLocalTax)null);
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(typeof(IServiceFactory)).Returns(factory);

            var type = typeof(IPriceListService).Assembly.GetType("Brarovo.CashServer.Services.PriceListService", true);
            var service = (IPriceListService)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { Substitute.For<IMainThreadDispatcher>(), provider }, null);

            var item = Substitute.For<IProductOrderItem>();
            item.ChoiceBindingEntries.Returns(new IChoiceBindingEntry[0]);
            item.FixedVat.Returns(new VatData(taxCategoryId, 20m, true, false));
            item.FixedIncludeNdsInDishPrice.Returns(vatIncluded);
            var entryPrices = Substitute.For<IOrderEntryPrices>();
            entryPrices.Price.Returns(120m);
            entryPrices.PayableAmount.Returns(1m);
            entryPrices.Cost.Returns(120m);
            var prices = Substitute.For<IOrderPrices>();
            prices[item].Returns(entryPrices);

            return service.CalculateOrderTaxes(new IRootOrderItem[] { item }, Substitute.For<IBaseOrder>(), prices,
                new List<IAppliedDiscountItem>())[item];
        }

        [Fact]
        public void VatIncludedInThePriceIsTakenOutOfTheCost()
        {
            var taxes = Taxes(vatIncluded: true);

            Assert.Equal(20m, taxes.VatSum.Total);
            Assert.Equal(120m, taxes.CostWithVat);
        }

        [Fact]
        public void VatNotIncludedIsAddedOnTopOfTheCost()
        {
            var taxes = Taxes(vatIncluded: false);

            Assert.Equal(24m, taxes.VatSum.Total);
            Assert.Equal(144m, taxes.CostWithVat);
        }
    }
}
