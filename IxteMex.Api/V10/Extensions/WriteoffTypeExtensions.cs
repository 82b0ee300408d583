/*
 * Translates server write-off type flags into API write-off type flags.
 */
using ApiWriteoffType = IxteMex.Api.Data.Orders.WriteoffType;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class WriteoffTypeExtensions
    {
        /// <summary>
        /// Tests each flag on its own: Cafe adds WriteoffResult, Waiter adds WriteoffSchedule and
        /// User adds WriteoffScheduleFromWriteoff. So Cafe with User gives WriteoffResult |
        /// WriteoffScheduleFromWriteoff. Other server flags are dropped, and a value with none of
        /// the three gives None.
        /// </summary>
        public static ApiWriteoffType ToApiWriteoffType(this WriteoffType writeoffType)
        {
            ApiWriteoffType result = ApiWriteoffType.None;
            if (writeoffType.HasFlag(WriteoffType.Cafe)) result |= ApiWriteoffType.WriteoffResult;
            if (writeoffType.HasFlag(WriteoffType.Waiter)) result |= ApiWriteoffType.WriteoffSchedule;
            if (writeoffType.HasFlag(WriteoffType.User)) result |= ApiWriteoffType.WriteoffScheduleFromWriteoff;
            return result;
        }
    }
}
