/*
 * Maps an optional tax category id and a tax percent to the tax identifier a fiscal register uses,
 * and carries that mapping through runtime serialization as named values. It has no entity id of
 * its own.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data.Device;

	[Serializable]
	internal sealed class TaxCategoryToFiscalRegisterTaxItem : ITaxCategoryToFiscalRegisterTaxItem, ISerializable
	{
		public TaxCategoryToFiscalRegisterTaxItem()
		{
		}

		public Guid? TaxCategoryId { get; set; }

		public decimal TaxPercent { get; set; }

		public string TaxId { get; set; }

		#region Serialization

		private TaxCategoryToFiscalRegisterTaxItem( SerializationInfo info, StreamingContext context )
		{
			// Read as Guid?, so a mapping stored with no category keeps its null after a round
			// trip, where a cast to Guid would throw.
			TaxCategoryId = (Guid?)info.GetValue( "TaxCategoryId", typeof ( Guid? ) );
			TaxPercent = (decimal)info.GetValue( "TaxPercent", typeof ( decimal ) );
			TaxId = (string)info.GetValue( "TaxId", typeof ( string ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "TaxCategoryId", TaxCategoryId );
			info.AddValue( "TaxPercent", TaxPercent );
			info.AddValue( "TaxId", TaxId );
		}

		#endregion
	}
}
