/*
 * Sum correction that groups other corrections in a set and records a resulting percentage next to
 * the inherited percent.
 */
using Brarovo.Framework.Data;
using System.Collections.Generic;

#nullable disable
namespace Brarovo.Data;

[DataClass("MultiDiscount")]
public class MultiDiscount : OrderSumCorrection
{
    /// <summary>
    /// Null in both constructors and set only through the property. It may hold any
    /// OrderSumCorrection, including another MultiDiscount.
    /// </summary>
    private HashSet<OrderSumCorrection> discounts;
    private decimal? resultPercent;

    protected MultiDiscount()
    {
    }

    public MultiDiscount(
      decimal? percent,
      AuthData authData,
      bool manual,
      DiscountType type,
      DiscountItemStatus status,
      decimal? resultPercent)
      : base(percent, authData, manual, type, status)
    {
      this.resultPercent = resultPercent;
    }

    /// <summary>
    /// Sets only the manual flag, leaving the set and the result percent null.
    /// </summary>
    public MultiDiscount(bool manual)
      : base(manual)
    {
    }

    public HashSet<OrderSumCorrection> Discounts
    {
      get => this.discounts;
      set => this.discounts = value;
    }

    public decimal? ResultPercent
    {
      get => this.resultPercent;
      set => this.resultPercent = value;
    }
}
