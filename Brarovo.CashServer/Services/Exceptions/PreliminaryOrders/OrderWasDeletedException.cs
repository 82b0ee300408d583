/*
 * Plain Exception whose only constructor always sets one fixed message.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.PreliminaryOrders
{
	public sealed class OrderWasDeletedException : Exception
	{
		public OrderWasDeletedException() : base("Preliminary order not found")
		{
		}
	}
}
