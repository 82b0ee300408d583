/*
 * Holds a coupon's number and series as plain strings. Either may be null, since neither the
 * constructor nor the setters check them.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderCouponInfo")]
public class OrderCouponInfo
{
    private string number;
    private string series;

    protected OrderCouponInfo()
    {
    }

    public OrderCouponInfo(string number, string series)
    {
      this.number = number;
      this.series = series;
    }

    public string Number
    {
      get => this.number;
      set => this.number = value;
    }

    public string Series
    {
      get => this.series;
      set => this.series = value;
    }
}
