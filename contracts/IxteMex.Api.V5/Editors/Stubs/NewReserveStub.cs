using System;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// Stub of the Reserve created by action number ActionNumber of edit session SessionNumber.
    /// </summary>
    [Serializable]
    public sealed class NewReserveStub : NewEntityStub, INewReserveStub
    {
        public NewReserveStub(int sessionNumber, int actionNumber)
            : base(sessionNumber, actionNumber)
        {
        }
    }
}
