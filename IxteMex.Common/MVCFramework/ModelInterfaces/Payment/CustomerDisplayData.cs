/*
 * Immutable pair of an order total and a paid-in sum, compared by value.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  public sealed class CustomerDisplayData
  {
    public decimal TotalOrderSum { get; }

    public decimal PayInSum { get; }

    public CustomerDisplayData(decimal totalOrderSum, decimal payInSum)
    {
      TotalOrderSum = totalOrderSum;
      PayInSum = payInSum;
    }

    public override bool Equals(object obj)
    {
      var other = obj as CustomerDisplayData;
      // An argument of another type becomes null and returns false; the call picks the private
      // typed overload.
      return other != null && Equals(other);
    }

    private bool Equals(CustomerDisplayData other)
    {
      return TotalOrderSum == other.TotalOrderSum && PayInSum == other.PayInSum;
    }

    public override int GetHashCode()
    {
      // Multiplication binds before XOR, so this is (total hash times 397) XOR paid-in hash.
      return TotalOrderSum.GetHashCode()*397 ^ PayInSum.GetHashCode();
    }
  }
}
