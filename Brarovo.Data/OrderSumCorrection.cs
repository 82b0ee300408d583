/*
 * Abstract base for corrections to an order's sum: optional percent, authorisation data, a manual
 * flag, a discount type and a status. MultiDiscount and OrderIncrease extend it. The manual-only
 * constructor sets just that flag and leaves the rest at their defaults.
 */
using Brarovo.Framework.Data;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderSumCorrection")]
public abstract class OrderSumCorrection
{
    /// <summary>
    /// Nullable, so an unset percent (null) stays distinct from an explicit zero.
    /// </summary>
    private decimal? percent;
    private AuthData authData;
    private bool manual;
    private DiscountType type;
    private DiscountItemStatus status;

    protected OrderSumCorrection()
    {
    }

    protected OrderSumCorrection(
      decimal? percent,
      AuthData authData,
      bool manual,
      DiscountType type,
      DiscountItemStatus status)
    {
      this.percent = percent;
      this.authData = authData;
      this.manual = manual;
      this.type = type;
      this.status = status;
    }

    /// <summary>
    /// Used by the subclasses' single-argument constructors, which leave percent and auth data
    /// null.
    /// </summary>
    protected OrderSumCorrection(bool manual) => this.manual = manual;

    public decimal? Percent
    {
      get => this.percent;
      set => this.percent = value;
    }

    public AuthData AuthData
    {
      get => this.authData;
      set => this.authData = value;
    }

    public bool Manual
    {
      get => this.manual;
      set => this.manual = value;
    }

    public DiscountType Type
    {
      get => this.type;
      set => this.type = value;
    }

    public DiscountItemStatus Status
    {
      get => this.status;
      set => this.status = value;
    }
}
