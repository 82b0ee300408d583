/*
 * Carries a free-text cooking comment and a deleted flag for a kitchen item, and round-trips both
 * through ISerializable under the keys Comment and Deleted. Unlike the item classes, it is not an
 * Entity and has no Id.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class KitchenOrderCookingItemComment : IKitchenOrderCookingItemComment, ISerializable
	{
		public KitchenOrderCookingItemComment()
		{
		}

		public string Comment
		{
			get;
			set;
		}

		public bool Deleted
		{
			get;
			set;
		}

		#region Сериализация

		private KitchenOrderCookingItemComment( SerializationInfo info, StreamingContext context )
		{
			// A null comment comes back as null, because the string cast accepts null.
			Comment = ( string ) info.GetValue( "Comment", typeof( string ) );
			Deleted = ( bool ) info.GetValue( "Deleted", typeof( bool ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Comment", Comment );
			info.AddValue( "Deleted", Deleted );
		}

		#endregion
	}
}
