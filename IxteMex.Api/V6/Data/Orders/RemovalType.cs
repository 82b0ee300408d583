/*
 * Describes a kind of item removal: a name, a write-off type, and whether a comment must be given,
 * keyed by the Entity Id. GetObjectData writes Id, Name, WriteoffType and CommentRequired, and the
 * private constructor restores them under the same keys. This lets a DeletionMethod carry a
 * RemovalType inside its own serialized data.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders {
	[Serializable]
	internal sealed class RemovalType : Entity, IRemovalType, System.Runtime.Serialization.ISerializable {
		#region constructor

		public RemovalType(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		/// <summary>
		/// Name of removal type
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Writeoff type
		/// </summary>
		public WriteoffType WriteoffType { get; set; }

		/// <summary>
		/// Comment is required
		/// </summary>
		public bool CommentRequired { get; set; }

		#endregion

		#region private - serialization

		private RemovalType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			Name = (string)info.GetValue("Name", typeof(string));
			// The stored entry is cast straight to WriteoffType, so the value written by
			// GetObjectData must keep that type for the read to succeed.
			WriteoffType = (WriteoffType)info.GetValue("WriteoffType", typeof(WriteoffType));
			// CommentRequired is read explicitly rather than left at its default of false, so a
			// stream without this key fails instead of silently dropping the flag.
			CommentRequired = (bool)info.GetValue("CommentRequired", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("WriteoffType", WriteoffType);
			info.AddValue("CommentRequired", CommentRequired);
		}

		#endregion
	}
}
