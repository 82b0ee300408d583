/*
 * Carries two nullable decimals, Amount and Value, with no checks or arithmetic on them.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("AmountPercent")]
  public class AmountPercent
  {
    private decimal? amount;
    private decimal? value;

    protected AmountPercent()
    {
    }

    public AmountPercent(decimal? amount, decimal? value)
    {
      this.amount = amount;
      this.value = value;
    }

    public decimal? Amount {
      get { return amount; }
      set { amount = value; }
    }

    public decimal? Value {
      get { return value; }
      // Here value is the setter parameter, so this.value names the field; in the getter above,
      // value is the field itself.
      set { this.value = value; }
    }
  }
}
