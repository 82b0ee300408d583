/*
 * Carries a cash register's configuration across runtime serialization: names, number and serial
 * number, driver and virtual flags, print and cash-drawer options, emulation switches, encashment
 * setup, the IsOfd flags, and two lists mapping payment types and tax categories to the register's
 * own identifiers. GetObjectData writes twenty-one values (the id plus twenty properties) under
 * fixed names, and the private constructor reads the same twenty-one back. Both sides must be
 * extended together when a property is added, because the constructor throws on any key it
 * requests that the stored data lacks.
 */
namespace IxteMex.Api.V10.Data.Device
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMex.Api.Data.Device;

	[Serializable]
	internal sealed class CashRegisterInfo : Entity, ICashRegisterInfo, ISerializable
	{
		public CashRegisterInfo( Guid id ) : base( id )
		{
		}
		
		public string Name { get; set; }
		
		public string FriendlyName { get; set; }
		
		public int Number { get; set; }
		
		public bool HasDriver { get; set; }
		
		public bool IsVirtual { get; set; }
		
		public bool FullCheque { get; set; }
		
		public string SerialNumber { get; set; }
		
		public bool PrintChange { get; set; }
		
		public bool PrintNds { get; set; }
		
		public bool CheckCashDrawer { get; set; }
		
		public Guid? VirtualChequePrinterId { get; set; }

		public bool EmulateDayShift { get; set; }
		
		public bool EmulateFiscalCheques { get; set; }
		
		public bool EmulateFiscalReports { get; set; }
		
		public CashRegisterCloseEncashmentSetup CloseEncashmentSetup { get; set; }
		
		public bool PrintOrderNumber { get; set; }
		
		public bool IsOfdSupported { get; set; }
		
		public bool IsOfdVersionHigher10 { get; set; }
		
		public IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> PaymentTypeToFiscalRegisterPaymentTypeIds { get; internal set; }
		
		public IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> TaxCategoryToFiscalRegisterTaxItems { get; internal set; }

		#region Serialization

		private CashRegisterInfo( SerializationInfo info, StreamingContext context ) : base( (Guid)info.GetValue( "Id", typeof ( Guid ) ) )
		{
			Name = (string)info.GetValue( "Name", typeof ( string ) );
			FriendlyName = (string)info.GetValue( "FriendlyName", typeof ( string ) );
			Number = (int)info.GetValue( "Number", typeof ( int ) );
			HasDriver = (bool)info.GetValue( "HasDriver", typeof ( bool ) );
			IsVirtual = (bool)info.GetValue( "IsVirtual", typeof ( bool ) );
			FullCheque = (bool)info.GetValue( "FullCheque", typeof ( bool ) );
			SerialNumber = (string)info.GetValue( "SerialNumber", typeof ( string ) );
			PrintChange = (bool)info.GetValue( "PrintChange", typeof ( bool ) );
			PrintNds = (bool)info.GetValue( "PrintNds", typeof ( bool ) );
			CheckCashDrawer = (bool)info.GetValue( "CheckCashDrawer", typeof ( bool ) );
			// Read as Guid? and cast to Guid?, so a register stored without a virtual cheque
			// printer id comes back with null, where a cast to Guid would throw.
			VirtualChequePrinterId = (Guid?)info.GetValue( "VirtualChequePrinterId", typeof ( Guid? ) );
			EmulateDayShift = (bool)info.GetValue( "EmulateDayShift", typeof ( bool ) );
			EmulateFiscalCheques = (bool)info.GetValue( "EmulateFiscalCheques", typeof ( bool ) );
			EmulateFiscalReports = (bool)info.GetValue( "EmulateFiscalReports", typeof ( bool ) );
			// GetValue converts the stored value to the requested type. If the property's type is
			// changed, data written under the old type may fail to convert here.
			CloseEncashmentSetup = (CashRegisterCloseEncashmentSetup)info.GetValue( "CloseEncashmentSetup", typeof ( CashRegisterCloseEncashmentSetup ) );
			PrintOrderNumber = (bool)info.GetValue( "PrintOrderNumber", typeof ( bool ) );
			IsOfdSupported = (bool)info.GetValue( "IsOfdSupported", typeof ( bool ) );
			IsOfdVersionHigher10 = (bool)info.GetValue( "IsOfdVersionHigher10", typeof ( bool ) );
			// The lists are written as whole objects, so each element must be serializable. A list
			// referenced from several places in one graph comes back as one shared instance.
			PaymentTypeToFiscalRegisterPaymentTypeIds = (IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId>)info.GetValue( "PaymentTypeToFiscalRegisterPaymentTypeIds", typeof ( IReadOnlyList<IPaymentTypeToFiscalRegisterPaymentTypeId> ) );
			TaxCategoryToFiscalRegisterTaxItems = (IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem>)info.GetValue( "TaxCategoryToFiscalRegisterTaxItems", typeof ( IReadOnlyList<ITaxCategoryToFiscalRegisterTaxItem> ) );
		}

		/// <summary>
		/// The LinkDemand is checked against the immediate caller when its code is linked, and
		/// requires serialization-formatter permission without walking the whole call stack.
		/// </summary>
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Without this guard, the first AddValue would throw a NullReferenceException. The
			// explicit check names the bad argument instead.
			if ( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Name", this.Name );
			info.AddValue( "FriendlyName", this.FriendlyName );
			info.AddValue( "Number", this.Number );
			info.AddValue( "HasDriver", this.HasDriver );
			info.AddValue( "IsVirtual", this.IsVirtual );
			info.AddValue( "FullCheque", this.FullCheque );
			info.AddValue( "SerialNumber", this.SerialNumber );
			info.AddValue( "PrintChange", this.PrintChange );
			info.AddValue( "PrintNds", this.PrintNds );
			info.AddValue( "CheckCashDrawer", this.CheckCashDrawer );
			info.AddValue( "VirtualChequePrinterId", this.VirtualChequePrinterId );
			info.AddValue( "EmulateDayShift", this.EmulateDayShift );
			info.AddValue( "EmulateFiscalCheques", this.EmulateFiscalCheques );
			info.AddValue( "EmulateFiscalReports", this.EmulateFiscalReports );
			info.AddValue( "CloseEncashmentSetup", this.CloseEncashmentSetup );
			info.AddValue( "PrintOrderNumber", this.PrintOrderNumber );
			info.AddValue( "IsOfdSupported", this.IsOfdSupported );
			info.AddValue( "IsOfdVersionHigher10", this.IsOfdVersionHigher10 );
			info.AddValue( "PaymentTypeToFiscalRegisterPaymentTypeIds", this.PaymentTypeToFiscalRegisterPaymentTypeIds ); 
			info.AddValue( "TaxCategoryToFiscalRegisterTaxItems", this.TaxCategoryToFiscalRegisterTaxItems ); 
		}

		#endregion
	}
}
