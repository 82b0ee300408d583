/*
 * Refers to a printer queue by id and adds one flag, CheckIsConfigured. Serialization stores
 * exactly these two values under named keys, and the private constructor restores them.
 */
namespace IxteMex.Api.V10.Data.Print
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Print;

	[Serializable]
	internal sealed class PrinterQueueRef : Entity, IPrinterQueueRef, ISerializable
	{
		public PrinterQueueRef( Guid id ) : base( id )
		{
		}

		public bool CheckIsConfigured { get; set; }

		#region Serialization

		private PrinterQueueRef( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			// If this key is absent from stored data, GetValue throws a SerializationException
			// instead of defaulting to false.
			CheckIsConfigured = (bool)info.GetValue( "CheckIsConfigured", typeof ( bool ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "CheckIsConfigured", this.CheckIsConfigured );
		}

		#endregion
	}
}
