/*
 * Wraps a productCookEdit journal entry as a product-stock event. ProductStockEvent supplies the
 * product and amount. This class adds the old amount, the cook time and the id of whoever cooked
 * it.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public sealed class ProductCookEdit : ProductStockEvent, IProductStocksGroup
	{
		public const string EventType = "productCookEdit";
		/// <summary>
		/// Paired with the base Amount: the event holds both values, and the difference between
		/// them is not stored anywhere.
		/// </summary>
		readonly decimal? oldAmount;
		readonly DateTime? cookTime;
		readonly Guid? cookedBy;

		[NotNull]
		public override string DisplayName => nameof(BrarovoServerRU.EventType_productCookEdit).GetLocalName();

		public decimal? OldAmount => oldAmount;

		public DateTime? CookTime => cookTime;

		public Guid? CookedBy => cookedBy;

		public ProductCookEdit(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			oldAmount = userEvent.GetAttributeDecimal("oldAmount");
			cookTime = userEvent.GetAttributeDateTime("cookTime");
			cookedBy = userEvent.GetAttributeGuid("cookedBy");
		}

		private ProductCookEdit()
		{
		}
	}
}
