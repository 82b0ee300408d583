/*
 * Holds a printing device's id, friendly name and related terminal, and round-trips them as
 * name-keyed values. The terminal is written as an object reference, so it is serialized along
 * with the device, and a null terminal is restored as null.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Device;
	using IxteMex.Api.Data.Organization;

	[Serializable]
	internal sealed class PrintingDeviceInfo : Entity, IPrintingDeviceInfo, ISerializable
	{
		public PrintingDeviceInfo( Guid id ) : base( id )
		{
		}

		public string FriendlyName { get; set; }

		public ITerminal RelatedTerminal { get; set; }

		#region Serialization

		/// <summary>
		/// The formatter runs this. The id must be read inside the base-constructor call because
		/// the body runs only after Entity is built.
		/// </summary>
		private PrintingDeviceInfo( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			FriendlyName = (string)info.GetValue( "FriendlyName", typeof ( string ) );
			RelatedTerminal = (ITerminal)info.GetValue( "RelatedTerminal", typeof ( ITerminal ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "FriendlyName", this.FriendlyName );
			info.AddValue( "RelatedTerminal", this.RelatedTerminal );
		}

		#endregion
	}
}
