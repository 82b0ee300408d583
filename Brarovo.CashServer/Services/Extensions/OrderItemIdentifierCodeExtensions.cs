using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="OrderItemIdentifierCode"/>
	/// </summary>
	public static class OrderItemIdentifierCodeExtensions
	{
		/// <summary>
		/// Gets indices of <see cref="OrderItemIdentifierCode"/>-collections from order item marked with a marking code.
		/// </summary>
		/// <param name="codes">Collection of <see cref="OrderItemIdentifierCode"/> collections.</param>
		/// <returns>Array of indices.</returns>
		public static int[] GetMarkedUnitIndices(this IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes)
		{
			// Null or empty input gives an empty array instead of throwing.
			if (codes == null || codes.Count == 0)
				return [];
				
			var indices = new List<int>(codes.Count);
			for (var unitIndex = 0; unitIndex < codes.Count; unitIndex++)
			{
				// Working with network data, so use defensive programming style.
				var unitCodes = codes[unitIndex];
				// A null entry for a unit is skipped, but its position still counts, so indices
				// keep matching the input.
				if (unitCodes == null)
					continue;
				for (var codeIndex = 0; codeIndex < unitCodes.Count; codeIndex++)
				{
					// Any item with the MarkingCode flag is enough to mark the unit; other flags
					// may also be set.
					if ((unitCodes[codeIndex].Flags & IdentifierCodeFlags.MarkingCode) == 0)
						continue;
					indices.Add(unitIndex);
					// Each unit index is added at most once, even when the unit has several
					// marking codes.
					break;
				}
			}

			return indices.ToArray();
		}
	}
}
