/*
 * Records reserve and banquet lifecycle changes as user events. Each Fire method passes a fixed
 * event type to CreateReserveEvent, which fills in the shared reserve attributes, and then saves
 * the event at once. Only the guest count change adds a further attribute before saving.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.Data.FrontEvents
{
	internal static class ReserveEventsHelper
	{
		internal static void FireReserveCreated(IReserve reserve)
		{
			CreateReserveEvent("reserveCreated", reserve).SaveEvent();
		}

		internal static void FireReserveModified(IReserve reserve)
		{
			CreateReserveEvent("reserveModified", reserve).SaveEvent();
		}

		internal static void FireReserveRestored(IReserve reserve)
		{
			CreateReserveEvent("reserveRestored", reserve).SaveEvent();
		}

		internal static void FireReserveClosed(IReserve reserve)
		{
			CreateReserveEvent("reserveClosed", reserve).SaveEvent();
		}

		internal static void FireBanquetStarted(IReserve banquet)
		{
			CreateReserveEvent("banquetStarted", banquet).SaveEvent();
		}

		internal static void FireBanquetStartCancelled(IReserve banquet)
		{
			CreateReserveEvent("banquetStartCancelled", banquet).SaveEvent();
		}

		public static void FireChangedReserveGuestCount(IReserve reserve, int oldGuestCount, IUser authUser)
		{
			// The old count fills the localized comment template, so oldGuestCount 4 puts 4 into
			// it, while numGuests carries the current reserve.GuestsCount.
			CreateReserveEvent("changedReserveGuestCount", reserve, authUser)
				.SetAttribute("comment", string.Format(CommonLocalResources.OldGuestCount, oldGuestCount))
				.SaveEvent();
		}

		/// <summary>
		/// authUser defaults to null, so most reserve events save an empty "auth" attribute; only
		/// the guest count change passes a user.
		/// </summary>
		private static IUserEventBuilder CreateReserveEvent(string eventType, IReserve reserve, IUser authUser = null)
		{
			// A null reserve fails here with a NullReferenceException when Id is read, so nothing
			// is saved.
			return new UserEventBuilder(eventType)
				.SetAttribute("reserveId", reserve.Id)
				.SetAttribute("numGuests", reserve.GuestsCount)
				.SetAttribute("auth", authUser);
		}
	}
}
