using System;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Data.Payments
{
    /// <summary>
    /// IPaymentType of plug-in API V4 (implemented by PaymentType).
    /// </summary>
    public interface IPaymentType : IEntity
    {
        String Name { get; }
        Boolean IsCombinable { get; }
        Boolean IsCash { get; }
        Boolean IsEnabled { get; }
        Boolean CanDisplayChange { get; }
        IDiscountType DiscountType { get; }
        bool CanBeExternalProcessed { get; }
    }
}
