/*
 * Keeps a product and an amount-independence flag for a modifier, and round-trips both values
 * through ISerializable under their property names. It has a public parameterless constructor and
 * no Id, and unlike KitchenOrderModifierItem it carries no amount, timing or status fields.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class KitchenOrderZeroAmountModifierData : IKitchenOrderZeroAmountModifierData, ISerializable
	{
		public KitchenOrderZeroAmountModifierData()
		{
		}

		public bool AmountIndependentOfParentAmount
		{
			get;
			set;
		}

		public IProduct Product
		{
			get;
			set;
		}

		#region Сериализация

		private KitchenOrderZeroAmountModifierData( SerializationInfo info, StreamingContext context )
		{
			AmountIndependentOfParentAmount = ( bool ) info.GetValue( "AmountIndependentOfParentAmount", typeof( bool ) );
			// Product goes through the formatter as an object, so its runtime type must be
			// serializable. A missing key makes GetValue throw SerializationException.
			Product = ( IProduct ) info.GetValue( "Product", typeof( IProduct ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount );
			info.AddValue( "Product", Product );
		}

		#endregion
	}
}
