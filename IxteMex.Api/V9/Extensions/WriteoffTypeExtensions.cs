/*
 * Converts write-off type flags to the API enum one flag at a time, so WRITEOFF_BEFORE_ORDER with
 * ERROR becomes BeforeOrder | WithError; other flags are dropped and none of them gives None.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Extensions
{
	internal static class WriteoffTypeExtensions
	{
		public static WriteoffType ToApiWriteoffType(this Brarovo.CashServer.Services.Data.WriteoffType writeoffType)
		{
			var apiWriteoffType = WriteoffType.None;
			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.WRITEOFF_BEFORE_ORDER))
			{
				apiWriteoffType |= WriteoffType.BeforeOrder;
			}

			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.MOVE_AFTER_ORDER))
			{
				apiWriteoffType |= WriteoffType.AfterOrder;
			}

			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.ERROR))
			{
				apiWriteoffType |= WriteoffType.WithError;
			}

			return apiWriteoffType;
		}
	}
}
