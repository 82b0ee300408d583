using System;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of the OrderCompoundItemComponent created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderCompoundItemComponentStub : NewEntityStub, INewOrderCompoundItemComponentStub
    {
        public NewOrderCompoundItemComponentStub(int sessionNumber, int actionNumber)
            : base(sessionNumber, actionNumber)
        {
        }
    }
}
