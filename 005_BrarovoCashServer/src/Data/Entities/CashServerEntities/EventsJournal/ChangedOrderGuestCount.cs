/*
 * Wraps a changedOrderGuestCount journal entry as a read-only order event. The base constructor
 * runs first; then this one copies the comment and percent attributes from the UserEvent into
 * readonly fields.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class ChangedOrderGuestCount : OrderEvent, IOrdersGroup
	{
		public const string EventType = "changedOrderGuestCount";
		readonly string comment;
		readonly int? percent;

		/// <summary>
		/// nameof turns the BrarovoServerRU member name into the lookup key, so renaming that
		/// member breaks the build instead of silently missing the text.
		/// </summary>
		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_changedOrderGuestCount).GetLocalName();

		public string Comment => comment;

		public int? Percent => percent;

		public ChangedOrderGuestCount(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			comment = userEvent.GetAttributeString("comment");
			percent = userEvent.GetAttributeInt("percent");
		}

		private ChangedOrderGuestCount()
		{
		}
	}
}
