/*
 * Read-only settings contract with four TimeSpan durations, one nullable duration and an address
 * string, all without setters.
 */
using System;

namespace Brarovo.CashServer.Services
{
	public interface IBraratroCard51Config
	{
		TimeSpan OperationTimeout { get; }

		TimeSpan SendGuestVerificationCodeTimeout { get; }

		TimeSpan InstantOperationTimeout { get; }

		TimeSpan? ErrorMessageShowTime { get; }

		TimeSpan PingTimerInterval { get; }

		string PosServerAddress { get; }
	}
}
