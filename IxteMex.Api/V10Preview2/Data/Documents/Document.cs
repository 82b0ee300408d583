/*
 * Holds an accounting document's id, type and number and serializes them by hand. GetObjectData
 * writes the three values under the keys Id, Type and Number, and the private constructor reads
 * the same keys back. A key renamed on only one side therefore breaks the round trip.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Documents;

namespace IxteMex.Api.V10Preview2.Data.Documents
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Accounting document.
	/// </summary>
	[Serializable]
	internal sealed class Document : Entity, IDocument, ISerializable
	{
		public Document(Guid id) : base(id) { }

		/// <summary>
		/// Document type
		/// </summary>
		public DocumentType Type { get; set; }

		/// <summary>
		/// Document number
		/// </summary>
		public Int32 Number { get; set; }

		private Document(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Type = (DocumentType)info.GetValue("Type", typeof(DocumentType));
			Number = (Int32)info.GetValue("Number", typeof(Int32));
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
		/// The explicit IEntity.Id forwards to the base Id, which is the same value written under
		/// the Id key.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
