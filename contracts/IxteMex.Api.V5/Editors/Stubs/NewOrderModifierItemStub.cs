using System;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of the OrderModifierItem created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderModifierItemStub : NewEntityStub, INewOrderModifierItemStub
    {
        public NewOrderModifierItemStub(int sessionNumber, int actionNumber)
            : base(sessionNumber, actionNumber)
        {
        }
    }
}
