using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// An entity created in an edit session and not yet submitted: the session and the action that create it.
    /// </summary>
    [Serializable]
    public class NewEntityStub : INewEntityStub
    {
        public NewEntityStub(int sessionNumber, int actionNumber)
        {
            SessionNumber = sessionNumber;
            ActionNumber = actionNumber;
        }

        public int SessionNumber { get; }

        public int ActionNumber { get; }
    }
}
