using System;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// A stub for an entity an edit session will create: the session and the index of the action
    /// that creates it.
    /// </summary>
    [Serializable]
    public abstract class NewEntityStub : INewEntityStub
    {
        protected NewEntityStub(int sessionNumber, int actionNumber)
        {
            SessionNumber = sessionNumber;
            ActionNumber = actionNumber;
        }

        public int SessionNumber { get; private set; }

        public int ActionNumber { get; private set; }
    }
}
