/*
 * Intermediate base for journal events about dishes in an order. It adds the dishes text and the
 * orderId attribute to the CommonEvent fields, and reads them right after the common ones.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
	public abstract class DishesEvent : CommonEvent
	{
		readonly string dishes;
		readonly Guid? orderId;

		public string Dishes => dishes;

		public Guid? OrderId => orderId;

		protected DishesEvent(Brarovo.Data.UserEvent userEvent) : base(userEvent)
		{
			dishes = userEvent.GetAttributeString("dishes");
			orderId = userEvent.GetAttributeGuid("orderId");
		}

		protected DishesEvent()
		{
		}
	}
}
