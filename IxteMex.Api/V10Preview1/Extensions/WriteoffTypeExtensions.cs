/*
 * Builds API WriteoffType flags from the server's WriteoffType flags, testing each known server
 * flag separately and OR-ing the matching API flag.
 */
extern alias IxteMexApiV10Preview1;
using Original = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class WriteoffTypeExtensions
    {
        /// <summary>
        /// Cafe maps to WriteoffResult, Waiter to WriteoffSchedule and User to
        /// WriteoffScheduleFromWriteoff. Example: Cafe|User gives
        /// WriteoffResult|WriteoffScheduleFromWriteoff, and a value with none of the three flags
        /// gives None.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffType ToApiWriteoffType(this Original.WriteoffType writeoffType)
        {
            var result = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffType.None;

            if (writeoffType.HasFlag(Original.WriteoffType.Cafe))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffType.WriteoffResult;
            }

            if (writeoffType.HasFlag(Original.WriteoffType.Waiter))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffType.WriteoffSchedule;
            }

            if (writeoffType.HasFlag(Original.WriteoffType.User))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffType.WriteoffScheduleFromWriteoff;
            }
            return result;
        }
    }
}
