/*
 * Editor contract for a virtual cash register: a name, a cash number, three Emulate flags,
 * full-cheque and VAT printing flags, cash drawers, a printer, button visibility and validity
 * flags, and Save. The device and IsCashServer are read-only.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware
{
    using System;
    using System.Collections.ObjectModel;
    using Brarovo.Data;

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

        /// <summary>
        /// Typed as IPrintingDeviceHolder, so any object that implements that interface with a name
        /// and an IPrintingDevice can be assigned.
        /// </summary>
        IPrintingDeviceHolder Printer { get; set; }

        bool RemoveButtonVisible { get; set; }

        bool ChangeModelVisible { get; set; }

        bool IsValidName { get; }

        bool IsValidCashNumber { get; }

        bool IsValidInput { get; }

        void Save();
    }
}
