using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// IPaymentItemStub of plug-in API V6 (implemented by PaymentItem).
    /// </summary>
    public interface IPaymentItemStub : IEntity
    {

    }
}
