/*
 * Per-stage switches: an active flag, a name, an optional auto-complete interval and two print
 * flags.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IProductCookingStatusSettings
	{
		bool IsActive { get; }
		string Name { get; }
		TimeSpan? AutoCompleteInterval { get; }
		bool NeedPrintServiceCheque { get; }
		bool NeedPrintDeliverySticker { get; }
	}
}
