using System;

namespace Brarovo.CashServer.Services.Exceptions
{
	/// <summary>
	/// Exception that might be thrown if local IxteMex device initialization failed.
	/// </summary>
	public sealed class FrontConnectionException : Exception
	{
		public FrontConnectionException()
		{
		}

		/// <summary>
		/// The message is copied from innerException, so the inner exception must be non-null.
		/// </summary>
		public FrontConnectionException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		public FrontConnectionException(string message) : base(message)
		{
		}
	}
}
