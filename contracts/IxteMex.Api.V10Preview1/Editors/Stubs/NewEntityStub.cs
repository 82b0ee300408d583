using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Editors.Stubs
{
    /// <summary>
    /// A stub for an entity an edit session will create: the session and the index of the action
    /// that creates it.
    /// </summary>
    [Serializable]
    public class NewEntityStub : INewEntityStub, IEntity
    {
        public int SessionNumber { get; set; }
        public int ActionNumber { get; set; }

        /// <summary>
        /// The entity does not exist before the session is submitted, so its stub has no id yet.
        /// </summary>
        Guid IEntity.Id => Guid.Empty;
    }
}
