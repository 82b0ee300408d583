/*
 * Immutable pair of tax amounts, one for a single item and one total, both 0 when built without
 * arguments.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public sealed class TaxSumEntry : ITaxSumEntry
	{
		#region Свойства

		public decimal Single { get; private set; }
		public decimal Total { get; private set; }

		#endregion

		#region Конструкторы

		public TaxSumEntry()
		{
			Single = 0m;
			Total = 0m;
		}

		public TaxSumEntry(decimal single, decimal total)
		{
			Single = single;
			Total = total;
		}

		#endregion

		#region Методы

		public override string ToString()
		{
			// Total comes first: Single 10 and Total 30 give "30. (Single item: 10)".
			return string.Format("{0}. (Single item: {1})", Total, Single);
		}

		#endregion
	}
}
