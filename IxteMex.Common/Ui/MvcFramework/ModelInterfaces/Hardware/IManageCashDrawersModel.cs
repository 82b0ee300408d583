/*
 * Disposable model pairing a read-only CashRegister with a settable observable collection of
 * CashDrawerHolder entries and a selected holder.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.ObjectModel;
    using Brarovo.Data;

    public interface IManageCashDrawersModel : IDisposable
    {
        CashRegister CashRegister { get; }

        ObservableCollection<CashDrawerHolder> CashDrawers { get; set; }

        CashDrawerHolder SelectedCashDrawerHolder { get; set; }
    }
}
