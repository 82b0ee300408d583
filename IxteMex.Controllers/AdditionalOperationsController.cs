using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Maintenance;
using IxteMex.Localization.Resources;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using MainControllerInstance = IxteMex.Common.MainControllerInstance;
using ReportType = Brarovo.CashServer.Services.Data.Reports.ReportType;

namespace IxteMex.Controllers
{
    /// <summary>
    /// The additional operations screen: each button hands its operation on to the screen, popup or
    /// operations controller that carries it out. The personal session buttons are served by the
    /// personal page controller over the model's personal information.
    /// </summary>
    internal sealed class AdditionalOperationsController : Controller, IKeyboardController
    {
        private readonly IAdditionalOperationsModel model;

        public AdditionalOperationsController(IAdditionalOperationsModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.model = model;
            // The model's constructor leaves the operational day unread.
            model.UpdateOperationDayProperties();
            SubscribeOnFrontEntityChange<ICafeSession>(UpdateCafeSessions);
            AddDisposable(Controllers.GetUserPersonalPage(model.PersonalInformation, null));

            Events.GoBack += Events_GoBack;
            Events.NavigateToOrdersView += Events_NavigateToOrdersView;
            Events.ShowTabsByWaiter += Events_ShowTabsByWaiter;
            Events.ShowPlugins += Events_ShowPlugins;
            Events.ShowToolkit += Events_ShowToolkit;
            Events.ExitToWindows += Events_ExitToWindows;
            Events.ShutdownFromAdditionalOperations += Events_ShutdownFromAdditionalOperations;

            Events.ShowPersonalPage += Events_ShowPersonalPage;
            Events.ShowMessages += Events_ShowMessages;
            Events.CreateNewDocument += Events_CreateNewDocument;
            Events.ShowProcessedDocuments += Events_ShowProcessedDocuments;
            Events.OpenReserves += Events_OpenReserves;
            Events.OpenDelivery += Events_OpenDelivery;
            Events.ShowCustomers += Events_ShowCustomers;
            Events.ShowOrganizations += Events_ShowOrganizations;
            Events.EditAttendances += Events_EditAttendances;
            Events.SetSubstitutionCard += Events_SetSubstitutionCard;
            Events.OpenDebts += Events_OpenDebts;
            Events.ShowReports += Events_ShowReports;
            Events.ShowStopList += Events_ShowStopList;
            Events.GoToBarcodeEditor += Events_GoToBarcodeEditor;
            Events.UnsealTare += Events_UnsealTare;
            Events.ShowEgaisIncomingInvoices += Events_ShowEgaisIncomingInvoices;
            Events.ShowKitchenProductsScreen += Events_ShowKitchenProductsScreen;
            Events.ShowProductStocksScreen += Events_ShowProductStocksScreen;
            Events.ShowCurrentCafeSessionOrdersScreen += Events_ShowCurrentCafeSessionOrdersScreen;

            Events.ShowCashRegistersInfo += Events_ShowCashRegistersInfo;
            Events.OpenCashSession += Events_OpenCashSession;
            Events.CloseCashSession += Events_CloseCashSession;
            Events.PayInMoney += Events_PayInMoney;
            Events.PayOutMoney += Events_PayOutMoney;
            Events.ShowClosedOrders += Events_ShowClosedOrders;
            Events.ShowCurrentOrders += Events_ShowCurrentOrders;
            Events.ShowPreliminaryOrders += Events_ShowPreliminaryOrders;
            Events.PrintXReport += Events_PrintXReport;
            Events.OpenCashDrawer += Events_OpenCashDrawer;
            Events.PrintCafeSessionSummaryReport += Events_PrintCafeSessionSummaryReport;
            Events.CashDrawersManagment += Events_CashDrawersManagment;
            Events.CorrectionCheque += Events_CorrectionCheque;
            Events.ShowReturnProducts += Events_OnShowReturnProducts;
            Events.ShowExpenseCheque += Events_ShowExpenseCheque;
        }

        // Instance methods, so that Events unsubscribes them with the controller.
        private void Events_GoBack(object sender, RoutedEventArgs e) => ViewManager.NavigateBack();
        private void Events_NavigateToOrdersView(object sender, RoutedEventArgs e) => ViewManager.NavigateToOrdersLastView();
        private void Events_ShowTabsByWaiter(object sender, RoutedEventArgs e) => ViewManager.NavigateToTabsByWaiter();
        private void Events_ShutdownFromAdditionalOperations(object sender, RoutedEventArgs e) => Controllers.GetSystemOperations().TryShutdownTerminal();
        private void Events_ShowPersonalPage(object sender, RoutedEventArgs e) => ViewManager.NavigateToUserPersonalPage(mustLogoutOnBack: false);
        private void Events_ShowMessages(object sender, RoutedEventArgs e) => ViewManager.ShowMessagesPopup();
        private void Events_OpenReserves(object sender, RoutedEventArgs e) => ViewManager.NavigateToReservesScreenView();
        private void Events_OpenDelivery(object sender, RoutedEventArgs e) => ViewManager.NavigateToDeliveriesScreenView();
        private void Events_ShowCustomers(object sender, RoutedEventArgs e) => ViewManager.ShowCustomerSearchEditPopup();
        private void Events_ShowOrganizations(object sender, RoutedEventArgs e) => ViewManager.ShowOrganizationSearchEditPopup();
        private void Events_EditAttendances(object sender, RoutedEventArgs e) => ViewManager.NavigateToAttendancesViewPage();
        private void Events_SetSubstitutionCard(object sender, RoutedEventArgs e) => ViewManager.NavigateToSubstitutionCardWizard();
        private void Events_OpenDebts(object sender, RoutedEventArgs e) => ViewManager.NavigateToWaitersDebts();
        private void Events_ShowStopList(object sender, RoutedEventArgs e) => ViewManager.NavigateToStopList();
        private void Events_GoToBarcodeEditor(object sender, RoutedEventArgs e) => ViewManager.NavigateToBarcodeEditor();
        private void Events_UnsealTare(object sender, RoutedEventArgs e) => ViewManager.ShowEgaisMarkUnsealModelPopup();
        private void Events_ShowEgaisIncomingInvoices(object sender, RoutedEventArgs e) => ViewManager.NavigateToEgaisIncomingInvoices();
        private void Events_ShowClosedOrders(object sender, RoutedEventArgs e) => ViewManager.NavigateToClosedOrders();
        private void Events_ShowCurrentOrders(object sender, RoutedEventArgs e) => ViewManager.NavigateToCurrentOrdersScreen();
        private void Events_ShowPreliminaryOrders(object sender, RoutedEventArgs e) => ViewManager.NavigateToPreliminaryOrders();
        private void Events_CashDrawersManagment(object sender, RoutedEventArgs e) => ViewManager.NavigateToManualLinkCashDrawers();

        /// <summary>
        /// A local cash register whose cafe session is open (or, with false, closed); with several
        /// the user chooses one. Null when the user cancels or none fits (an open one is then
        /// reported closed).
        /// </summary>
        public static ICashRegister GetCashRegister(bool withOpenCafeSession)
        {
            var cashRegisters = Services.LocalDevices.CashRegisters
                .Where(cashRegister => Services.CafeSessions.IsCafeSessionOpen(cashRegister) == withOpenCafeSession)
                .ToList();
            if (cashRegisters.Count == 0)
            {
                if (withOpenCafeSession)
                {
                    MessageBox.ShowWarning(AdditionalOperationsLocalResources.CafeSessionIsClosed);
                }
                return null;
            }

            return ViewManager.ChooseCashRegister(cashRegisters);
        }

        private void UpdateCafeSessions()
        {
            model.UpdateCafeSessionsProperties();
            model.UpdateOperationDayProperties();
        }

        private void Events_ShowPlugins(object sender, RoutedEventArgs e)
        {
            if (model.CanShowPluginsButton)
            {
                ViewManager.SelectPluginConfigPage();
            }
        }

        private void Events_ShowToolkit(object sender, RoutedEventArgs e)
        {
            if (model.CanExecuteEmergencyOperations)
            {
                new EmergencyOperationsController().ShowEmergencyOperations();
            }
        }

        private void Events_ExitToWindows(object sender, RoutedEventArgs e)
        {
            // As the terminal shutdown: refused while an upgrade is being prepared, then the
            // permission, and the application closes once the server has stopped.
            if (!MainControllerInstance.Instance.CheckAppClosingWhilePreparingToUpgrade())
            {
                return;
            }
            if (MessageBox.ShowCheckPermission(Permission.CAN_CLOSE_APPLICATION) == null)
            {
                return;
            }

            MainControllerInstance.Instance.TryStopServer(Application.Current.Shutdown);
        }

        private void Events_CreateNewDocument(object sender, RoutedEventArgs e)
        {
            // Creating documents is behind the documents licence module (the model's check).
            if (model.CanCreateDocuments)
            {
                ViewManager.ShowNewDocumentPopup();
            }
        }

        private void Events_ShowProcessedDocuments(object sender, RoutedEventArgs e)
        {
            if (model.IsViewDocumentsEnabled)
            {
                ViewManager.NavigateToDocuments();
            }
        }

        private void Events_ShowKitchenProductsScreen(object sender, RoutedEventArgs e)
        {
            if (model.CanViewKitchenDisplay && model.IsViewKitchenEnabled)
            {
                ViewManager.ShowKitchenProductsScreen(keepCurrentStateInHistory: true);
            }
        }

        private void Events_ShowProductStocksScreen(object sender, RoutedEventArgs e)
        {
            if (model.CanViewProductStocks && model.IsProductStockEnabled)
            {
                ViewManager.NavigateToProductStocks();
            }
        }

        private void Events_ShowCurrentCafeSessionOrdersScreen(object sender, RoutedEventArgs e)
        {
            // Behind its licence module (the model's check).
            if (model.CanViewCurrentCafeSessionOrders)
            {
                ViewManager.NaviateToCurrentCafeSessionOrdersScreen();
            }
        }

        private void Events_ShowReports(object sender, RoutedEventArgs e)
        {
            var cashRegister = ViewManager.ChooseCashRegister(Services.LocalDevices.CashRegisters.ToList());
            if (cashRegister != null)
            {
                ViewManager.NavigateToReports(cashRegister);
            }
        }

        private void Events_ShowCashRegistersInfo(object sender, RoutedEventArgs e)
        {
            // The model lists the registers only while several of them have an open session.
            if (model.ShowMultipleCashRegistersInfo)
            {
                ViewManager.ShowCashRegistersInfo(model.MultipleCashRegisters);
            }
        }

        private void Events_OpenCashSession(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(false);
            if (cashRegister != null)
            {
                ViewManager.TryToNavigateToCafeSessionOpen(cashRegister, goBackOnFinish: true);
            }
        }

        private void Events_CloseCashSession(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                ViewManager.TryToNavigateToCafeSessionClose(cashRegister);
            }
        }

        private void Events_PayInMoney(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                Controllers.GetPayInOutOperations().MakePayIn(Services.CafeSessions[cashRegister]);
            }
        }

        private void Events_PayOutMoney(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                Controllers.GetPayInOutOperations().MakePayOut(Services.CafeSessions[cashRegister]);
            }
        }

        private void Events_PrintXReport(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister == null)
            {
                return;
            }

            var report = ViewManager.ExecuteWithProgressBar(
                () => Services.Reports.GetAndExecuteXReport(false, cashRegister),
                ReportLocalResources.CreatingProgressText);
            PrintReport(report, cashRegister);
        }

        private void Events_PrintCafeSessionSummaryReport(object sender, RoutedEventArgs e)
        {
            // As the session closing prints it: not on a virtual register, behind its licence
            // module, and only where a section fiscalizes cheques before payment.
            var cashRegister = GetCashRegister(true);
            if (cashRegister == null || cashRegister.IsVirtual() || !Services.License.IsModulePresent(21096301) ||
                !Services.ServerEntities.GetAllNotDeleted<IRestaurantSection>(s => s.FiscalChequeBeforePayment).Any())
            {
                return;
            }

            var report = Services.Reports.GetCafeSessionClosingSummaryReport();
            report.CashRegister = cashRegister;
            report.LoadSettings();
            ViewManager.ExecuteWithProgressBar(report.Calculate, ReportLocalResources.CreatingProgressText);
            PrintReport(report, cashRegister);
        }

        /// <summary>
        /// An X report goes to the register (as a receipt on a virtual one), any other report to the
        /// report printer; a printed X report is told to the server.
        /// </summary>
        private static void PrintReport(IReport report, ICashRegister cashRegister)
        {
            var markup = report.GetMarkup();
            IReadOnlyCollection<AgentPostResult> results;
            if (report.Type != ReportType.XReport)
            {
                results = PrintManager.PrintReport(markup);
            }
            else if (cashRegister.IsVirtual())
            {
                results = PrintManager.PrintReceiptCheque(cashRegister, markup, false).Result;
            }
            else
            {
                var result = ViewManager.ExecuteWithProgressBar(
                    changeProgressBarMessage => Services.LocalDevices.PrintXReport(cashRegister, markup, CurrentUser, changeProgressBarMessage),
                    AdditionalOperationsLocalResources.PrintXReport, false);
                if (!result.Success)
                {
                    MessageBox.ShowError(result.Message);
                }
                results = new[] { result };
            }

            if (report.Type == ReportType.XReport && results.Any(r => r.Success))
            {
                Services.FrontEvents.FireXReportPrinted();
            }
        }

        private void Events_OpenCashDrawer(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                Controllers.GetRecalculate().OpenCashDrawer(Services.CafeSessions[cashRegister]);
            }
        }

        private void Events_CorrectionCheque(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister == null)
            {
                return;
            }

            // A register of fiscal format 1.1 or later takes the 1.1 correction, an older one the
            // 1.0 correction.
            if (cashRegister.IsOfdVersion11OrHigher)
            {
                ViewManager.NavigateToCorrectionCheque(cashRegister);
            }
            else
            {
                ViewManager.NavigateToCorrectionChequeFfd10(cashRegister);
            }
        }

        private void Events_OnShowReturnProducts(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                ViewManager.NavigateToReturnProducts(cashRegister, null);
            }
        }

        private void Events_ShowExpenseCheque(object sender, RoutedEventArgs e)
        {
            var cashRegister = GetCashRegister(true);
            if (cashRegister != null)
            {
                ViewManager.NavigateToReturnProducts(cashRegister, null, isBuyChequeMode: true);
            }
        }

        #region IKeyboardController

        public void HandleKeyPress(KeyEventArgs e)
        {
            // Escape locks the screen, as on the other screens.
            if (e.Key == Key.Escape)
            {
                Events.OnLockUI(null);
            }
        }

        #endregion
    }
}
