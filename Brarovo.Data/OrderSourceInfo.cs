/*
 * Concrete OrderGroupSourceInfo that adds nothing and passes an optional order id and number to
 * its base.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderSourceInfo")]
public class OrderSourceInfo : OrderGroupSourceInfo
{
    protected OrderSourceInfo()
    {
    }

    public OrderSourceInfo(Guid? orderId, int? orderNum)
      : base(orderId, orderNum)
    {
    }
}
