/*
 * Holds a tax category's id, name, VAT percent and calculated flag, and round-trips them through
 * runtime serialization, passing the id to the Entity base constructor.
 */
namespace IxteMex.Api.V10.Data.Taxes
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Taxes;

	[Serializable]
	internal sealed class TaxCategory : Entity, ITaxCategory, ISerializable
	{
		public TaxCategory( Guid id ) : base( id )
		{
		}

		public string Name { get; set; }

		public decimal VatPercent { get; set; }

		public bool IsCalculated { get; set; }

		#region Serialization

		private TaxCategory( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			Name = (string)info.GetValue( "Name", typeof ( string ) );
			// Stored as decimal, so the value keeps its exact digits and scale: 18.00 reads back
			// as 18.00, not 18.
			VatPercent = (decimal)info.GetValue( "VatPercent", typeof ( decimal ) );
			IsCalculated = (bool)info.GetValue( "IsCalculated", typeof ( bool ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Checked before any AddValue, so a null argument fails with the parameter named
			// rather than a NullReferenceException.
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Name", this.Name );
			info.AddValue( "VatPercent", this.VatPercent );
			info.AddValue( "IsCalculated", this.IsCalculated );
		}

		#endregion
	}
}
