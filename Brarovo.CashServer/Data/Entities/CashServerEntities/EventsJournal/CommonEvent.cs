/*
 * Base class for journal events built from a Brarovo.Data.UserEvent. It reads the event date and
 * the user, terminal, session and sessionId attributes into readonly fields. Every subclass
 * constructor chains to this one, so these values are set before any subclass-specific attribute
 * is read.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	[FrontRootEntity(IsImmutable = true, IsConstant = true)]
	public abstract class CommonEvent : SynchronizedFrontEntity, ICommonGroup
	{
		readonly DateTime dateTime;
		readonly Guid? user;
		readonly Guid? terminal;
		readonly int? session;
		readonly Guid? sessionId;

		/// <summary>
		/// Declared CanBeNull, but each shown override is marked NotNull and builds its text from a
		/// localization key.
		/// </summary>
		[CanBeNull]
		public abstract string DisplayName { get; }

		public DateTime DateTime => dateTime;

		public Guid? User => user;

		public Guid? Terminal => terminal;

		public int? Session => session;

		public Guid? SessionId => sessionId;

		/// <summary>
		/// Each constructed event gets a new Guid as its id, so building two events from the same
		/// UserEvent yields two entities with different ids.
		/// </summary>
		protected CommonEvent(Brarovo.Data.UserEvent userEvent)
			: base(Guid.NewGuid())
		{
			// The date is non-nullable and comes from the Date property of UserEvent, not from an
			// attribute.
			dateTime = userEvent.Date;
			user = userEvent.GetAttributeGuid("user");
			terminal = userEvent.GetAttributeGuid("terminal");
			session = userEvent.GetAttributeInt("session");
			sessionId = userEvent.GetAttributeGuid("sessionId");
		}

		protected CommonEvent()
		{
		}
	}
}
