/*
 * Serializable document entity that adds a type and an ordinal number to the inherited id and
 * exposes itself through the API's IDocument contract. Custom serialization writes the id, type
 * and number under fixed keys, and a private constructor reads them back.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1.Data.Documents
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Документ
	/// </summary>
	[Serializable]
	internal sealed class Document : IxteMex.Api.Data.Entity, IDocument, ISerializable
	{
		public Document(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Тип документа
		/// </summary>
		public DocumentType Type { get; set; }

		/// <summary>
		/// Порядковый номер документа
		/// </summary>
		public int Number { get; set; }

		#region .ctors and infrastructure

		/// <summary>
		/// Deserialization constructor: reads the same three keys that GetObjectData writes, so
		/// renaming a key on one side breaks round-tripping of stored documents.
		/// </summary>
		private Document(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
		{
            this.Type = (DocumentType) info.GetValue("Type", typeof(DocumentType));
            this.Number = (int) info.GetValue("Number", typeof(int));
		}

	    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Type", Type);
			info.AddValue("Number", Number);
		}
		#endregion

        /// <summary>
        /// Explicit implementation for the aliased API's IEntity contract, returning the inherited
        /// Id.
        /// </summary>
        Guid IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity.Id => Id;
	}
}
