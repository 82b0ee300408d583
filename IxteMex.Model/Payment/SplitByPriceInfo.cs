using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace IxteMex.Model.Payment
{
    /// <summary>
    /// Partial split info (manually or equally)
    /// </summary>
    public sealed class SplitByPriceInfo : SplitInfoBase, ISplitByPriceInfo
    {
        #region Dependency Properties

        /// <summary>
        /// The key is registered against IsSpecifiedManually, so it backs that property despite its
        /// different name.
        /// </summary>
        private static readonly DependencyPropertyKey IsFixedPropertyKey =
            DependencyPropertyHelper<SplitByPriceInfo>.RegisterReadOnly(pm => pm.IsSpecifiedManually,
                false);
        /// <summary>
        /// Dependency property for <see cref="IsSpecifiedManually"/>.
        /// </summary>
        public static readonly DependencyProperty IsSpecifiedManuallyProperty = IsFixedPropertyKey.DependencyProperty;

        #endregion
        
        /// <summary>
        /// Сумма была указана явно или равна общей сумме.
        /// </summary>
        public bool IsSpecifiedManually
        {
            // Tells a sum typed in by hand apart from one that equals the overall sum; the flag is
            // only stored here and not derived from the sum.
            get { return (bool)GetValue(IsSpecifiedManuallyProperty); }
            // Private setter: the flag changes only through SetSum, so it always moves together
            // with the sum.
            private set { SetValue(IsFixedPropertyKey, value); }
        }
        
        /// <summary>
        /// Partial split info ctor.
        /// </summary>
        /// <param name="paymentScreenModel"></param>
        /// <param name="guest">Гость</param>
        /// <param name="sum">Сумма платежа</param>
        /// <param name="isSpecifiedManually">Сумма была указана явно или равна общей сумме.</param>
        public SplitByPriceInfo([NotNull] IPaymentScreenModel paymentScreenModel,
                                [NotNull] IBaseOrderGuest guest,
                                decimal sum,
                                bool isSpecifiedManually)
            : base(guest, paymentScreenModel)
        {
            // Goes through SetSum so construction and later edits set the flag and the sum the
            // same way.
            SetSum(sum, isSpecifiedManually);
        }

        /// <summary>
        /// Устанавливает сумму для текущего объекта в SplitByPriceInfo
        /// </summary>
        /// <param name="manualSum"></param>
        /// <param name="isSpecifiedManually"></param>
        public void SetSum(decimal manualSum, bool isSpecifiedManually)
        {
            // The flag is set before the sum, so anything reacting to the sum change already sees
            // the new flag.
            IsSpecifiedManually = isSpecifiedManually;
            // The sum is stored as given; a zero or negative value is not rejected here.
            Sum = manualSum;
        }
    }
}
