/*
 * Declares a cash drawer editor for one cash register. It holds a replaceable drawer collection
 * and the currently selected drawer holder.
 */
using System.Collections.ObjectModel;
using Brarovo.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IManageCashDrawersModel
    {
        CashRegister CashRegister { get; }

        ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

        CashDrawerHolder SelectedCashDrawerHolder { get; set; }
    }
}
