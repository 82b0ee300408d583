using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the payment item created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewPaymentItemStub : NewEntityStub, INewPaymentItemStub
    {
    }
}
