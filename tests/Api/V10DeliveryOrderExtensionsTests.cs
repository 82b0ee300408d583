using System.Collections.Generic;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using Xunit;

namespace Brarovo.Tests.Api
{
    /// <summary>
    /// V10's delivery status of an order in accounting (internal, reached through its type): the
    /// least advanced item sets it, and an order with no items is new.
    /// </summary>
    public class V10DeliveryOrderExtensionsTests
    {
        private static string CalculateNewStatus(params OrderProductState[] states) =>
            typeof(OrderProductState).Assembly.GetType("IxteMex.Api.V10.Extensions.DeliveryOrderExtensions", true)
                .GetMethod("CalculateNewStatus", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { (IReadOnlyCollection<OrderProductState>)states }).ToString();

        [Fact]
        public void LeastAdvancedItemSetsTheStatus()
        {
            Assert.Equal("Cooking", CalculateNewStatus(OrderProductState.Served, OrderProductState.CookingStarted, OrderProductState.Packed));
            Assert.Equal("New", CalculateNewStatus(OrderProductState.CookingCompleted, OrderProductState.Added));
        }

        [Fact]
        public void OrderWithoutItemsIsNew()
        {
            Assert.Equal("New", CalculateNewStatus());
        }
    }
}
