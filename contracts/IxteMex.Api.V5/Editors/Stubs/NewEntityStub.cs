using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Editors.Stubs
{
    /// <summary>
    /// A stub for an entity an edit session will create: the session and the index of the action
    /// that creates it.
    /// </summary>
    [Serializable]
    public abstract class NewEntityStub : INewEntityStub, IEntity
    {
        protected NewEntityStub(int sessionNumber, int actionNumber)
        {
            SessionNumber = sessionNumber;
            ActionNumber = actionNumber;
        }

        public int SessionNumber { get; private set; }

        public int ActionNumber { get; private set; }

        /// <summary>
        /// The entity does not exist before the session is submitted, so its stub has no id yet.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Guid.Empty; }
        }
    }
}
