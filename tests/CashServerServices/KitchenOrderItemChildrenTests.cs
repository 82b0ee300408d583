using System;
using System.Linq;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using NSubstitute;
using Xunit;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace Brarovo.Tests.CashServerServices
{
    public class KitchenOrderItemChildrenTests
    {
        private static readonly IRestaurantSection Kitchen = Substitute.For<IRestaurantSection>();
        private static readonly ICookingPlaceType CookingPlaceType = Substitute.For<ICookingPlaceType>();

        private static KitchenOrderModifierItemBuilder Modifier(bool isSeparate) =>
            new KitchenOrderModifierItemBuilder(Guid.NewGuid(), Guid.NewGuid(), Kitchen, CookingPlaceType, isSeparate,
                new CompoundOrderRank(0, 0), Substitute.For<IProduct>());

        [Fact]
        public void ADishIsFollowedOnlyByItsSeparateModifiersThatAreNotDeleted()
        {
            var dish = new KitchenOrderProductItemBuilder(Guid.NewGuid(), Guid.NewGuid(), Kitchen, CookingPlaceType,
                Substitute.For<IProduct>(), false);
            var separate = Modifier(true);
            var cookedWithDish = Modifier(false);
            var deletedSeparate = Modifier(true);
            deletedSeparate.DeleteTime = DateTime.Now;
            dish.Modifiers.Add(separate);
            dish.Modifiers.Add(cookedWithDish);
            dish.Modifiers.Add(deletedSeparate);

            Assert.Equal(new KitchenOrderItemBuilder[] { dish, separate }, dish.WithIncludedSeparateChildren().ToArray());
        }
    }
}
