/*
 * Converts a service-side UserWalletsInfo into display-ready data. The result holds the user's
 * full name and one wallet entry per wallet, each with its balance already formatted as text.
 * Wallets flagged as integer use a short amount format string. All other wallets go through the
 * currency money formatter. Each wallet is formatted once, in its constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using Brarovo.Framework.Common.Currency;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель информации о кошельке пользователя.
    /// </summary>
    public sealed class BraratroCard51UserWalletModel : IBraratroCard51UserWalletModel
    {
        public BraratroCard51UserWalletModel(string name, decimal balance, bool isInteger)
        {
            Name = name;
            // The format is chosen per wallet from its own IsInteger flag, so one user can mix
            // both styles.
            Balance = isInteger ? string.Format(BrarovoCard5LocalResources.AmountShortFormat, balance) : CurrencyHelper.MoneyToString(balance);
        }

        #region Name поле

        public string Name { get; }

        #endregion

        #region Balance поле

        public string Balance { get; }

        #endregion
    }

    /// <summary>
    /// Модель информации об пользователе, с информацией о кошельках.
    /// </summary>
    public sealed class BraratroCard51UserWalletsInfoModel : IBraratroCard51UserWalletsInfoModel
    {
        #region Name поле

        public string Name { get; }

        #endregion

        #region Wallets поле

        public IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }

        #endregion

        public BraratroCard51UserWalletsInfoModel(UserWalletsInfo userWalletsInfo)
        {
            // Only the argument itself is checked. UserData and UserWallets are dereferenced as
            // they come.
            if (userWalletsInfo == null) throw new ArgumentNullException(nameof(userWalletsInfo));

            Name = userWalletsInfo.UserData.FullName;
            // ToList builds the list once, so the exposed collection doesn't re-run the projection
            // or create new wallet models on each enumeration.
            UserWallets = userWalletsInfo.UserWallets.Select(uw => new BraratroCard51UserWalletModel(uw.Name, uw.Balance, uw.IsInteger)).ToList();
        }
    }
}
