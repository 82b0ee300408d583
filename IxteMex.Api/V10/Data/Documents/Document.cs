/*
 * Holds a document's type and number on top of an Entity id and serializes exactly these three
 * values by hand through ISerializable. The key names written in GetObjectData ("Id", "Type",
 * "Number") must match the ones the private constructor reads back.
 */
using IxteMex.Api.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Documents;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V10.Data.Documents
{
	[Serializable]
	internal sealed class Document : Entity, IDocument, ISerializable
	{
		public Document(Guid id)
			: base(id)
		{
		}

		public DocumentType Type { get; set; }
		public int Number { get; set; }

		#region Сериализация по-простому

		/// <summary>
		/// The formatter calls this during deserialization. Id goes to the base constructor first,
		/// then Type and Number are set, and a missing key makes GetValue throw.
		/// </summary>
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
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Type", Type);
			info.AddValue("Number", Number);
		}

		#endregion

		/// <summary>
		/// Explicit IEntity.Id returns the base Entity id, the same value stored under "Id".
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
