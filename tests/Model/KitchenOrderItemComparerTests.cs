using System;
using System.Collections.Generic;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class KitchenOrderItemComparerTests
    {
        // The regular comparer is a private class of the internal compare settings.
        private static IComparer<IKitchenOrderItemModel> RegularComparer() =>
            (IComparer<IKitchenOrderItemModel>)Activator.CreateInstance(typeof(IKitchenOrderItemModel).Assembly
                .GetType("IxteMex.Model.Kitchen.KitchenOrderItemCompareSettings+RegularKitchenOrderItemComparer", true), true);

        private static IKitchenOrderItemCookingModel AdjacentDish(IKitchenOrderModel order, int course)
        {
            var dish = Substitute.For<IKitchenOrderItemCookingModel>();
            dish.Order.Returns(order);
            dish.IsFromAdjacentSection.Returns(true);
            dish.Course.Returns(course);
            return dish;
        }

        [Fact]
        public void DishesOfAnAdjacentSectionAreOrderedByCourse()
        {
            var order = Substitute.For<IKitchenOrderModel>();
            var first = AdjacentDish(order, 1);
            var second = AdjacentDish(order, 2);
            var comparer = RegularComparer();

            Assert.True(comparer.Compare(first, second) < 0);
            Assert.True(comparer.Compare(second, first) > 0);
        }
    }
}
