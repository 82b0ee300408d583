/*
 * Immutable carrier of one cash register's payment figures: the register, the payment and
 * prepayment sums, the item count and the point-of-sale name, all fixed at construction and
 * exposed read-only through the interface.
 */
using System;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>
    /// Сведения об оплате на кассе.
    /// </summary>
    /// <remarks>Не должен наследоваться от <see cref="IModelBase"/>.
    /// </remarks>
    internal sealed class CashRegisterPaymentInfoModel
        : ICashRegisterPaymentInfoModel
    {
        public CashRegisterPaymentInfoModel([NotNull] ICashRegister cashRegister,
            decimal paymentSum,
            decimal prepaymentsSum,
            int itemsCount,
            [NotNull] string pointOfSaleName)
        {
            // Only the two references are checked; sums and count are stored as given with no
            // range check, so zero or negative values pass through.
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            if (pointOfSaleName == null)
                throw new ArgumentNullException(nameof(pointOfSaleName));

            CashRegister = cashRegister;
            PaymentSum = paymentSum;
            PrepaymentsSum = prepaymentsSum;
            ItemsCount = itemsCount;
            PointOfSaleName = pointOfSaleName;
        }

        #region > ICashRegisterPaymentInfoModel Members

        public ICashRegister CashRegister { get; }

        public decimal PaymentSum { get; }

        public decimal PrepaymentsSum { get; }

        public int ItemsCount { get; }

        public string PointOfSaleName { get; }

        #endregion
    }
}
