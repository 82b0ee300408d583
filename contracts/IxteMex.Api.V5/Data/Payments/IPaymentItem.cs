using System.Runtime.Serialization;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Payments
{
    /// <summary>
    /// IPaymentItem of plug-in API V5 (implemented by PaymentItem).
    /// </summary>
    public interface IPaymentItem : IEntity, IPaymentItemStub
    {
        decimal Sum { get; }
        decimal? MinSum { get; }
        decimal? MaxSum { get; }
        PaymentStatus Status { get; }
        object AdditionalData { get; }
        string CustomData { get; }
        IPaymentType Type { get; }
        bool IsPreliminary { get; }
        bool IsExternal { get; }
        bool IsProcessedExternally { get; }
        bool IsPrepay { get; }
        void GetObjectData (SerializationInfo info, StreamingContext context);
    }
}
