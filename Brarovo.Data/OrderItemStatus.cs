/*
 * Class-based enumeration of order item states: ten fixed instances, each pairing a name with an
 * ordinal from 0 to 9. The constructor is private, so Parse hands back these same shared objects,
 * and reference comparison tells states apart, since no Equals override is defined. VALUES lists
 * them in ordinal order.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderItemStatus")]
[EnumClass]
public class OrderItemStatus
{
    private readonly int val;
    private readonly string __value;
    public static readonly OrderItemStatus NEW = new OrderItemStatus("NEW", 0);
    public static readonly OrderItemStatus PRINTED = new OrderItemStatus("PRINTED", 1);
    public static readonly OrderItemStatus DELETED = new OrderItemStatus("DELETED", 2);
    public static readonly OrderItemStatus PROCESSING = new OrderItemStatus("PROCESSING", 3);
    public static readonly OrderItemStatus NEED_APPROVE = new OrderItemStatus("NEED_APPROVE", 4);
    public static readonly OrderItemStatus PROCESSED = new OrderItemStatus("PROCESSED", 5);
    public static readonly OrderItemStatus CANCELLING = new OrderItemStatus("CANCELLING", 6);
    public static readonly OrderItemStatus FAILED = new OrderItemStatus("FAILED", 7);
    public static readonly OrderItemStatus STORNING = new OrderItemStatus("STORNING", 8);
    public static readonly OrderItemStatus STORNED = new OrderItemStatus("STORNED", 9);

    private OrderItemStatus(string __value, int val)
    {
      this.__value = __value;
      this.val = val;
    }

    /// <summary>
    /// Exact, case-sensitive match on the name. Parse("PROCESSED") returns the instance with Val 5.
    /// "processed" or null reaches the default arm and throws ArgumentException.
    /// </summary>
    public static OrderItemStatus Parse(string value)
    {
      return value switch
      {
        "NEW" => OrderItemStatus.NEW,
        "PRINTED" => OrderItemStatus.PRINTED,
        "DELETED" => OrderItemStatus.DELETED,
        "PROCESSING" => OrderItemStatus.PROCESSING,
        "NEED_APPROVE" => OrderItemStatus.NEED_APPROVE,
        "PROCESSED" => OrderItemStatus.PROCESSED,
        "CANCELLING" => OrderItemStatus.CANCELLING,
        "FAILED" => OrderItemStatus.FAILED,
        "STORNING" => OrderItemStatus.STORNING,
        "STORNED" => OrderItemStatus.STORNED,
        _ => throw new ArgumentException("Undefined enum constant:" + value),
      };
    }

    public static OrderItemStatus[] VALUES
    {
      get
      {
        // Builds a new array on each read, so a caller may change it without affecting others.
        // VALUES[i].Val equals i for every entry.
        return new OrderItemStatus[10]
        {
          OrderItemStatus.NEW,
          OrderItemStatus.PRINTED,
          OrderItemStatus.DELETED,
          OrderItemStatus.PROCESSING,
          OrderItemStatus.NEED_APPROVE,
          OrderItemStatus.PROCESSED,
          OrderItemStatus.CANCELLING,
          OrderItemStatus.FAILED,
          OrderItemStatus.STORNING,
          OrderItemStatus.STORNED
        };
      }
    }

    public string _Value => this.__value;

    /// <summary>
    /// ToString and _Value both return the name, so ToString output round-trips through Parse.
    /// </summary>
    public override string ToString() => this.__value;

    public int Val => this.val;
}
