/*
 * Concrete OrderGroupSourceInfo that adds nothing and passes an optional order id and number to
 * its base.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderGroupInfo")]
public class OrderGroupInfo : OrderGroupSourceInfo
{
    protected OrderGroupInfo()
    {
    }

    public OrderGroupInfo(Guid? orderId, int? orderNum)
      : base(orderId, orderNum)
    {
    }
}
