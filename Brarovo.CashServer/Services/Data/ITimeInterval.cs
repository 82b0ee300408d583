/*
 * A From and To pair of TimeSpan values.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
	public interface ITimeInterval
	{
		TimeSpan From { get; }
		TimeSpan To { get; }
	}
}
