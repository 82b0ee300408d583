/*
 * Holds the outcome of a product split, set once in the constructor: the part amounts and whether
 * they are assigned to guests.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	internal sealed class SplitProductResult : ISplitProductResult
	{
		public decimal[] Parts
		{
			get; private set;
		}

		public bool SplitAmongGuests
		{
			get; private set;
		}

		public SplitProductResult(decimal[] parts, bool splitBetweenGuests)
		{
			// The array is stored as given, with no copy.
			Parts = parts;
			SplitAmongGuests = splitBetweenGuests;
		}
	}
}
