/*
 * Holds a kitchen order item comment as plain text with a deleted flag. It has no Id and
 * serializes only the keys Comment and Deleted.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Kitchen
{
	[Serializable]
	internal sealed class KitchenOrderItemProductComment : IKitchenOrderItemProductComment, ISerializable
	{
		#region construction

		public KitchenOrderItemProductComment()
		{ }

		#endregion

		#region implementation of IKitchenOrderItemProductComment

		public String Comment { get; set; }

		public Boolean Deleted { get; set; }

		#endregion

		#region implementation of ISerializable

		/// <summary>
		/// There is no base constructor to call, so both keys are read in the body. A null Comment
		/// written by GetObjectData reads back as null.
		/// </summary>
		private KitchenOrderItemProductComment(SerializationInfo info, StreamingContext context)
		{
			Comment = (String)info.GetValue("Comment", typeof(String));
			Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Comment", Comment);
			info.AddValue("Deleted", Deleted);
		}
		#endregion
	}
}
