/*
 * Describes read-only state for additional operations. It covers permission flags named Can…,
 * visibility flags for the personnel, service, cash, system and documents blocks, operational day
 * details, and cash register and cafe session counts. Apart from getters, it declares two
 * parameterless update methods and, through IDisposable, Dispose, so whoever holds an instance is
 * expected to dispose it when done.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAdditionalOperationsModel : IDisposable
    {
        bool CanShowPluginsButton { get; }

        bool CanViewFrontStatus { get; }

        bool CanEditOrganizations { get; }

        bool CanViewCurrentCafeSessionOrders { get; }

        /// <summary>
        /// Both update methods take no arguments and return nothing, so whatever they change can be
        /// observed only through this interface's getters.
        /// </summary>
        void UpdateOperationDayProperties();

        void UpdateCafeSessionsProperties();

        IPersonalInformationModel PersonalInformation { get; }

        bool IsOperationalDayExplicit { get; }

        bool IsOperationalDayOpen { get; }

        /// <summary>
        /// Nullable, so an implementation can report that no opening time is available.
        /// </summary>
        DateTime? OperationalDayOpenTime { get; }

        IUser OperationalDayManager { get; }

        /// <summary>
        /// The two flags, together with SingleCashRegister and MultipleCashRegisters, are separate
        /// getters, and the interface does not require the flags to exclude each other.
        /// </summary>
        bool ShowSingleCashRegisterInfo { get; }

        bool ShowMultipleCashRegistersInfo { get; }

        int OpenSessionsCount { get; }

        int ClosedSessionsCount { get; }

        int CashRegistersCount { get; }

        IList<ICashRegisterInfoModel> MultipleCashRegisters { get; }

        ICashRegisterInfoModel SingleCashRegister { get; }

        /// <summary>
        /// These two getters are independent, and nothing here ties them to OpenSessionsCount or
        /// ClosedSessionsCount.
        /// </summary>
        bool IsAllCafeSessionsOpen { get; }

        bool IsAllCafeSessionsClosed { get; }

        bool CanOpenCashDrawer { get; }

        bool CanManageCashDrawers { get; }

        bool CanPrintCashRegisterTape { get; }

        bool CanChangeCashier { get; }

        bool CanViewStorno { get; }

        bool CanCorrectionCheque { get; }

        bool CanViewExpenseCheque { get; }

        bool CanOpenCafeSession { get; }

        bool CanCloseCafeSession { get; }

        bool CanViewReserves { get; }

        bool CanViewOpenOrders { get; }

        bool CanViewClosedOrders { get; }

        bool CanViewPreliminaryOrders { get; }

        bool CanViewPastOrders { get; }

        bool CanViewAttendances { get; }

        bool CanViewReports { get; }

        bool CanPrintXReport { get; }

        bool CanPrintCafeSessionSummaryReport { get; }

        bool CanPayIn { get; }

        bool CanPayOut { get; }

        bool CanEditMenu { get; }

        bool CanRunOffice { get; }

        bool CanShutdownFront { get; }

        bool CanShutdownTerminal { get; }

        bool CanSubstituteCard { get; }

        bool CanExecuteEmergencyOperations { get; }

        bool CanViewBarcodeEditor { get; }

        bool CanViewKitchenDisplay { get; }
        
        /// <summary>
        /// The kitchen display, product stocks and documents each pair a Can… permission with an
        /// Is…Enabled flag, exposed as two separate getters.
        /// </summary>
        bool IsViewKitchenEnabled { get; }

        bool CanViewProductStocks { get; }

        bool IsProductStockEnabled { get; }

        bool CanViewWaiterDebt { get; }

        bool CanViewDocuments { get; }

        bool IsViewDocumentsEnabled { get; }

        bool CanCreateDocuments { get; }

        bool CanViewCustomers { get; }

        bool CanViewOrganizations { get; }

        bool CanViewDiscountCards { get; }

        bool CanViewGuests { get; }

        bool CanViewEgaisUnsealTare { get; }

        bool CanViewEgaisInvoices { get; }

        bool ShowCashRegisterExtendedCommands { get; }

        /// <summary>
        /// The block visibility flags are declared apart from the per-command Can… flags, and the
        /// interface does not derive one from the other.
        /// </summary>
        bool IsPersonnelBlockVisible { get; }

        bool IsServiceBlockVisible { get; }

        bool IsCashBlockVisible { get; }

        bool IsSystemBlockVisible { get; }

        bool IsDocumentsBlockVisible { get; }
    }
}
