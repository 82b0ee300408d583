/*
 * Edit model whose members all appear, with the same names and types, in ICashRegisterEditModel,
 * but it does not extend that interface. Code written against one of them therefore cannot accept
 * the other.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.ObjectModel;
    using Brarovo.Data;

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
