/*
 * Extends card info with a track, an owner and an optional payments limit.
 */
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data.CardParsers
{
	public interface IGuestAuthCardInfo : ICardInfo
	{
		string Track { get; }

		string Owner { get; }

		decimal? PaymentsLimit { get; }
	}
}
