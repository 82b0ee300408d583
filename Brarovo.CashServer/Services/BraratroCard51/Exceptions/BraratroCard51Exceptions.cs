/*
 * Exception types raised around card service calls. The caller exception carries a fault reason
 * that defaults to None, and OrderChangedSubscriber shows its message to the front as is. The
 * protocol-version exception carries only a message, and the last two carry nothing of their own.
 */
using System;

namespace Brarovo.CashServer.Services.BraratroCard51.Exceptions
{
	internal sealed class BraratroCard51CallerException : Exception
	{
		public Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason FaultReason { get; private set; }

		public BraratroCard51CallerException(string message, Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason faultReason = Quarimex.Pos.Contracts.Exceptions.QuarimexFaultReason.None)  : base(message)
		{
			FaultReason = faultReason;
		}
	}

	internal sealed class WrongProtocolVersionException : Exception
	{
		public WrongProtocolVersionException(string message) : base(message)
		{
		}
	}

	internal sealed class WrongPosSettingsException : Exception
	{
	}
	
	internal sealed class AuthorizationRequiredException : Exception
	{
	}
}
