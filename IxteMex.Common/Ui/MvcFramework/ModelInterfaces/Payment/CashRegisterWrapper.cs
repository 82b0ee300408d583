/*
 * Pairs a register name with a sum and cuts the name to 25 characters, so a 30-character name
 * keeps only its first 25.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
	public sealed class CashRegisterWrapper
	{
		public CashRegisterWrapper(string name, decimal sum)
		{
			this.Sum = sum;
			this.Name = ((name.Length > 25) ? name.Substring(0, 25) : name);
		}

		public string Name { get; }

		public decimal Sum { get; }
	}
}
