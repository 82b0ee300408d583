using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the order combo created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderComboStub : NewEntityStub, INewOrderComboStub
    {
    }
}
