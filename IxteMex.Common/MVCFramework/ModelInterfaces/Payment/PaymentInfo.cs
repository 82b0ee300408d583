using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public sealed class PaymentInfo : BasePaymentInfoWithItem
    {
        /// <summary>
        /// Создает экземпляр класса <see cref="PaymentInfo"/>.
        /// </summary>
        /// <param name="item">Платеж.</param>
        public PaymentInfo(IPaymentItem item, string formatString, bool selected) : base(item, GetPaymentInfoName(item, formatString), item.AllowDelete, false)
        {
            // The flag is fixed at construction. Among the shown types only this one overrides the
            // base false, so only regular payments can be marked current.
            Selected = selected;
        }

        /// <summary>
        /// Выбран ли данный платеж как текущий?
        /// </summary>
        public override bool Selected { get; }
    }
}
