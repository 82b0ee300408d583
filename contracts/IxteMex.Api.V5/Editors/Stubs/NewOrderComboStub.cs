using System;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of the OrderCombo created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewOrderComboStub : NewEntityStub, INewOrderComboStub
    {
        public NewOrderComboStub(int sessionNumber, int actionNumber)
            : base(sessionNumber, actionNumber)
        {
        }
    }
}
