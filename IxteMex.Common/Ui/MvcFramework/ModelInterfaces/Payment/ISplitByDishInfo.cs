/*
 * Adds a read-only collection of order entries to the shared split members.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment {
	public interface ISplitByDishInfo : ISplitInfoBase {
		IReadOnlyCollection<OrderEntryInfo> Entries { get; }
	}

}
