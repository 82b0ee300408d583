/*
 * Sealed plain Exception that only carries the given message, unchecked.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.PreliminaryOrders
{
	public sealed class ProductNotFoundException : Exception
	{
	    public ProductNotFoundException(string message) : base(message)
	    {
	    }
	}
}
