/*
 * Holds an entity id with four flags and an outer EAN code string, and moves them through runtime
 * serialization. Each value is written under its own name in GetObjectData and read back by that
 * name in the private constructor, with the id routed to the Entity base constructor.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Device;

	[Serializable]
	internal sealed class OuterEconomicActivityNomenclatureCode : Entity, IOuterEconomicActivityNomenclatureCode, ISerializable
	{
		public OuterEconomicActivityNomenclatureCode( Guid id ) : base( id )
		{
		}

		public bool IsMarked { get; set; }

		public bool AllowSkipMarkScan { get; set; }

		public string OuterEanCode { get; set; }

		public bool PermissiveMode { get; set; }

		public bool ByInstanceAccounting { get; set; }
		
		#region Serialization

		private OuterEconomicActivityNomenclatureCode( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			IsMarked = (bool)info.GetValue( "IsMarked", typeof ( bool ) );
			AllowSkipMarkScan = (bool)info.GetValue( "AllowSkipMarkScan", typeof ( bool ) );
			// The code is a string, so null is stored and restored as null. The bool settings
			// around it are always written as plain bools, so their unboxing casts never see null.
			OuterEanCode = (string)info.GetValue( "OuterEanCode", typeof ( string ) );
			PermissiveMode = (bool)info.GetValue( "PermissiveMode", typeof ( bool ) );
			ByInstanceAccounting = (bool)info.GetValue( "ByInstanceAccounting", typeof ( bool ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "IsMarked", this.IsMarked );
			info.AddValue( "AllowSkipMarkScan", this.AllowSkipMarkScan );
			info.AddValue( "OuterEanCode", this.OuterEanCode );
			info.AddValue( "PermissiveMode", this.PermissiveMode );
			info.AddValue( "ByInstanceAccounting", this.ByInstanceAccounting );
		}

		#endregion
	}
}
