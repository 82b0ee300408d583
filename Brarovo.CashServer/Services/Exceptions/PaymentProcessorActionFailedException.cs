/*
 * Sealed BrarovoException that wraps an inner exception and records a KeepInOrder flag, false
 * unless passed.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public sealed class PaymentProcessorActionFailedException : BrarovoException
    {
		public bool KeepInOrder { get; }

		/// <summary>
		/// The message is taken from innerException, so a null one throws NullReferenceException.
		/// </summary>
		public PaymentProcessorActionFailedException(Exception innerException, bool keepInOrder = false) : base(innerException.Message, innerException)
        {
			KeepInOrder = keepInOrder;
        }

		public PaymentProcessorActionFailedException(string message, Exception innerException, bool keepInOrder = false) : base(message, innerException)
		{
			KeepInOrder = keepInOrder;
		}
	}
}
