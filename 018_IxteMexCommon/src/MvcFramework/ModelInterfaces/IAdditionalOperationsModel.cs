/*
 * Disposable model that exposes operational-day and cafe-session state, and counts of open and
 * closed sessions and of cash registers. It also holds single or multiple cash register info and a
 * personal-information sub-model. A long series of Can... permission flags and Is...Visible block
 * flags follows. The two Update... methods are the only members that are not read-only properties.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.PersonalInformation;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAdditionalOperationsModel : IDisposable
    {
        //Права на доступ к функциям основного окна
        bool CanViewPlugins { get; }
        bool CanViewFrontStatus { get; }
        bool CanEditOrganizations { get; }

        /// <summary>
        /// Список ккм терминала
        /// </summary>
        IList<ICashRegisterInfoModel> MultipleCashRegisters { get; }

        /// <summary>
        /// Pairs by name with the IsOperationalDay..., OperationalDayOpenTime and
        /// OperationalDayManager properties; it takes no arguments and returns nothing.
        /// </summary>
        void UpdateOperationDayProperties();

        /// <summary>
        /// Pairs by name with the session counts and the IsAllCafeSessions... flags.
        /// </summary>
        void UpdateCafeSessionsProperties();

        IPersonalInformationModel PersonalInformation { get; }

        /// <summary>
        /// открыта ли явно данная смена
        /// </summary>
        bool IsOperationalDayExplicit { get; }

        /// <summary>
        /// Доступно ли выполнить операции, требующие открытия смены
        /// </summary>
        bool IsOperationalDayOpen { get; }

        /// <summary>
        /// Nullable, so readers must handle a missing open time.
        /// </summary>
        DateTime? OperationalDayOpenTime { get; }

        IUser OperationalDayManager { get; }

        /// <summary>
        /// Two independent flags: one pairs with SingleCashRegister and the next with the
        /// MultipleCashRegisters list.
        /// </summary>
        bool ShowSingleCashRegisterInfo { get; }

        bool ShowMultipleCashRegistersInfo { get; }

        int OpenSessionsCount { get; }

        int ClosedSessionsCount { get; }

        int CashRegistersCount { get; }

        ICashRegisterInfoModel SingleCashRegister { get; }

        /// <summary>
        /// Kept as two bools, so a state where neither holds can be represented, e.g. one session
        /// open and another closed.
        /// </summary>
        bool IsAllCafeSessionsOpen { get; }

        bool IsAllCafeSessionsClosed { get; }

        bool CanOpenCashDrawer { get; }

        bool CanManageCashDrawers { get; }

        bool CanPrintCashRegisterTape { get; }

        bool CanChangeCashier { get; }

        bool CanCorrectionCheque { get; }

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

        bool CanViewProductStocks { get; }

        bool CanViewWaiterDebt { get; }

        bool CanViewDocuments { get; }

        bool CanCreateDocuments { get; }

        bool CanViewCustomers { get; }

        bool CanViewOrganizations { get; }

        bool CanViewDiscountCards { get; }

        bool CanViewGuests { get; }

        bool CanViewEgaisUnsealTare { get; }

        bool CanViewEgaisInvoices { get; }

        bool ShowCashRegisterExtendedCommands { get; }

        /// <summary>
        /// These visibility flags cover whole groups of commands and are separate from the
        /// per-command Can... flags.
        /// </summary>
        bool IsPersonnelBlockVisible { get; }

        bool IsServiceBlockVisible { get; }

        bool IsCashBlockVisible { get; }

        bool IsSystemBlockVisible { get; }

        bool IsDocumentsBlockVisible { get; }
    }
}
