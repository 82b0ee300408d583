/*
 * Declares the contract for editing a Null cash register record: name, cash number, full-cheque
 * printing, denial while the drawer is open, and the cash drawers. IsValidName, IsValidCashNumber
 * and IsValidInput expose validation state, and Save is the commit action.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface INullCashRegisterEditModel : IDisposable, IDeviceItemModel
	{
		string Name { get; set; }

		CashRegister Device { get; }

		int CashNumber { get; set; }

		bool PrintFullCheque { get; set; }

		bool CashDrawerDenyIfOpen { get; set; }

		ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidCashNumber { get; }

		bool IsValidInput { get; }

		void Save();
	}
}
