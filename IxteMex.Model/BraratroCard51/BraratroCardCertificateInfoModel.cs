/*
 * Display snapshot of a certificate. The balance is formatted once, in the constructor, through
 * the currency money formatter, and the active flag is copied as is. Both values are read-only
 * afterward, so a changed certificate needs a new instance.
 */
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Model.BraratroCard51
{
    /// <summary>
    /// Модель информации об сертификате, с информацией о балансе и активности.
    /// </summary>
    public sealed class BraratroCardCertificateInfoModel : IBraratroCardCertificateInfoModel
    {
        public BraratroCardCertificateInfoModel(CertificateInfo certificateInfo)
        {
            Balance = CurrencyHelper.MoneyToString(certificateInfo.Balance);
            IsActive = certificateInfo.IsActive;
        }

        #region Balance поле

        public string Balance { get; }

        #endregion

        #region IsActive поле

        public bool IsActive { get; }

        #endregion
    }
}
