/*
 * Declares the editing contract for a virtual cash register: name and cash number, flags that
 * emulate day shifts, fiscal cheques and fiscal reports, cheque and VAT printing, cash drawers and
 * a printer holder. Device and IsCashServer are get-only, and validation flags with Save complete
 * the editor.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IVirtualCashRegisterEditModel : IDisposable, IDeviceItemModel
	{
		string Name { get; set; }

		CashRegister Device { get; }
		bool IsCashServer { get; }
		int CashNumber { get; set; }
		bool EmulateDayShift { get; set; }
		bool EmulateFiscalCheques { get; set; }
		bool EmulateFiscalReports { get; set; }
		bool PrintFullCheque { get; set; }
		bool PrintVat { get; set; }
		ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }
		bool CashDrawerDenyIfOpen { get; set; }
		IPrintingDeviceHolder Printer { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidCashNumber { get; }

		bool IsValidInput { get; }

		void Save();
	}
}
