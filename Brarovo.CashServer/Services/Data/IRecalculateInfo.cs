/*
 * Data of a cash rest recalculation: the real, prior and final rests with a difference, plus the
 * date, the user, the auths and the users to penalize.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cash;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRecalculateInfo
	{
		decimal RealCashRest { get; }

		decimal PriorCashRest { get; }

		decimal FinalCashRest { get; }

		decimal Difference { get; }

		DateTime Date { get; }

		IUser User { get; }

		List<IAuthData> Auths { get; }

		List<IUser> PenaltyUsers { get; }
	}
}
