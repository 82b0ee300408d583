/*
 * Carries a combo category's id, name and position through runtime serialization, writing each
 * under a named key in GetObjectData and reading the same keys back in the private constructor.
 */
namespace IxteMex.Api.V10.Data.Combo
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Combo;

	[Serializable]
	internal sealed class ComboDefinitionCategory : Entity, IComboDefinitionCategory, ISerializable
	{
		public ComboDefinitionCategory( Guid id ) : base( id )
		{
		}

		public string Name { get; set; }

		public int Position { get; set; }

		#region Serialization

		private ComboDefinitionCategory( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof( Guid ) ) )
		{
			Name = (string)info.GetValue( "Name", typeof ( string ) );
			Position = (int)info.GetValue( "Position", typeof ( int ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			// Id comes from the Entity base and is written here so the deserializing constructor
			// can hand it back to that base.
			info.AddValue( "Id", Id );
			info.AddValue( "Name", this.Name );
			info.AddValue( "Position", this.Position );
		}

		#endregion

	}
}
