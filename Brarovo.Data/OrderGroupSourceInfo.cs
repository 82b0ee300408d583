/*
 * Abstract base holding an optional order id and order number, both null by default.
 * OrderGroupInfo and OrderSourceInfo derive from it unchanged and differ only in type.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderGroupSourceInfo")]
public abstract class OrderGroupSourceInfo : AbstractOrderGroupSourceInfo
{
    private Guid? orderId;
    private int? orderNum;

    protected OrderGroupSourceInfo()
    {
    }

    protected OrderGroupSourceInfo(Guid? orderId, int? orderNum)
    {
      this.orderId = orderId;
      this.orderNum = orderNum;
    }

    public Guid? OrderId
    {
      get => this.orderId;
      set => this.orderId = value;
    }

    public int? OrderNum
    {
      get => this.orderNum;
      set => this.orderNum = value;
    }
}
