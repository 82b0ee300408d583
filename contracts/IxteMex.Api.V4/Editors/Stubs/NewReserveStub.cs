using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    /// <summary>
    /// Stub of the entity created by action number ActionNumber of edit session SessionNumber.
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
