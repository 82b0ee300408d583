/*
 * Holds a café session's number, open time, cash register and responsible manager, and round-trips
 * them through runtime serialization as name-keyed values. The register and manager are written as
 * object references, so whatever objects sit behind those interfaces must themselves be
 * serializable for the formatter to write GetObjectData's output.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Device;
	using IxteMex.Api.Data.Security;

	[Serializable]
	internal sealed class CafeSession : Entity, ICafeSession, ISerializable
	{
		public CafeSession( Guid id ) : base( id )
		{
		}

		public int Number { get; set; }

		public DateTime OpenTime { get; set; }

		public ICashRegisterInfo CashRegister { get; set; }

		public IUser ResponsibleManager { get; set; }
		
		#region Serialization

		private CafeSession( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			Number = (int)info.GetValue( "Number", typeof ( int ) );
			// DateTime is stored as a value together with its Kind, so a time written as local
			// reads back as local.
			OpenTime = (DateTime)info.GetValue( "OpenTime", typeof ( DateTime ) );
			CashRegister = (ICashRegisterInfo)info.GetValue( "CashRegister", typeof ( ICashRegisterInfo ) );
			ResponsibleManager = (IUser)info.GetValue( "ResponsibleManager", typeof ( IUser ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Number", this.Number );
			info.AddValue( "OpenTime", this.OpenTime );
			info.AddValue( "CashRegister", this.CashRegister );
			info.AddValue( "ResponsibleManager", this.ResponsibleManager );
		}

		#endregion
	}
}
