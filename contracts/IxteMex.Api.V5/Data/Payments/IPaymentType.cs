using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Payments
{
    /// <summary>
    /// IPaymentType of plug-in API V5 (implemented by PaymentType).
    /// </summary>
    public interface IPaymentType : IEntity
    {
        string Name { get; }
        bool IsCombinable { get; }
        bool IsCash { get; }
        bool IsEnabled { get; }
        bool IsHidden { get; }
        bool CanDisplayChange { get; }
        IDiscountType DiscountType { get; }
        bool CanBeExternalProcessed { get; }
        void GetObjectData (SerializationInfo info, StreamingContext context);
    }
}
