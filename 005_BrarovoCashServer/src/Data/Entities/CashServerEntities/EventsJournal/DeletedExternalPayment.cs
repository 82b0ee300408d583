/*
 * Wraps a deletedExternalPayment journal entry as an order event and adds one value, the percent
 * attribute, read once in the constructor.
 */
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class DeletedExternalPayment : OrderEvent, IOrdersGroup
	{
		/// <summary>
		/// Must equal the incoming UserEvent.EventType string; EventExtensions switches on this
		/// constant to choose this class.
		/// </summary>
		public const string EventType = "deletedExternalPayment";
		readonly int? percent;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_deletedExternalPayment).GetLocalName();

		public int? Percent => percent;

		public DeletedExternalPayment(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			percent = userEvent.GetAttributeInt("percent");
		}

		private DeletedExternalPayment()
		{
		}
	}
}
