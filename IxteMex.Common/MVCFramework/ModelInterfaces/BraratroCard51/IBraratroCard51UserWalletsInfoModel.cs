/*
 * A user's name with a read-only list of that user's wallets.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.BraratroCard51
{
	public interface IBraratroCard51UserWalletsInfoModel
	{
		string Name { get; }
		IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }
	}
}
