/*
 * Read-only wrapper around a list of per-register payment infos; it holds no resources, so Dispose
 * has nothing to release.
 */
using System;
using JetBrains.Annotations;
using IxteMex.Common.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.MvcFramework
{
    /// <summary>
    /// Окно, возвращаемое по запросу <see cref="IModelFactoryForApi.ShowSelectPaymentTypeInMultipleCashShiftsMode"/>.
    /// </summary>
    /// <remarks>Не должен наследоваться от <see cref="IModelBase"/>.
    /// </remarks> 
    internal sealed class MultiCashRegistersPaymentModeSelectionResult
        : IMultiCashRegistersPaymentModeSelectionModelBase
    {
        public MultiCashRegistersPaymentModeSelectionResult(
            [NotNull] System.Collections.Generic.IReadOnlyList<ICashRegisterPaymentInfoModel> paymentInfos)
        {
            // A null list is rejected, but an empty one is accepted.
            if (paymentInfos == null)
                throw new ArgumentNullException(nameof(paymentInfos));

            // The list reference is kept as is, not copied, so the caller's later changes to the
            // underlying list show through PaymentInfos.
            PaymentInfos = paymentInfos;
        }

        #region > IMultiCashRegistersPaymentModeSelectionModelBase Members

        public System.Collections.Generic.IReadOnlyList<ICashRegisterPaymentInfoModel> PaymentInfos { get; }
        #endregion

        // currently ignored
        public void Dispose()
        {
        }
    }
}
