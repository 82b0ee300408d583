using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.EntityBuilders.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// An id with no value in a map of values reads as "none": a new customer has no row in the
    /// search index yet (every one saved is found), an entry a selective discount never applied
    /// to gets no share of it when its item is copied.
    /// </summary>
    public class NewEntriesWithoutAStoredValueTests
    {
        private static Customer NewCustomer(string name, string phone, string card)
        {
            var builder = new CustomerBuilder(Guid.NewGuid()) { Name = name, CardNumber = card };
            builder.SetPhones(new[] { new Phone(phone, true) });
            return (Customer)builder.ToCustomer();
        }

        [Fact]
        public void EveryCustomerSavedToTheCommonEntitiesIsFoundByNamePhoneAndCard()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            HomePathHelper.SetCustomGetAppDataPathHandler(() => root);
            HomePathHelper.InitHomePath(true);
            var manager = (IEntitiesManager)Activator.CreateInstance(typeof(IEntitiesManager).Assembly.GetType("Brarovo.CashServer.EntitiesManager", true),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Substitute.For<ISerializableConfigService>() }, null);
            var config = Substitute.For<IConfigService>();
            config.CorporatedProps.PersonalDataProcessingSettings.Returns(new Brarovo.Data.PersonalDataProcessingSettings(false, false, null));
            var search = (ISearchService)ServiceFakes.Create("Brarovo.CashServer.Services.SearchService", config, manager);
            try
            {
                ServiceFakes.Call(manager, "PrepareEntitiesStorage", false, Guid.Empty);
                var customers = new[] { NewCustomer("Anna", "89001110001", "1001"), NewCustomer("Boris", "89001110002", "1002"), NewCustomer("Clara", "89001110003", "1003") };
                manager.CommonEntities.Save(customers[0], customers[1]);
                search.Init();
                manager.CommonEntities.Save(customers[2]);
                SpinWait.SpinUntil(() => search.SearchCustomers("", -1).Count == 3, TimeSpan.FromSeconds(10));

                Assert.Equal(new[] { "Anna", "Boris", "Clara" }, search.SearchCustomers("", -1).Select(c => c.Name).OrderBy(n => n));
                foreach (var customer in customers)
                {
                    Assert.Equal(customer.Id, search.SearchCustomers(customer.Name, -1).Single().Id);
                    Assert.Equal(customer.Id, search.SearchCustomersByPhone(customer.Phones.Single().Number).Single().Id);
                    Assert.Equal(customer.Id, search.SearchCustomerByCardEqual(customer.CardNumber).Id);
                }
            }
            finally
            {
                search.Dispose();
                manager.Dispose();
                SQLiteConnection.ClearAllPools();
                Directory.Delete(HomePathHelper.EntitiesStoragePath, true);
                HomePathHelper.SetCustomGetAppDataPathHandler(null);
                HomePathHelper.InitHomePath(false);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ACopiedSelectiveDiscountStaysOffAnEntryItNeverAppliedTo()
        {
            var service = (IOrderService)ServiceFakes.Create("Brarovo.CashServer.Services.OrderService");
            var dishSourceId = Guid.NewGuid();
            var discount = Substitute.For<ISimpleDiscountItem>();
            discount.ApplicableEntryIds.Returns(new Dictionary<Guid, decimal> { { dishSourceId, 0.90m } });
            discount.UserSum.Returns(0.90m);
            var order = Substitute.For<IBaseOrderBuilder>();
            order.Discounts.Items.Returns(new List<IDiscountItem> { discount });

            // The copy of one of three dishes, with a modifier copied from one the discount left out.
            var modifier = Substitute.For<IChoiceBindingEntryBuilder>();
            modifier.Id.Returns(Guid.NewGuid());
            ((IChoiceBindingEntry)modifier).DeletionMethod.Returns((IOrderDeletionMethod)null);
            ((IChoiceBindingEntry)modifier).CopiedFromItemId.Returns(Guid.NewGuid());
            ((IDishOrderEntryBuilder)modifier).Amount.Returns(1m);
            var copy = Substitute.For<IProductOrderItemBuilder>();
            copy.Id.Returns(Guid.NewGuid());
            ((IRootOrderItem)copy).DeletionMethod.Returns((IOrderDeletionMethod)null);
            ((IProductOrderItem)copy).ChoiceBindingEntries.Returns(new IChoiceBindingEntry[] { modifier });
            ((ICookingOrderItem)copy).CopiedFromItemId.Returns(dishSourceId);
            ((IDishOrderEntryBuilder)copy).Amount.Returns(1m);
            ((IDishOrderEntry)copy).Amount.Returns(1m);
            Dictionary<Guid, decimal> applied = null;
            ServiceFactory.Instance.Discounts.When(x => x.UpdateApplicableEntries(order, discount, Arg.Any<IEnumerable<KeyValuePair<Guid, decimal>>>()))
                .Do(c => applied = ((IEnumerable<KeyValuePair<Guid, decimal>>)c[2]).ToDictionary(x => x.Key, x => x.Value));

            service.CopySelectivelyAppliedDiscounts(order, copy, 3m);

            Assert.Equal(new Dictionary<Guid, decimal> { { dishSourceId, 0.60m }, { copy.Id, 0.30m } }, applied);
        }
    }
}
