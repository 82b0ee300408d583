using System;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of the DeliveryOrder created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewDeliveryOrderStub : NewEntityStub, INewDeliveryOrderStub
    {
        public NewDeliveryOrderStub(int sessionNumber, int actionNumber)
            : base(sessionNumber, actionNumber)
        {
        }
    }
}
