/*
 * Holds a document's id, type and number as an entity that can be serialized through
 * ISerializable. GetObjectData stores the three values under the keys Id, Type and Number. The
 * private serialization constructor reads those same keys back and passes the id to the base
 * constructor. The key strings must match on both sides, because a missing key makes
 * deserialization throw.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Documents
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using JetBrains.Annotations;

    using IxteMex.Api.Data;
    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Data.Documents;

    /// <summary>
    /// Документ
    /// </summary>
    [Serializable]
    internal sealed class Document : Entity, IDocument, ISerializable
    {
        public Document(Guid id)
            : base(id)
        {
        }

        /// <inheritdoc/>
        public DocumentType Type { get; set; }

        /// <inheritdoc/>
        public int Number { get; set; }

        [UsedImplicitly]
        private Document(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Type = (DocumentType)info.GetValue("Type", typeof(DocumentType));
            Number = (int)info.GetValue("Number", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Type", Type);
            info.AddValue("Number", Number);
        }

        /// <summary>
        /// The IEntity id is implemented explicitly and returns the base entity's id.
        /// </summary>
        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
