/*
 * Serializable comment on a kitchen item with a deleted flag; the text must be non-null but may be
 * empty.
 */
using System;
using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Kitchen
{
	[DataContract]
	public sealed class KitchenOrderItemCommentDto
	{
		[DataMember]
		public string Comment { get; internal set; }

		[DataMember]
		public bool Deleted { get; internal set; }

		public KitchenOrderItemCommentDto(string comment, bool deleted)
		{
			if (comment == null) throw new ArgumentNullException(nameof(comment));

			Comment = comment;
			Deleted = deleted;
		}
	}
}
