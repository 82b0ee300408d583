/*
 * Journal event recording a change to a reservation's guest count, built from a user event. The
 * base constructor runs first. Then the comment, reservation id, guest count and auth attributes
 * are read once into readonly fields, and the getters return them unchanged. The private
 * constructor leaves all four at null.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class ChangedReserveGuestCount : CommonEvent, IReservesGroup
	{
		public const string EventType = "changedReserveGuestCount";

		public override string DisplayName { get { return "EventType_changedReserveGuestCount".GetLocalName(); } }

		public string Comment { get { return comment; } }

		public Guid? ReserveId { get { return reserveId; } }

		public int? NumGuests { get { return numGuests; } }

		public Guid? Auth { get { return auth; } }

		public ChangedReserveGuestCount(Brarovo.Data.UserEvent userEvent)
			: base(userEvent)
		{
			comment = userEvent.GetAttributeString("comment");
			reserveId = userEvent.GetAttributeGuid("reserveId");
			numGuests = userEvent.GetAttributeInt("numGuests");
			auth = userEvent.GetAttributeGuid("auth");
		}

		private ChangedReserveGuestCount() { }

		private readonly string comment;

		private readonly Guid? reserveId;

		private readonly int? numGuests;

		private readonly Guid? auth;
	}
}
