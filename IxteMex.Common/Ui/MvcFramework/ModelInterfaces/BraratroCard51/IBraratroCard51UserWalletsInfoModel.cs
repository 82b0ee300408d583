/*
 * Pairs a name with a read-only list of wallet models, each giving one wallet's name and balance
 * text; callers can index the list but cannot change it.
 */
using System.Collections.Generic;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard51UserWalletsInfoModel
    {
        string Name { get; }
        IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }
    }
}
