/*
 * Prepay model variant that adds delivery payment data, an edit-mode flag, a flag for whether
 * payment is allowed, and a change sum to the shared prepay members.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    public interface IPreliminaryPaymentModel : IPrepayModelBase
    {
        DeliveryAdditionalPaymentData AdditionalPaymentData { get; }
        
        Boolean EditMode { get; }

        /// <summary>
        /// Можно ли оплачивать
        /// </summary>
        Boolean CanPay { get; }

        /// <summary>
        /// Сдача
        /// </summary>
        Decimal ChangeSum { get; }
    }
}
