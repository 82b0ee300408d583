namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of a PaymentItem created by an action of an edit session.
    /// </summary>
    public interface INewPaymentItemStub : IPaymentItemStub, INewEntityStub
    {
    }
}
