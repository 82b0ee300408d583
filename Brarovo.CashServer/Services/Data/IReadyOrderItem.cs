/*
 * Front entity that links an order item id to its order id.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IReadyOrderItem : IFrontEntity
	{
		Guid OrderItemId { get; }

		Guid OrderId { get; }
	}
}
