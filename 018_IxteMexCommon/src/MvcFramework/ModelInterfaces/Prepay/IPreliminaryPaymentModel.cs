/*
 * Prepay model variant for preliminary payments, adding delivery payment data, an edit-mode flag,
 * a pay flag and a change sum.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Prepay
{
  public interface IPreliminaryPaymentModel : IPrepayModelBase, IDisposable
  {
    DeliveryAdditionalPaymentData AdditionalPaymentData { get; }
    bool EditMode { get; }
    bool CanPay { get; }

    decimal ChangeSum { get; }
  }
}
