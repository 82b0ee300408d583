/*
 * Pairs a name, cut to 25 characters, with a sum.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  public sealed class CashRegisterWrapper
  {
    public CashRegisterWrapper(string name, decimal sum)
    {
      Sum = sum;
      // A 30-character name keeps its first 25; name must be non-null, since its Length is read.
      Name = name.Length > 25 ? name.Substring(0, 25) : name;
    }
    public string Name { get; }
    public decimal Sum { get; }
  }
}
