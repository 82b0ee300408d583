/*
 * Extension that wraps OrderSalesData in an OrderSalesDataContainer under a newly generated Guid.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Util
{
    public static class OrderSalesDataHelper
    {
        public static OrderSalesDataContainer ToContainer(this OrderSalesData salesData)
        {
            // A new Guid is drawn on every call, so wrapping the same data twice gives containers
            // with different ids.
            return new OrderSalesDataContainer(Guid.NewGuid(), salesData);
        }
    }
}
