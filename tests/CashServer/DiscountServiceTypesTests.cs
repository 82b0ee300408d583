using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// A discount type's order service types from the office server fold into one flags value.
    /// </summary>
    public class DiscountServiceTypesTests
    {
        [Fact]
        public void ServiceTypesFoldIntoFlags()
        {
            var types = new HashSet<OrderServiceType> { OrderServiceType.COMMON, OrderServiceType.DELIVERY_PICKUP };
            Assert.Equal(OrderServiceTypes.Common | OrderServiceTypes.DeliveryPickup, BaseDiscountType.ConvertOrderServiceTypes(types));
        }
    }
}
