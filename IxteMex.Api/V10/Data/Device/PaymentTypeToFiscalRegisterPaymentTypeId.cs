/*
 * Pairs a payment type with the string identifier a fiscal register uses for it, plus a
 * default-non-cash flag, and carries the pairing through runtime serialization. It has no id of
 * its own. CashRegisterInfo keeps a list typed by this class's interface, so these objects travel
 * as elements inside a register's graph.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data.Device;
	using IxteMex.Api.Data.Payments;

	[Serializable]
	internal sealed class PaymentTypeToFiscalRegisterPaymentTypeId : IPaymentTypeToFiscalRegisterPaymentTypeId, ISerializable
	{
		public PaymentTypeToFiscalRegisterPaymentTypeId()
		{
		}

		public IPaymentType PaymentType { get; set; }

		public string FiscalRegisterPaymentTypeId { get; set; }

		public bool IsDefaultNonCash { get; set; }

		#region Serialization

		private PaymentTypeToFiscalRegisterPaymentTypeId( SerializationInfo info, StreamingContext context )
		{
			// Whatever serializable object was stored comes back and is cast to the interface. A
			// stored null stays null.
			PaymentType = (IPaymentType)info.GetValue( "PaymentType", typeof ( IPaymentType ) );
			FiscalRegisterPaymentTypeId = (string)info.GetValue( "FiscalRegisterPaymentTypeId", typeof ( string ) );
			IsDefaultNonCash = (bool)info.GetValue( "IsDefaultNonCash", typeof ( bool ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "PaymentType", this.PaymentType );
			info.AddValue( "FiscalRegisterPaymentTypeId", this.FiscalRegisterPaymentTypeId );
			info.AddValue( "IsDefaultNonCash", this.IsDefaultNonCash );
		}

		#endregion
	}
}
