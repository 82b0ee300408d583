/*
 * Wraps an OrderSalesData value as a server root entity. ConvertTo builds the Brarovo.Data
 * container from it under a newly generated Guid, so each conversion gets a fresh id. The
 * parameterless constructor leaves the data null.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Protobuf;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class OrderSalesDataContainer : ServerEntity, IRmsCompatible<Brarovo.Data.OrderSalesDataContainer>
    {
        private readonly Brarovo.Data.OrderSalesData orderSalesData;

        public OrderSalesDataContainer()
        {
        }

        public OrderSalesDataContainer(Brarovo.Data.OrderSalesData orderSalesData)
        {
            this.orderSalesData = orderSalesData;
        }

        public Brarovo.Data.OrderSalesDataContainer ConvertTo()
        {
            return new Brarovo.Data.OrderSalesDataContainer(System.Guid.NewGuid(), orderSalesData);
        }
    }
}
