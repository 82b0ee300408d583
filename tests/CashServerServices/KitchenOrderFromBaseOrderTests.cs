using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using NSubstitute;
using Xunit;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace Brarovo.Tests.CashServerServices
{
    // KitchenOrderBuilderExtensions, KitchenService and KitchenItemProcessingData are internal to the library,
    // so the kitchen order's Update is reached by reflection.
    public class KitchenOrderFromBaseOrderTests
    {
        private static readonly Assembly Library = typeof(KitchenOrderBuilder).Assembly;

        private static void UpdateKitchenOrder(KitchenOrderBuilder kitchenOrder, IBaseOrderEntity baseOrder)
        {
            var kitchenServiceType = Library.GetType("Brarovo.CashServer.Services.Kitchen.KitchenService", true);
            var dataType = Library.GetType("Brarovo.CashServer.Data.Kitchen.KitchenItemProcessingData", true);
            var funcType = typeof(Func<,,>).MakeGenericType(typeof(Guid), typeof(Guid), dataType);
            var getNewData = Expression.Lambda(funcType,
                Expression.Property(null, dataType.GetProperty("Default", BindingFlags.Public | BindingFlags.Static)),
                Expression.Parameter(typeof(Guid)), Expression.Parameter(typeof(Guid))).Compile();
            var update = Library.GetType("Brarovo.CashServer.Services.Kitchen.KitchenOrderBuilderExtensions", true)
                .GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Single(m => m.Name == "Update" && m.GetParameters()[0].ParameterType == typeof(KitchenOrderBuilder));
            update.Invoke(null, new object[]
            {
                kitchenOrder, FormatterServices.GetUninitializedObject(kitchenServiceType), Substitute.For<IConfigService>(),
                baseOrder, (Func<ICookingOrderItem, bool>)(item => true), getNewData, new HashSet<Guid>(), DateTime.Now
            });
        }

        [Fact]
        public void AnOrderedDishReachesTheKitchenOrderWithItsKitchenModifier()
        {
            var kitchen = Substitute.For<IRestaurantSection>();
            kitchen.IsKitchen.Returns(true);
            var guestId = Guid.NewGuid();
            var guest = Substitute.For<IBaseOrderGuest>();
            guest.Id.Returns(guestId);
            guest.Name.Returns("Guest 1");

            var binding = Substitute.For<IFixedSimpleChoiceBinding>();
            binding.CookingPlace.Returns(kitchen);
            binding.CookWithMainDish.Returns(true);
            binding.DefaultAmount.Returns(1);
            var modifier = Substitute.For<IChoiceBindingEntry>();
            var modifierId = Guid.NewGuid();
            modifier.Id.Returns(modifierId);
            modifier.Dish.Returns(Substitute.For<IProduct>());
            modifier.SimpleChoiceBinding.Returns(binding);
            modifier.ParentGroupModifer.Returns((IProductGroup)null);
            modifier.ChildChoiceBinding.Returns((IFixedChildChoiceBinding)null);
            modifier.DeletionMethod.Returns((IOrderDeletionMethod)null);
            modifier.Amount.Returns(4m);

            var dish = Substitute.For<IProductOrderItem>();
            var dishId = Guid.NewGuid();
            dish.Id.Returns(dishId);
            dish.GuestId.Returns(guestId);
            dish.CookingPlace.Returns(kitchen);
            dish.DeletionMethod.Returns((IOrderDeletionMethod)null);
            dish.Dish.Returns(Substitute.For<IProduct>());
            var printTime = new DateTime(2026, 1, 2, 12, 0, 0);
            dish.PrintTime.Returns(printTime);
            dish.Amount.Returns(2m);
            dish.Course.Returns(2);
            dish.ChoiceBindingEntries.Returns(new[] { modifier });
            dish.FixedGroupModifiers.Returns(new IFixedGroupChoiceBinding[0]);
            dish.ServiceCheques.Returns(new int[0]);

            var baseOrder = Substitute.For<IBaseOrderEntity>();
            baseOrder.Tables.Returns(new TablesList(Substitute.For<ITable>()));
            baseOrder.Guests.Returns(new[] { guest });
            baseOrder.Items.Returns(new IRootOrderItem[] { dish });
            baseOrder.Combos.Returns(new IOrderCombo[0]);

            var kitchenOrder = new KitchenOrderBuilder(Guid.NewGuid(), false, false, Guid.Empty, Guid.Empty, 0);
            UpdateKitchenOrder(kitchenOrder, baseOrder);

            var item = Assert.IsType<KitchenOrderProductItemBuilder>(Assert.Single(kitchenOrder.Items));
            Assert.Equal(dishId, item.BaseOrderItemId);
            Assert.False(item.Deleted);
            Assert.Equal(2m, item.Amount);
            Assert.Equal(2, item.Course);
            Assert.Equal("Guest 1", item.GuestName);
            Assert.Equal(printTime, item.PrintTime);
            Assert.Equal(ProductProcessingStatus.Idle, item.ProcessingStatus);
            var kitchenModifier = Assert.Single(item.Modifiers);
            Assert.Equal(modifierId, kitchenModifier.BaseOrderItemId);
            Assert.Equal(4m, kitchenModifier.Amount);
            Assert.Equal(1, kitchenModifier.DefaultAmount);
            Assert.False(kitchenModifier.IsSeparate);
        }

        [Fact]
        public void ADishServedByTheWaiterIsServedInTheKitchenOrder()
        {
            var guestId = Guid.NewGuid();
            var guest = Substitute.For<IBaseOrderGuest>();
            guest.Id.Returns(guestId);
            var dish = Substitute.For<IProductOrderItem>();
            dish.Id.Returns(Guid.NewGuid());
            dish.GuestId.Returns(guestId);
            dish.Dish.Returns(Substitute.For<IProduct>());
            dish.DeletionMethod.Returns((IOrderDeletionMethod)null);
            dish.PrintTime.Returns(DateTime.Now);
            dish.Amount.Returns(1m);
            dish.ChoiceBindingEntries.Returns(new IChoiceBindingEntry[0]);
            dish.FixedGroupModifiers.Returns(new IFixedGroupChoiceBinding[0]);
            dish.ServiceCheques.Returns(new int[0]);
            var baseOrder = Substitute.For<IBaseOrderEntity>();
            baseOrder.Tables.Returns(new TablesList(Substitute.For<ITable>()));
            baseOrder.Guests.Returns(new[] { guest });
            baseOrder.Items.Returns(new IRootOrderItem[] { dish });
            baseOrder.Combos.Returns(new IOrderCombo[0]);
            var kitchenOrder = new KitchenOrderBuilder(Guid.NewGuid(), false, false, Guid.Empty, Guid.Empty, 0);
            UpdateKitchenOrder(kitchenOrder, baseOrder);

            var serveTime = new DateTime(2026, 1, 2, 12, 30, 0);
            dish.ServeTime.Returns(serveTime);
            dish.ServedOrUnservedByUser.Returns(true);
            UpdateKitchenOrder(kitchenOrder, baseOrder);

            var item = Assert.Single(kitchenOrder.Items);
            Assert.Equal(ProductProcessingStatus.Served, item.ProcessingStatus);
            Assert.Equal(serveTime, item.ServeTime);
        }
    }
}
