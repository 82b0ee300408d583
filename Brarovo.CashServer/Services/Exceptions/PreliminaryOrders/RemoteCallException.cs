/*
 * Sealed plain Exception with message-only and message-plus-inner-exception constructors, both
 * passing straight to Exception.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions.PreliminaryOrders
{
	public sealed class RemoteCallException : Exception
	{
		public RemoteCallException(string message) : base(message)
		{
		}

		public RemoteCallException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
