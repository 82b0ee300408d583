/*
 * Sum correction that adds a free-text comment to the inherited percent, auth data, manual flag,
 * type and status. The manual-only constructor leaves the comment null.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderIncrease")]
public class OrderIncrease : OrderSumCorrection
{
    private string comment;

    protected OrderIncrease()
    {
    }

    public OrderIncrease(
      decimal? percent,
      AuthData authData,
      bool manual,
      DiscountType type,
      DiscountItemStatus status,
      string comment)
      : base(percent, authData, manual, type, status)
    {
      this.comment = comment;
    }

    public OrderIncrease(bool manual)
      : base(manual)
    {
    }

    public string Comment
    {
      get => this.comment;
      set => this.comment = value;
    }
}
