/*
 * Intermediate base for journal events about product stock. After the CommonEvent fields it reads
 * the product id and the decimal amount, both nullable.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public abstract class ProductStockEvent : CommonEvent
	{
		readonly Guid? product;
		readonly decimal? amount;

		public Guid? Product => product;

		public decimal? Amount => amount;

		protected ProductStockEvent(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			product = userEvent.GetAttributeGuid("product");
			amount = userEvent.GetAttributeDecimal("amount");
		}

		protected ProductStockEvent()
		{
		}
	}
}
