using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the compound item component created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderCompoundItemComponentStub : NewEntityStub, INewOrderCompoundItemComponentStub
    {
    }
}
