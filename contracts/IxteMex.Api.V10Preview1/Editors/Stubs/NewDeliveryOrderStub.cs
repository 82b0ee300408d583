using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the delivery order created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewDeliveryOrderStub : NewEntityStub, INewDeliveryOrderStub
    {
    }
}
