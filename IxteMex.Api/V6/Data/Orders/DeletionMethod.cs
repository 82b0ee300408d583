/*
 * Describes how an order item is deleted: an Id string, a removal type and a free-text comment.
 * These are saved by GetObjectData and restored by the private constructor under matching keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders {
	[Serializable]
	internal sealed class DeletionMethod : IDeletionMethod, System.Runtime.Serialization.ISerializable {
		#region constructor

		/// <summary>
		/// Leaves every property null until it is set; deserialization takes the separate private
		/// constructor path instead.
		/// </summary>
		public DeletionMethod() {
		}

		#endregion

		#region public properties

		public string Id { get; set; }

		/// <summary>
		/// Removal type
		/// </summary>
		public IRemovalType RemovalType { get; set; }

		/// <summary>
		/// Comment description
		/// </summary>
		public string Comment { get; set; }

		#endregion

		#region private - serialization

		private DeletionMethod(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			Id = (string)info.GetValue("Id", typeof(string));
			// The removal type is stored as a nested object graph. It may be a RemovalType, which
			// then goes through its own GetObjectData and private constructor, and it is cast back
			// to IRemovalType here.
			RemovalType = (IRemovalType)info.GetValue("RemovalType", typeof(IRemovalType));
			Comment = (string)info.GetValue("Comment", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("RemovalType", RemovalType);
			info.AddValue("Comment", Comment);
		}
		
		#endregion
	}
}
