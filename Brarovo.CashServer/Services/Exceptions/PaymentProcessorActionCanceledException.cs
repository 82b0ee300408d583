/*
 * SilentBrarovoException that wraps another exception and records the KeepInOrder flag, which is
 * false unless passed.
 */
using System;

namespace Brarovo.CashServer.Services.Exceptions
{
	public sealed class PaymentProcessorActionCanceledException : SilentBrarovoException
	{
		public bool KeepInOrder { get; }

		public PaymentProcessorActionCanceledException(Exception innerException, bool keepInOrder = false) : base(innerException)
		{
			KeepInOrder = keepInOrder;
		}
	}
}
