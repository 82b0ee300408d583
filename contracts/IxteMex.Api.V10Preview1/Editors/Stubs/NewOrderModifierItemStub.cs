using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// Stub of the order modifier item created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderModifierItemStub : NewEntityStub, INewOrderModifierItemStub
    {
    }
}
