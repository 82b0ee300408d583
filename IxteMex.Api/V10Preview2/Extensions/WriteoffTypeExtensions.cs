/*
 * Translates the server write-off type flags into the API write-off type flags.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class WriteoffTypeExtensions
	{
		public static IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffType ToApiWriteoffType(this Brarovo.CashServer.Services.Data.WriteoffType writeoffType)
		{
			// Starts from None and adds one API flag for each server flag present. For example,
			// Cafe|User gives WriteoffResult|WriteoffScheduleFromWriteoff, and server flags other
			// than these three are dropped.
			var result = IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffType.None;

			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.Cafe))
			{
				result |= IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffType.WriteoffResult;
			}

			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.Waiter))
			{
				result |= IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffType.WriteoffSchedule;
			}

			if (writeoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.User))
			{
				result |= IxteMexApiV10::IxteMex.Api.Data.Orders.WriteoffType.WriteoffScheduleFromWriteoff;
			}

			return result;
		}
    }
}
