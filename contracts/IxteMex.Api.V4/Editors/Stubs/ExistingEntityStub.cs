using System;

namespace IxteMex.Api.V4.Editors.Stubs
{
    /// <summary>
    /// A stub for an entity that already exists: its id and, when known, the revision the plug-in
    /// saw, so that an edit of a changed entity can be refused.
    /// </summary>
    [Serializable]
    public abstract class ExistingEntityStub
    {
        protected ExistingEntityStub(Guid id, int? version)
        {
            Id = id;
            Version = version;
        }

        public Guid Id { get; private set; }

        public int? Version { get; private set; }
    }
}
