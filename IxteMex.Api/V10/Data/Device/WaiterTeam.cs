/*
 * Holds a waiter team's id and name and writes them under the keys Id and Name, which the private
 * constructor reads back to rebuild the team. A null name round-trips as null.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Device;

	[Serializable]
	internal sealed class WaiterTeam : Entity, IWaiterTeam, ISerializable
	{
		public WaiterTeam( Guid id ) : base( id )
		{
		}

		public string Name { get; set; }

		#region Serialization

		private WaiterTeam( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			// Renaming this key in only one of the two methods makes deserialization throw a
			// SerializationException.
			Name = (string)info.GetValue( "Name", typeof ( string ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Name", this.Name );
		}

		#endregion
	}
}
