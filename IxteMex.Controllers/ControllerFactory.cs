/*
 * Builds the controllers behind the application's screens, popups and background operations. Every
 * Get method except GetCustomersOperations constructs a new controller from its arguments and
 * returns it without keeping a reference. A smaller set of controllers is owned by the factory and
 * kept in one shared list: the layout and customer-operations controllers made in the constructor,
 * anything given to AddStaticController, the controllers made by the Ensure methods and the
 * background delivery controllers. Dispose releases that list once, so owned controllers end with
 * the factory, and callers handle the lifetime of whatever a Get method returns. The Pbx,
 * TelephonyCallsHandlerController and CookedProducts properties stay null until their Ensure
 * methods have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Search;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware.CashRegisters;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Maintenance;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductStocks;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VoIP;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using IxteMex.Controllers.CurrentOrders;
using IxteMex.Controllers.DeliveryAuto;
using IxteMex.Controllers.DeliveryLogistics;
using IxteMex.Controllers.Hardware;
using IxteMex.Controllers.Hardware.CashRegisters;
using IxteMex.Controllers.BraratroCard51;
using IxteMex.Controllers.Interfaces.Settings;
using IxteMex.Controllers.Kitchen;
using IxteMex.Controllers.ProductAssemblyChart;
using IxteMex.Controllers.Combo;
using IxteMex.Controllers.EntryCard;
using IxteMex.Controllers.EntryCard.OldBraratroCard;
using IxteMex.Controllers.EntryCard.RmsAndBraratroCard5;
using IxteMex.Controllers.Maintenance;
using IxteMex.Controllers.Prepay;
using IxteMex.Controllers.PreliminaryOrders;
using IxteMex.Controllers.ProductStocks;
using IxteMex.Controllers.Egais;
using IxteMex.Controllers.Settings;
using IxteMex.Controllers.VoIP;
using IxteMex.Localization;
using IxteMex.Controllers;
using IxteMex.Controllers.Interfaces;
using IxteMex.Controllers.Interfaces.Kitchen;
using IxteMex.Controllers.Interfaces.VoIP;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Model;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Controllers.FrontStatus;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace IxteMex.Controllers
{
    /// <summary>
    /// The JetBrains annotation tells code analysis that the class counts as used even where
    /// nothing in code names it directly.
    /// </summary>
    [UsedImplicitly]
    internal sealed class ControllerFactory : IControllerFactory {
        /// <summary>
        /// Controllers added here are owned by the factory and disposed together when the factory
        /// is disposed; controllers returned by the Get methods are not added, so their callers
        /// must dispose them.
        /// </summary>
        readonly List<IDisposable> controllers = new List<IDisposable>();
        /// <summary>
        /// Only EnsureTapiControllerCreated reads this field, and only to test it against null; no
        /// property exposes the instance, and it is disposed through the shared list.
        /// </summary>
        ITapiController tapiController;
        /// <summary>
        /// Set once in the constructor and never reassigned. The same instance sits in the disposal
        /// list and is what GetCustomersOperations hands out.
        /// </summary>
        readonly ICustomerOperationsController customerOperationsController;
        IDisposable braratroCard51AdditionalOperationsController;
        /// <summary>
        /// Backing field for the CookingTimeModeNotifications property. It stays null until that
        /// property is first read.
        /// </summary>
        Controllers.Kitchen.CookingTimeModeNotifications cookingTimeModeNotifications;
        /// <summary>
        /// Only Dispose reads this flag. The Get, Ensure and Add methods do not check it, so they
        /// still build controllers after the factory has been disposed.
        /// </summary>
        bool disposed;
        /// <summary>
        /// Kept only so GetLoadingScreen can pass on the host's stopping token.
        /// </summary>
        readonly IHostApplicationLifetime applicationLifetime;

        /// <summary>
        /// The layout and customer-operations controllers are created once per factory and live
        /// until the factory is disposed.
        /// </summary>
        public ControllerFactory(IHostApplicationLifetime hostApplicationLifetime) {
            // Must be stored before any call to GetLoadingScreen, which reads it without a null
            // check.
            this.applicationLifetime = hostApplicationLifetime;
            // The Layout model is read from ModelFactoryBase.Instance once, while the factory is
            // being built. Because this is the first entry in the list, it is the first controller
            // disposed.
            this.AddStaticController(new LayoutController(ModelFactoryBase.Instance.Layout));
            // The same instance is kept in a field so GetCustomersOperations can return the shared
            // controller instead of building a new one.
            this.AddStaticController(this.customerOperationsController = new CustomerOperationsController());
        }

        /// <summary>
        /// Repeated calls do nothing. Owned controllers are disposed in the order they were added:
        /// the layout and customer operations controllers first, then the background ones.
        /// </summary>
        public void Dispose() {
            // A second call returns here, so the list is not walked again.
            if (this.disposed) return;
            // The flag is set before any controller is disposed, so a Dispose call that comes back
            // in during that work returns at once.
            this.disposed = true;
            this.controllers.DisposeItemsAndClear();
        }

        /// <summary>
        /// Returned as IKeyboardController rather than IDisposable. The caller keeps and disposes
        /// the instance; the factory holds no reference to it.
        /// </summary>
        public IKeyboardController GetAdditionalOperations(IAdditionalOperationsModel model) {
            return new AdditionalOperationsController(model);
        }

        /// <summary>
        /// The input stream is handed to the controller unchanged; the factory does not subscribe
        /// to it.
        /// </summary>
        public IDisposable GetWaitersDebts(IWaiterDebtModel model, IInputObservable inputEvents)
        {
            return new WaiterDebtController(model, inputEvents);
        }

        public IUserOperationController GetUserOperation() {
            // No arguments are needed, and each call yields a separate instance.
            return new UserOperationController();
        }

        /// <summary>
        /// isWaiterDebt and limitSum are passed on as given. A null limitSum reaches the controller
        /// as null, and the factory compares it with nothing.
        /// </summary>
        public IDisposable GetPayInOut(IPayInOutModel model, IPopup popup, bool isWaiterDebt, decimal? limitSum) {
            return new PayInOutController(model, popup, isWaiterDebt, limitSum);
        }

        public IOrderEditController GetOrderEdit(IMenuModel menu, IOrderModel order, IProductSearchModel productSearch,
            ILockedObjectsToken token, IInputObservable inputEvents) {
            // The lock token is only passed through; the factory neither takes nor releases locks.
            // GetDeliveryOrderEdit builds this same controller type with a delivery model in the
            // order position.
            return new OrderEditController(menu, order, productSearch, token, inputEvents);
        }

        public IDisposable GetDocumentEdit(IDocumentEditModel document, IInputObservable inputEvents,
            ILockedObjectsToken token)
        {
            // Note the argument order: inputEvents comes before the token here, unlike
            // GetOrderEdit, where the token is passed first.
            return new DocumentEditController(document, inputEvents, token);
        }

        public IDocumentOperationsController GetDocumentOperations()
        {
            // A parameterless operations controller; each call creates a separate instance.
            return new DocumentOperationsController();
        }

        /// <summary>
        /// The observe controller is optional; it comes from GetCurrentTerminalOrderStornoObserve
        /// and is given the id of the closed order to watch.
        /// </summary>
        public IDisposable GetClosedOrderDetails(IClosedOrderDetailsViewModel model, ILockedObjectsToken token, IClosedOrderRemovingObserveController removingObserveController = null)
        {
            // When removingObserveController is left out, null reaches the controller, and no
            // observer is attached.
            return new ClosedOrderDetailsController(model, token, removingObserveController);
        }

        /// <summary>
        /// An overload for a delivery that carries a closed order. It builds the same controller
        /// type, with the same optional observer.
        /// </summary>
        public IDisposable GetClosedOrderDetails(IDeliveryWithClosedOrder model, ILockedObjectsToken token, IClosedOrderRemovingObserveController removingObserveController = null)
        {
            return new ClosedOrderDetailsController(model, token, removingObserveController);
        }

        public IDisposable GetOrderItemsRemovalTypeChoose(IRemovalTypeChooseModel removalTypeChooseModel, IPopup popup) {
            // The removal-type model and the popup go to the controller in the same order they
            // arrive.
            return new RemovalTypeChooseController(removalTypeChooseModel, popup);
        }

        public IDisposable GetOrderCancelCauseChoose(ICancelCauseChooseModel model, IPopup popup) {
            // The model and the popup are passed through as given. The factory does not check
            // either one for null.
            return new CancelCauseChooseController(model, popup);
        }

        public IDisposable GetOrderItemsWriteoffTypeChoose(IWriteoffTypeChooseModel writeoffTypeChooseModel, string title, Func<IUser, bool> condition, IPopup popup)
        {
            // The condition delegate is not called here; it is handed to the controller together
            // with the title.
            return new WriteoffTypeChooseController(writeoffTypeChooseModel, title, condition, popup);
        }

        public IDisposable GetTables()
        {
            // Takes no model; anything the controller needs comes from outside this factory.
            return new TablesController();
        }

        public IDisposable GetOrdersBySection()
        {
            // Like GetTables, this has no arguments and returns a new IDisposable on each call.
            return new OrdersBySectionController();
        }

        public IKeyboardController GetTablesNavigation()
        {
            // Returned as IKeyboardController, which sets it apart from GetTables even though both
            // take no arguments.
            return new TablesNavigationController();
        }

        public IDisposable GetAllWaiterOrders(IAllWaiterOrdersModel model, IPopup popup) {
            // The model and the popup go to the constructor in the order they arrive.
            return new AllWaiterOrdersController(model, popup);
        }

        public IGroupModifierEditorController GetGroupModifierEditor(IOrderItemGroupModifierProxy model,
            IBarcodeProductSearchController barcodeProductSearchController, IPopup popup) {
            // The barcode search controller argument is of the type returned by
            // GetBarcodeProductSearch. It is passed through, and may be null, because nothing here
            // checks it.
            return new GroupModifierEditorController(model, barcodeProductSearchController, popup);
        }

        public IDisposable GetDateNumpad(IDateNumpadModel model, IPopup popup) {
            // Date entry on a numpad. The model and the popup are handed over unchanged.
            return new DateNumpadController(model, popup);
        }

        public IDisposable GetGenericNumpad(IGenericNumpadModel model, IPopup popup) {
            // GetGuestNumpad takes the same IGenericNumpadModel type but builds a different
            // controller class.
            return new GenericNumpadController(model, popup);
        }

        public IDisposable GetOrderMoveOperationsPopup(IPopup popup, IOrderModel order, ILockedObjectsToken token) {
            // Unlike GetOrderTableSelection, this overload also takes a lock token and forwards
            // it.
            return new OrderMoveOperationsPopupController(popup, order, token);
        }

        public IDisposable GetOrderTableSelection(IPopup popup, IOrderModel order) {
            // No lock token is taken here. Only the popup and the order reach the controller.
            return new OrderTableSelectionController(popup, order);
        }

        public IDisposable GetTableSelection(
            IPopup popup,
            ISectionSchemaModel model,
            IEnumerable<ITableModel> preselectedTables)
        {
            // The preselected tables are forwarded as an IEnumerable; the factory does not
            // enumerate or copy them.
            return new TableSelectionController(popup, model, preselectedTables);
        }

        public IUserPersonalPageController GetUserPersonalPage(IPersonalInformationModel model, Action onRefresh) {
            // The onRefresh callback is not invoked here; the controller receives it unchanged.
            return new UserPersonalPageController(model, onRefresh);
        }

        public IOpenCafeSessionController GetOpenCafeSession(IOpenCafeSessionWizardModel model, bool isActiveVerifyAttendances) {
            // isActiveVerifyAttendances is forwarded unchanged, just as in GetCloseCafeSession.
            return new OpenCafeSessionController(model, isActiveVerifyAttendances);
        }

        public ICafeSessionController GetCloseCafeSession(ICloseCafeSessionModel closeCafeSessionModel,
            ForceCloseCafeSessionMode forceCloseSessionStep, bool isActiveVerifyAttendances) {
            // The force-close mode and the attendance flag reach the constructor in that order
            // after the model.
            return new CloseCafeSessionController(closeCafeSessionModel, forceCloseSessionStep, isActiveVerifyAttendances);
        }

        public IDisposable GetAttendancesEdit(IEmployeeModel employee) {
            // Only the employee model is needed. The operational-day variant below also takes a
            // popup and the wizard model.
            return new AttendancesEditController(employee);
        }

        public IDisposable GetOperationalDayWizardAttendancesEdit(IPopup popup, IOperationalDayWizardModel wizardModel, IEmployeeModel employee) {
            // The popup comes first here, then the wizard model, then the employee; this differs
            // from GetAttendancesEdit.
            return new OperationalDayWizardAttendancesEditController(popup, wizardModel, employee);
        }

        public IAttendancesViewOperationsController GetAttendancesViewOperations(IEmployeesAttendancesModel employeesAttendances) {
            // This method and GetAttendancesView take the same attendances model but build two
            // separate controller classes.
            return new AttendancesViewOperationsController(employeesAttendances);
        }

        public IAttendancesViewController GetAttendancesView(IEmployeesAttendancesModel employeesAttendances) {
            // Each call builds a new view controller, even when it is given the same attendances
            // model as an earlier call.
            return new AttendancesViewController(employeesAttendances);
        }

        public IDisposable GetAttendanceEdit(IAttendanceEditModel model, IPopup popup) {
            // Edits a single attendance inside a popup; the arguments are not checked.
            return new AttendanceEditController(model, popup);
        }

        public IDisposable GetDateTimeEdit(IDateTimeEditModel model, IPopup control) {
            // The first lambda builds the result from the confirmed model value; the second builds
            // the result returned when the edit is cancelled.
            return new DateTimeEditController<IDateTimeEditModel, DateTimeEditDialogResult>(model, control, m => new DateTimeEditDialogResult(m.Result), () => new DateTimeEditDialogResult(DateTimeEditDialogResultType.Cancel));
        }

        public IDisposable GetDeliveryDateTimeEdit(IDeliveryIntervalsDateTimeEditModel model, IPopup control)
        {
            // Besides the chosen date and time, the result keeps the model's self-service flag; a
            // cancel returns only the cancelled result type.
            return new DateTimeEditController<IDeliveryIntervalsDateTimeEditModel, DeliveryDateTimeEditDialogResult>(model, control, m => new DeliveryDateTimeEditDialogResult(m.Result, m.IsSelfService), () => new DeliveryDateTimeEditDialogResult(DateTimeEditDialogResultType.Cancel));
        }

        public IDisposable GetTimeSpanEdit(ITimeSpanEditModel model, IPopup popup) {
            // Time-span editing uses its own controller class, not the generic
            // DateTimeEditController used by the two methods above.
            return new TimeSpanEditController(model, popup);
        }

        public ISubstitutionCardController GetSubstitutionCard(ISubstitutionCardModel model,
            IInputObservable inputEvents) {
            // Returned as ISubstitutionCardController, so the caller can reach members beyond
            // IDisposable.
            return new SubstitutionCardController(model, inputEvents);
        }

        public IDisposable GetPrepayPopup(IPrepayModel prepayModel, ICashRegister cashRegister, IPopup popup,
            ILockedObjectsToken token) {
            // The cash register is the second argument here. GetPreliminaryPaymentPopup takes it
            // last, so callers must follow each method's order.
            return new PrepayPopupController(prepayModel, cashRegister, popup, token);
        }

        public IDisposable GetPayOnWaiter(IPrepayModelBase model, IPopup popup, ILockedObjectsToken token) {
            // Takes the base prepay model type and no cash register, unlike GetPrepayPopup.
            return new PayOnWaiterPopupController(model, popup, token);
        }

        public IDisposable GetPreliminaryPaymentPopup(IPreliminaryPaymentModel model, IPopup popup, ILockedObjectsToken token, ICashRegister cashRegister)
        {
            // The argument order is model, popup, token, cash register, and the constructor
            // receives them in that same order.
            return new PreliminaryPaymentPopupController(model, popup, token, cashRegister);
        }

        public IDisposable GetDonationPopup(IDonationModel donationModel, ICashRegister cashRegister, IPopup popup,
            ILockedObjectsToken token) {
            // Mirrors GetPrepayPopup: model, cash register, popup, token.
            return new DonationPopupController(donationModel, cashRegister, popup, token);
        }

        public IDisposable GetDiscountsPopup(IDiscountsEditModel model, IInputObservable inputEvents, IPopup popup,
            ILockedObjectsToken token) {
            // The input stream is placed between the model and the popup, and the token comes
            // last.
            return new DiscountsPopupController(model, inputEvents, popup, token);
        }

        public IReservesScreenController GetReservesScreen(ISelectedDateReservesModel model) {
            // Works on the reserves model for one selected date, as the parameter type shows.
            return new ReservesScreenController(model);
        }

        public IReserveEditController GetReserveEdit(IReserveModel model, ILockedObjectsToken token) {
            // The reserve model and its lock token are passed on together.
            return new ReserveEditController(model, token);
        }

        public IDisposable GetReservesSectionSchema(IPopup popup, IReservesSectionSchemaModel model,
            IEnumerable<ITableModel> preselectedTables) {
            // The popup comes first here, as in GetTableSelection, and the preselected tables
            // last.
            return new ReservesSectionSchemaController(popup, model, preselectedTables);
        }

        public IDisposable GetAmountEdit(IAmountEditModel model, IPopup popup) {
            // The model and the popup are forwarded in the order they arrive.
            return new AmountEditController(model, popup);
        }

        public IDisposable GetInventoryItemAmountEdit(IInventoryItemAmountEditModel model, IPopup popup) {
            // An inventory-specific variant with its own model interface and controller class.
            return new InventoryItemAmountEditController(model, popup);
        }

        public ICompoundOrderItemEditController GetCompoundOrderItemEdit(Either<ICompoundOrderItem, CompoundItemCreateParams> args, IProductTreeFilter productFilter,
            IBaseOrder order, IPopup popup, ComboGroupResrictions comboGroupResrictions = null)
        {
            // args is an Either holding an existing compound item or creation parameters, and it
            // is passed through without being inspected. comboGroupResrictions defaults to null
            // when omitted.
            return new CompoundOrderItemEditController(args, productFilter, order, popup, comboGroupResrictions);
        }

        public IComboEditController GetComboEdit(BaseComboInputParams args, IProductTreeFilter productFilter,
            IPopup popup) {
            // Takes BaseComboInputParams and no order, unlike GetCompoundOrderItemEdit.
            return new ComboEditController(args, productFilter, popup);
        }

        public IDisposable GetComboSimpleProductEdit(IComboSimpleProductEditModel model) {
            // Needs no popup; only the combo simple-product model is given.
            return new ComboSimpleProductItemController(model);
        }

        public IDisposable GetTimePayServiceTimeLimitEdit(ITimePayServiceTimeLimitEditModel model, IPopup popup) {
            // The time-limit model and the popup are forwarded unchanged.
            return new TimePayServiceTimeLimitEditController(model, popup);
        }

        public IKeyboardController GetChooser<TObj>(IPopup popup, IChooserModel<TObj> model) {
            // TObj has no constraint here, whereas GetChooserScreenWithSearch requires a reference
            // type.
            return new ChooserController<TObj>(popup, model);
        }

        public IKeyboardController GetButtons(IPopup popup, IButtonsModel model, Action<System.Windows.Controls.Primitives.ButtonBase> clickAction) {
            // The click action is stored by the controller and not called by the factory. The
            // button type comes from WPF's System.Windows.Controls.Primitives.
            return new ButtonsController(popup, model, clickAction);
        }

        public IKeyboardController GetMultipleChooser<TObj>(IPopup popup, IMultipleChooserModel<TObj> model) {
            // This is the multiple-selection counterpart of GetChooser, and it also leaves TObj
            // unconstrained.
            return new MultipleChooserController<TObj>(popup, model);
        }

        public IKeyboardController GetQuantityChanger(IPopup popup, IQuantityChangerModel model) {
            // The popup comes before the model, as in the chooser methods.
            return new QuantityChangerController(popup,model);
        }

        public IDisposable GetPriceListDocumentChooser(IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons.IChooserModel<IBasePriceListDocument> chooserModel, IPopup popup)
        {
            // The model type is written with its full namespace; it is the Buttons IChooserModel,
            // specialised to price-list documents.
            return new PriceListDocumentChooserController(chooserModel, popup);
        }

        /// <summary>
        /// The search type defaults to all customers when none is given.
        /// </summary>
        public IStringSearchController GetAsyncStringSearch<TSource, TResult>(
            IStringSearchModel<TSource, TResult> model,
            IPopup popup,
            SearchCustomersType searchCustomersType = SearchCustomersType.All) where TResult : StringSearchModel<TSource>
        {
            // searchCustomersType is the only extra setting, and the model and the popup come
            // first.
            return new AsyncStringSearchController<TSource, TResult>(model, popup, searchCustomersType);
        }

        public IStringSearchController GetAsyncExternalAddressSearch<TSource, TResult>(
            IStringSearchModel<TSource, TResult> model, IPopup popup) where TResult : StringSearchModel<TSource>
        {
            // Builds AsyncLine1SearchController and takes no search-type argument, unlike
            // GetAsyncStringSearch.
            return new AsyncLine1SearchController<TSource, TResult>(model, popup);
        }

        public IStringSearchController GetSyncStringSearch<TSource, TResult>(
            IStringSearchModel<TSource, TResult> model,
            IPopup popup) where TResult : StringSearchModel<TSource>
        {
            // The synchronous counterpart; it shares the generic constraint that TResult derives
            // from StringSearchModel<TSource>.
            return new SyncStringSearchController<TSource, TResult>(model, popup);
        }

        public IKeyboardController GetMultiPropertyEdit(IPopup popup, IStringListEditModel model,
            Func<string, bool> validator, Func<string, string> normalizator)
        {
            // The validator and the normalizer delegates are only passed on; neither one runs
            // here.
            return new MultiPropertyEditController(popup, model, validator, normalizator);
        }

        public IDisposable GetSettingsWizard(ISettingsWizardModel model) {
            // Only the wizard model is needed, and the controller is returned as IDisposable.
            return new SettingsWizardController(model);
        }

        public ITimeIntervalStepController GetTimeIntervalStep(ITimeIntervalSettingsStepModel model) {
            // Returned as ITimeIntervalStepController, a narrower type than the IStepController
            // returned by GetStep.
            return new TimeIntervalStepController(model);
        }

        public IStepController GetStep<TModel>(TModel model) where TModel : ISettingsStepModelBase {
            // TModel must implement ISettingsStepModelBase. The generic type is kept in the
            // controller's closed type StepController<TModel>.
            return new StepController<TModel>(model);
        }

        public IDisposable GetCustomReportSettingsWizard(IPopup control) {
            // Takes only the popup, which is passed to the constructor as its single argument.
            return new CustomReportSettingsWizardController(control);
        }

        /// <summary>
        /// Passing null means no barcode product search controller is attached to the order
        /// operations.
        /// </summary>
        public IOrderOperationsController GetOrderOperations() {
            return new OrderOperationsController(null);
        }

        public IOrderOperationsController GetOrderOperations(IBarcodeProductSearchController barcodeProductSearchController) {
            // The given search controller goes straight to the constructor, and it can be null.
            return new OrderOperationsController(barcodeProductSearchController);
        }

        public IOrderMoveOperationsController GetOrderMoveOperations() {
            // A parameterless operations controller; each call creates a new one.
            return new OrderMoveOperationsController();
        }

        public IPrepayOperationsController GetPrepayOperations() {
            // Like the other operations getters, it holds no state in the factory.
            return new PrepayOperationsController();
        }

        public IDonationOperationsController GetDonationOperations() {
            // Each call builds a new DonationOperationsController.
            return new DonationOperationsController();
        }

        public IReservesOperationsController GetReservesOperations() {
            // Takes no arguments and returns a new instance on every call.
            return new ReservesOperationsController();
        }

        public ISystemOperationsController GetSystemOperations() {
            // A parameterless system-operations controller.
            return new SystemOperationsController();
        }
        
        public IDisposable GetGuestAuthorization(IInputObservable inputEvents) {
            // The input stream is the only dependency passed in.
            return new GuestAuthorizationController(inputEvents);
        }

        public IDisposable GetCurrentOpenOrders(ICurrentOpenOrdersModel model) {
            // Each current-orders list has its own model type and controller class; this one is
            // for open orders.
            return new CurrentOpenOrdersController(model);
        }

        public IDisposable GetCurrentClosedOrders(ICurrentClosedOrdersModel model) {
            // The counterpart for closed orders, built the same way from its own model interface.
            return new CurrentClosedOrdersController(model);
        }

        public IDisposable GetCurrentPreliminaryOrders(ICurrentPreliminaryOrdersModel model)
        {
            // Built from the preliminary-orders model, which is passed unchanged.
            return new CurrentPreliminaryOrdersController(model);
        }

        public IDisposable GetCurrentDocuments(ICurrentDocumentsModel model)
        {
            // Built from the documents model, which is passed unchanged.
            return new CurrentDocumentsController(model);
        }

        public IDisposable GetCurrentCafeSessionOrders()
        {
            // Takes no model; the controller is built with no arguments.
            return new CurrentCafeSessionOrdersScreenController();
        }

        public IDisposable GetCurrentCafeSessionOrderDetails() {
            // Also parameterless; it is returned as IDisposable.
            return new CurrentCafeSessionOrderDetailsController();
        }

        public IDisposable GetCardBoundOrderSearch()
        {
            // The search controller is constructed with no input stream, unlike
            // GetCommonCardBoundOrderSearch.
            return new ClientCardBoundOrderSearchController();
        }

        public IDisposable GetOrderToClientCardBinding(IOrderModel order, ILockedObjectsToken token)
        {
            // The order and the lock token are forwarded together.
            return new OrderToClientCardBindingController(order, token);
        }

        public IDisposable GetClientCardInput(IClientCardInputModel clientCardInputModel, IPopup popup)
        {
            // The card input model and the popup reach the constructor in the same order.
            return new ClientCardInputController(clientCardInputModel, popup);
        }

        public IDisposable GetOpenOrderSelect(IOpenOrderSelectModel openOrderSelectModel, IPopup popup)
        {
            // Forwards the open-order select model and the popup.
            return new OpenOrderSelectController(openOrderSelectModel, popup);
        }

        /// <summary>
        /// Возвращает контроллер авторизации гостя по карте braratroCard5
        /// в рамках созданной сущности 'платная карта'
        /// </summary>
        public IDisposable GetEntryCardGuestAuthorization(IInputObservable inputEvents)
        {
            // Takes only the input stream and passes it to the controller.
            return new EntryCardGuestAuthorizationController(inputEvents);
        }

        public IDisposable GetEntryCardBoundOrderSearch()
        {
            // The class built here has no Controller suffix, but it is still returned as
            // IDisposable and owned by the caller.
            return new EntryCardBoundOrderSearch();
        }

        public IDisposable GetCommonCardBoundOrderSearch(IInputObservable inputEvents)
        {
            // Unlike GetCardBoundOrderSearch, this one receives the input stream.
            return new CommonCardBoundOrderSearchController(inputEvents);
        }

        public IDisposable GetNewDocumentCreation(INewDocumentCreationModel model, IPopup popup)
        {
            // The creation model and the popup are passed through.
            return new NewDocumentCreationController(model, popup);
        }

        public IDisposable GetProcessedDocument(IDocumentModel document)
        {
            // Only the document model is needed.
            return new ProcessedDocumentController(document);
        }

        public IDeliveryEditController GetDeliveryEdit(IDeliveryModel delivery, ILockedObjectsToken token)
        {
            // Returned as IDeliveryEditController, with the lock token forwarded.
            return new DeliveryEditController(delivery, token);
        }

        /// <summary>
        /// Uses the same order edit controller as regular orders, with the delivery model given as
        /// the order.
        /// </summary>
        public IKeyboardController GetDeliveryOrderEdit(IMenuModel menu, IDeliveryModel deliveryModel, IProductSearchModel productSearch, ILockedObjectsToken token, IInputObservable inputEvents)
        {
            return new OrderEditController(menu, deliveryModel, productSearch, token, inputEvents);
        }

        public IDeliveriesScreenController GetDeliveriesList(IDeliveriesListModel model)
        {
            // Returned as IDeliveriesScreenController, so the caller can use members beyond
            // disposal.
            return new DeliveriesScreenController(model);
        }

        
        public IDeliveryOrderTypeChooserController GetDeliveryOrderTypeChooser(IDeliveryOrderTypeChooserModel model)
        {
            // Forwards the chooser model unchanged.
            return new DeliveryOrderTypeChooserController(model);
        }

        public IDisposable GetWaitingToCourierDeliveriesList(ILoginModel loginModel)
        {
            // The courier list is built from the login model alone; the method name and the
            // controller class name differ.
            return new CourierDeliveriesScreenController(loginModel);
        }

        public IDeliveryOperationsController GetDeliveryOperations()
        {
            // Parameterless; a new operations controller on each call.
            return new DeliveryOperationsController();
        }

        public IWaiterOperationsController GetWaiterOperations() {
            // Parameterless; a new operations controller on each call.
            return new WaiterOperationsController();
        }

        public IDisposable GetReports(IReportsModel model) {
            // Only the reports model is forwarded.
            return new ReportsController(model);
        }

        public IDisposable GetFrontStatus(IFrontStatus frontStatus, IPopup popup) {
            // The front status object and the popup are forwarded in that order.
            return new FrontStatusController(frontStatus, popup);
        }

        public IDisposable GetBraratroCard51Auth(IBraratroCard51AuthModel model, IPopup popup, IInputObservable inputEvents) {
            // The model, the popup and the input stream reach the constructor in the same order.
            return new BraratroCard51AuthController(model, popup, inputEvents);
        }

        public IDisposable GetBraratroCard5CertificateAuth(IBraratroCardCertificateAuthModel model, IPopup popup, IInputObservable inputEvents) {
            // The certificate variant takes the same three kinds of arguments as
            // GetBraratroCard51Auth, but a different model interface.
            return new BraratroCardCertificateAuthController(model, popup, inputEvents);
        }

        public IDisposable GetBraratroCard51AuthByPhoto(IBraratroCard51AuthByPhotoModel model, IPopup popup) {
            // Photo authorization needs no input stream, only the model and the popup.
            return new BraratroCard51AuthByPhotoController(model, popup);
        }

        public IDisposable GetBraratroCard51Payment(IBraratroCard51PaymentModel model, IPopup popup) {
            // Only the model and the popup are forwarded.
            return new BraratroCard51PaymentController(model, popup);
        }

        public IDisposable GetBraratroCard5CertificateActivation(IBraratroCard5CertificateActivationModel model, IPopup popup, IInputObservable inputEvents) {
            // Takes an input stream, like the other certificate methods.
            return new BraratroCard5CertificateActivationController(model, popup, inputEvents);
        }
        
        public IDisposable GetBraratroCard5Verification(IBraratroCard5VerificationModel model, IPopup popup) {
            // Only the verification model and the popup are forwarded.
            return new BraratroCard5VerificationController(model, popup);
        }
        
        public IDisposable GetBraratroCard5BindCertificate(IDigitStringValueInputModel model, IPopup popup, IInputObservable inputEvents) {
            // Uses the generic digit-string input model instead of a dedicated model type.
            return new BraratroCard5BindCertificateController(model, popup, inputEvents);
        }
        
        public IDisposable GetBarcodeEdit(IBarcodeModel barcodeModel, IInputObservable inputEvents) {
            // The barcode model and the input stream are passed through.
            return new BarcodeEditController(barcodeModel, inputEvents);
        }

        /// <summary>
        /// The factory takes ownership: the controller is disposed along with the factory, so the
        /// caller must not dispose it too.
        /// </summary>
        public void AddStaticController(IDisposable controller) {
            // The constructor uses this method for its two controllers. The Ensure methods and
            // CreateBackgroundDeliveryControllers add to the same list directly.
            this.controllers.Add(controller);
        }

        public IKeyboardController GetLogin(ILoginModel model, IInputObservable inputEvents) {
            // Returned as IKeyboardController and owned by the caller, not the factory.
            return new LoginController(model, inputEvents);
        }

        public IDisposable GetEmergencyCloseCafeSession(IEmergencyCloseCafeSessionModel model)
        {
            // Only the emergency-close model is forwarded.
            return new EmergencyCloseCafeSessionController(model);
        }

        public IPayInOutOperationsController GetPayInOutOperations()
        {
            // Parameterless; a new operations controller on each call.
            return new PayInOutOperationsController();
        }

        public IDisposable GetCustomerHostEdit(ICustomerBaseInfoModel customer)
        {
            // Takes the customer's base-info model, with no popup.
            return new CustomerHostEditController(customer);
        }

        public IDisposable GetCustomerAdditionalInfoEdit(ICustomerAdditionalInfoModel customer)
        {
            // This method and GetCustomerHostEdit each edit a different part of the customer,
            // through separate model interfaces.
            return new CustomerAdditionalInfoEditController(customer);
        }

        /// <summary>
        /// If no filtered list is given, null is passed through to the navigation call that shows
        /// each closed order.
        /// </summary>
        public IDisposable GetClosedOrdersNavigation(IReadOnlyObservableCollection<IClosedOrderBaseModel> filteredOrdersNavigation = null)
        {
            // The lambda is the action run for each order reached. It captures
            // filteredOrdersNavigation, and both false arguments are fixed for every navigation
            // made through this controller.
            return new NavigationBetweenPrevNextItemsController<IClosedOrderBaseModel>(
                    o => Core.Controller.ViewManager.NavigateToClosedOrderDetails(o, false, false, filteredOrdersNavigation));
        }

        public IDisposable GetFastFoodOrdersNavigation()
        {
            // The fast-food variant has no filtered list, and it navigates to the fast-food order
            // edit screen for each order reached.
            return new NavigationBetweenPrevNextItemsController<IOpenedOrderInfoModel>(
                     o => Core.Controller.ViewManager.NavigateToOrderEditFastFood(o));
        }

        public IClosedOrderRemovingObserveController GetCurrentTerminalOrderStornoObserve(Guid closedOrderIdToObserve)
        {
            // The guid is the only input, and GetClosedOrderDetails can take the result as its
            // observer.
            return new ClosedOrderRemovingObserveController(closedOrderIdToObserve);
        }

        public IDisposable GetFastMenu(IFastMenuModel menu)
        {
            // Only the fast menu model is forwarded.
            return new FastMenuController(menu);
        }

        public IDisposable GetDynamicRegion(IDynamicRegionModel model)
        {
            // Only the dynamic region model is forwarded.
            return new DynamicRegionController(model);
        }

        public IDisposable GetStopListEditController(IInputObservable inputEvents)
        {
            // The method name ends in Controller, yet it returns a new instance like the other Get
            // methods.
            return new StopListEditController(inputEvents);
        }

        public IKeyboardController GetPermissions(IPermissionsModel model, IPopup popup, IInputObservable inputEvents)
        {
            // Returned as IKeyboardController, with the model, popup and input stream forwarded.
            return new PermissionsController(model, popup, inputEvents);
        }

        public ILoginOperationsController GetLoginOperations()
        {
            // Parameterless; a new login-operations controller on each call.
            return new LoginOperationsController();
        }

        public IDisposable GetPastOrdersScreen(IPastOrdersModel pastOrdersModel, IPopup popup)
        {
            // The past-orders model and the popup are forwarded.
            return new PastOrdersScreenController(pastOrdersModel, popup);
        }

        public IPastOrdersOperationsController GetPastOrdersOperationsController()
        {
            // Parameterless; a new operations controller on each call.
            return new PastOrdersOperationsController();
        }

        public IKeyboardController GetProductSearch(IProductSearchModel model, IInputObservable inputEvents, IPopup popup)
        {
            // The overload with a popup builds ProductSearchPopupController and returns it as
            // IKeyboardController.
            return new ProductSearchPopupController(model, inputEvents, popup);
        }


        public IDisposable GetProductSearch(IProductSearchModel model, IInputObservable inputEvents)
        {
            // The overload without a popup builds ProductSearchController instead, and returns it
            // as IDisposable.
            return new ProductSearchController(model, inputEvents);
        }

        public IDisposable GetStopListProductAmountEdit(IPopup popup) {
            // Takes only the popup.
            return new StopListProductAmountEditController(popup);
        }

        public IDisposable GetInputDiscountCardNumber(IPopup popup, EventHandler<MultiCardRolledEventArgs> eventHandler,IInputObservable inputEvents)
        {
            // The event handler is given to the controller and is not subscribed here.
            return new InputDiscountCardNumberController(popup, eventHandler, inputEvents);
        }

        public IDisposable GetPrintDeliveryStickersForRegularOrder(IPopup popup, IOrderModel order, ICookingOrderItem orderItem, int stickerNumber, int count) {
            // stickerNumber and count are passed on as given; the factory does no range check on
            // either one.
            return new PrintDeliveryStickersController(popup, order, orderItem, stickerNumber, count);
        }

        public IKeyboardController GetKitchenFutureOrdersItems(IPopup popup) {
            // Takes only the popup and returns an IKeyboardController.
            return new KitchenFutureOrdersItemsController(popup);
        }

        public IKeyboardController GetKitchenProductActions(IPopup popup, 
            IKitchenProductActionModel productActionModel,
            IKitchenScreenController kitchenScreenController) {
            // The screen controller argument has the type returned by GetKitchenProductsByColumns,
            // ByProducts and ByStatus.
            return new KitchenProductActionsController(popup, productActionModel, kitchenScreenController);
        }

        public IKeyboardController GetKitchenProductsFilterEdit(IPopup popup, IKitchenProductsFilterEditModel filterEditModel,
            IAllKitchenProductsModel allKitchenProductsModel) {
                // The filter edit model and the model of all kitchen products are forwarded after
                // the popup.
                return new KitchenProductsFilterEditController(popup, filterEditModel, allKitchenProductsModel);
        }

        public IKitchenScreenController GetKitchenProductsByColumns(
            IKitchenProductsByColumnsModel productsByColumnModel) {
                // One of three kitchen screen layouts; all three return IKitchenScreenController.
                return new KitchenProductsByColumnsController(productsByColumnModel);
        }

        public IKitchenScreenController GetKitchenProductsByProducts(IKitchenProductsByProductsModel productsByProductsModel) {
            // Groups by product and shares the IKitchenScreenController return type.
            return new KitchenProductsByProductsController(productsByProductsModel);
        }

        public IKitchenScreenController GetKitchenProductsByStatus(IKitchenProductsByStatusModel productsByStatusModel) {
            // Groups by status and shares the IKitchenScreenController return type.
            return new KitchenProductsByStatusController(productsByStatusModel);
        }

        public IDisposable GetKitchenBeepNotification(IAllKitchenProductsModel allKitchenProductsModel) {
            // Built from the all-products model, the same type that GetKitchenProductsFilterEdit
            // takes.
            return new KitchenBeepNotificationController(allKitchenProductsModel);
        }

        public IKeyboardController GetKitchenServesNavigation(
            IKitchenProductsByColumnsModel model,
            IKitchenScreenController kitchenScreenController) {
            // Navigation for the columns layout; it pairs its model with the screen controller.
            return new ServesNavigationController(model, kitchenScreenController);
        }

        public IKeyboardController GetKitchenOrdersNavigation(
            IKitchenProductsByColumnsModel model,
            IKitchenScreenController kitchenScreenController) {
            // Also navigates the columns model, and builds a different navigation controller.
            return new OrdersNavigationController(model, kitchenScreenController);
        }

        public IKeyboardController GetKitchenProductsNavigation(
            IKitchenProductsByProductsModel model,
            IKitchenScreenController kitchenScreenController) {
            // Navigation for the products layout.
            return new ProductsNavigationController(model, kitchenScreenController);
        }

        public IKeyboardController GetKitchenProductsByStatusNavigation(IKitchenProductsByStatusModel model,
            IKitchenScreenController kitchenScreenController) {
            // Navigation for the status layout.
            return new KitchenProductsByStatusNavigationController(model, kitchenScreenController);
        }

        public IKitchenStatusOperationsController GetKitchenStatusOperations() {
            // Parameterless; a new kitchen status operations controller on each call.
            return new KitchenStatusOperationsController();
        }

        public IProductAssemblyChartOperationsController GetProductAssemblyChartOperations() {
            // Parameterless; a new operations controller on each call.
            return new ProductAssemblyChartOperationsController();
        }

        public IDisposable GetProductAssemblyChart(IProductPriceProvider productPriceProvider) {
            // The price provider is the only dependency passed in.
            return new ProductAssemblyChartController(productPriceProvider);
        }

        public IKeyboardController GetAssemblyChartDetailsController(IPopup popup,
            IContainingProductAssemblyChartsModel productAssemblyChartsModel) {
            // Returned as IKeyboardController, with the popup first.
            return new AssemblyChartDetailsController(popup, productAssemblyChartsModel);
        }

        /// <summary>
        /// Created lazily on first access and then reused. It is not added to the disposal list,
        /// and the lazy set has no lock, so two threads reading it at once could each create an
        /// instance.
        /// </summary>
        public Controllers.Kitchen.CookingTimeModeNotifications CookingTimeModeNotifications => cookingTimeModeNotifications ?? (cookingTimeModeNotifications = new Controllers.Kitchen.CookingTimeModeNotifications());

        public IKeyboardController GetProductStocks(IProductStocksModel model)
        {
            // Only the product stocks model is forwarded.
            return new ProductStocksController(model);
        }

        public IKeyboardController GetProductStockActions(IPopup popup, IProductStockActionsModel model)
        {
            // The popup comes before the model.
            return new ProductStockActionsController(popup, model);
        }

        public IDisposable GetCookingTimeModeNotification(IPopup popup, ICookingTimeModeNotificationModel notificationModel) {
            // Separate from the CookingTimeModeNotifications property: each call builds a new
            // popup controller.
            return new CookingTimeModeNotificationController(popup, notificationModel);
        }

        public IDisposable GetSplitProduct()
        {
            // Qualified with the factory's own namespace; it takes no arguments.
            return new IxteMex.Controllers.SplitProductController();
        }

        /// <summary>
        /// Unlike the tapi and additional-operations methods, this has no null check: each call
        /// creates another controller, adds it to the disposal list and replaces Pbx, and the
        /// earlier instance stays alive until the factory is disposed.
        /// </summary>
        public void EnsurePbxControllerCreated(IPbxModel pbxModel)
        {
            // The property is set and the same instance is added to the disposal list in one
            // expression.
            this.controllers.Add(this.Pbx = new Controllers.VoIP.PbxController(pbxModel));
        }

        /// <summary>
        /// Null until EnsurePbxControllerCreated runs, and it holds the controller that call
        /// created.
        /// </summary>
        public IPbxController Pbx { get; private set; }

        /// <summary>
        /// Creates the controller only once; later calls ignore the given model, even if it differs
        /// from the first.
        /// </summary>
        public void EnsureTapiControllerCreated(ITapiModel tapiModel) {
            // The null test is on the private field, so a controller created here is never exposed
            // outside the factory.
            if (this.tapiController == null) this.controllers.Add(tapiController = new Controllers.VoIP.TapiController(tapiModel));
        }

        /// <summary>
        /// Has no guard against repeated calls: each call adds a new instance to the disposal list
        /// and replaces the property with it.
        /// </summary>
        public void EnsureTelephonyCallsHandlerControllerCreated()
        {
            this.controllers.Add(this.TelephonyCallsHandlerController = new Controllers.VoIP.TelephonyCallsHandlerController());
        }
        /// <summary>
        /// Null until EnsureTelephonyCallsHandlerControllerCreated runs.
        /// </summary>
        public ITelephonyCallsHandlerController TelephonyCallsHandlerController { get; private set; }

        /// <summary>
        /// Created at most once; the field is only used to check whether it already exists, and
        /// disposal goes through the shared list.
        /// </summary>
        public void EnsureBraratroCard51AdditionalOperationsControllerCreated() {
            if (this.braratroCard51AdditionalOperationsController == null) this.controllers.Add(this.braratroCard51AdditionalOperationsController = new BraratroCard51AdditionalOperationsController());
        }

        /// <summary>
        /// Has no guard against repeated calls: each call adds a new instance to the disposal list
        /// and replaces CookedProducts with it.
        /// </summary>
        public void EnsureCookedProductsControllerCreated()
        {
            this.controllers.Add(this.CookedProducts = new CookedProductsController());
        }
        /// <summary>
        /// Null until EnsureCookedProductsControllerCreated runs.
        /// </summary>
        public ICookedProductsController CookedProducts { get; private set; }

        /// <summary>
        /// Chooses which delivery automation controllers run on this terminal, based on whether it
        /// is the main cash and whether it runs without UI. Without UI on the main cash, only the
        /// two print controllers are created. With UI, the pay-out controller always runs, and the
        /// main cash also gets printing, logistics and duration controllers. Without UI on a
        /// non-main cash, only the pay-out controller is created, because the first branch needs
        /// both flags. Each call adds a new set with no check, so a second call duplicates them.
        /// </summary>
        public void CreateBackgroundDeliveryControllers(bool isNoUI = false)
        {
            // IsMainCash is read once per call, so the set of controllers depends on its value at
            // that moment; a later change adds or removes none of them.
            var isLocalMainCash = ServiceFactory.Instance.MainCash.IsMainCash;
            // The no-UI main cash returns early here, so it never creates the pay-out, logistics
            // or duration controllers.
            if (isNoUI && isLocalMainCash)
            {
                controllers.Add(new DeliveryAutoServicePrintController());
                controllers.Add(new DeliveryBillAutoPrintController());
                return;
            }
            // Traced case by case: isNoUI false on the main cash ends with five controllers, this
            // one plus the four below. isNoUI true on the main cash added two above and never
            // reaches here. Either flag on a non-main cash ends with just this one.
            controllers.Add(new DeliveryAutoPayOutController());
            // A terminal that is not the main cash stops after the pay-out controller, so
            // printing, logistics and duration changes run only on the main cash.
            if (!isLocalMainCash)
                return;

            controllers.Add(new DeliveryAutoServicePrintController());
            controllers.Add(new DeliveryBillAutoPrintController());
            controllers.Add(new DeliveryLogisticsController());
            controllers.Add(new DeliveryDurationAutoChangeController());
        }

        public IDisposable GetCookedProductsPopup(ICookedProductsModel cookedProductsModel, IPopup popup)
        {
            // The model and the popup are forwarded; this is separate from the CookedProducts
            // property.
            return new CookedProductsPopupController(cookedProductsModel, popup);
        }

        public IPaymentInitializationController GetPaymentInitialization()
        {
            // Parameterless; a new payment initialization controller on each call.
            return new PaymentInitializationController();
        }
        /// <summary>
        /// The scope defaults to Product; this overload searches the given product tree filter,
        /// while the next one searches a fixed product collection.
        /// </summary>
        public IBarcodeProductSearchController GetBarcodeProductSearch(
            IProductTreeFilter productTreeFilter, 
            BarcodeProductSearchScope searchScope = BarcodeProductSearchScope.Product)
        {
            // Qualified with the Barcode namespace; the filter and the scope are passed unchanged.
            return new Barcode.BarcodeProductSearchController(productTreeFilter, searchScope);
        }

        public IBarcodeProductSearchController GetBarcodeProductSearch(
            IReadOnlyCollection<IProductModel> products,
            BarcodeProductSearchScope searchScope = BarcodeProductSearchScope.Product)
        {
            // The product collection is forwarded without being copied or enumerated here.
            return new Barcode.BarcodeProductSearchController(products, searchScope);
        }
        public IDisposable GetCustomerEdit(ICustomerEditModel customerEditModel, IPopup loopItemControl, IInputObservable inputEvents)
        {
            // The popup parameter is named loopItemControl, and it reaches the constructor as the
            // second argument.
            return new CustomerEditController(customerEditModel, loopItemControl, inputEvents);
        }

        public IDisposable GetCustomerReadOnlyInfo(ICustomerReadOnlyInfoModel model, IPopup popup)
        {
            // Read-only customer info; the model and the popup are forwarded.
            return new CustomerReadOnlyInfoController(model, popup);
        }

        public IDisposable GetVatInvoice(IVatInvoiceViewModel model, IPopup popup)
        {
            // The method is named for invoices but builds VatCustomerEditController from the
            // invoice view model.
            return new VatCustomerEditController(model, popup);
        }

        public IDisposable GetOrganizationDetails(IOrganizationDetailsEditModel model, IPopup popup)
        {
            // Builds VatOrganizationDetailEditController from the organization details model.
            return new VatOrganizationDetailEditController(model, popup);
        }
        public IDisposable GetEInvoice(IEInvoiceEditModel model, IPopup popup)
        {
            // The model and the popup are forwarded.
            return new EInvoiceEditController(model, popup);
        }

        public IDisposable GetCashDrawerCheck(ICashRegister cashRegister, IPopup popup)
        {
            // The cash register comes first here, and the popup second.
            return new CashDrawerCheckController(cashRegister, popup);
        }

        /// <summary>
        /// The model and popup are checked here before the controller is built; other arguments in
        /// these methods are passed on without checks.
        /// </summary>
        public IDisposable GetOrderItemProductCommentEdit(IOrderItemProductCommentEditModel model, IPopup popup)
        {
            // The model is checked before the popup, so when both are null the exception names
            // model.
            if (model == null)
            {
                // The parameter name is a string literal, so renaming the parameter needs a
                // matching change here.
                throw new ArgumentNullException("model");
            }
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }
            return new OrderItemProductCommentEditController(model, popup);
        }

        public IDisposable GetOrderItemProductOpenPriceEdit(IOrderItemProductOpenPriceEditModel productOpenPriceEditModel,
                                                            IPopup popup)
        {
            // The model is checked first, so the exception names it whenever it is null, whatever
            // the popup is.
            if (productOpenPriceEditModel == null)
            {
                // The string has to match the parameter name for the exception to report it.
                throw new ArgumentNullException("productOpenPriceEditModel");
            }
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }
            return new OrderItemProductOpenPriceEditController(productOpenPriceEditModel, popup);
        }

        /// <summary>
        /// inputEvents and token are not checked and may be passed through as null.
        /// </summary>
        public IDisposable GetCouponEdit(ICouponEditModel couponEditModel, IInputObservable inputEvents,
                                         IPopup popup, ILockedObjectsToken token)
        {
            // The model is checked before the popup, and a failure stops the call before any
            // controller is made.
            if (couponEditModel == null)
            {
                throw new ArgumentNullException("couponEditModel");
            }
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }
            return new CouponEditController(couponEditModel, inputEvents, popup, token);
        }

        /// <summary>
        /// existingCustomerReferrer is not checked and may be null.
        /// </summary>
        public IDisposable GetCustomerReferrerEdit(ICustomerReferrerEditModel referrerEditModel,
                                                   IPopup popup, CustomerReferrerInfo existingCustomerReferrer)
        {
            // The model is checked first, then the popup; existingCustomerReferrer is forwarded as
            // the last argument.
            if (referrerEditModel == null)
            {
                throw new ArgumentNullException("referrerEditModel");
            }
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }
            return new CustomerReferrerEditController(referrerEditModel, popup, existingCustomerReferrer);
        }

        public IDiscountOperationsController GetDiscountOperations()
        {
            // Parameterless; a new discount operations controller on each call.
            return new DiscountOperationsController();
        }

        public IDisposable GetMainCashUnavailable(IPopup popup)
        {
            // A null popup throws before the controller is constructed.
            if (popup == null)
            {
                throw new ArgumentNullException("popup");
            }
            return new MainCashUnavailableController(popup);
        }
        public IDisposable GetUserSearchCustomButton(IPopup popup, IStringSearchModel<UserSelectionResult, StringSearchModel<UserSelectionResult>> model, IInputObservable inputEvents, Func<UserSelectionResult, ValidationResult> validationCallback)
        {
            // The validation callback is not run here; the arguments keep their order.
            return new UserSearchCustomButtonController(popup, model, inputEvents, validationCallback);
        }

        public IDisposable GetCustomerSearchCustomButton(IPopup popup, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model)
        {
            // The model is fixed to customer entities with the plain StringSearchModel result
            // type.
            return new CustomerSearchCustomButtonController(popup, model);
        }

        public IDisposable GetSearchDefaultButton<TSource, TResult>(IPopup popup, IStringSearchModel<TSource, TResult> model) where TResult : StringSearchModel<TSource>
        {
            // The constructor takes the model first and the popup second, the reverse of this
            // method's parameter order.
            return new StringSearchDefaultButtonController<TSource, TResult>(model, popup);
        }

        public IDisposable GetCustomerSearchWithEditCustomButton(IPopup loopItemControl, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController)
        {
            // The updatable controller is forwarded so the button controller can work with the
            // search that created it.
            return new CustomerSearchWithEditCustomButtonController(loopItemControl, model, updatableController);
        }

        public IDisposable GetOrganizationSearchWithEditCustomButton(IPopup loopItemControl, IStringSearchModel<ICustomerEntity, StringSearchModel<ICustomerEntity>> model, IUpdatableSearchController updatableController)
        {
            // The organization variant takes the same kinds of arguments as the customer one
            // above.
            return new OrganizationSearchWithEditCustomButtonController(loopItemControl, model, updatableController);
        }

        public IDisposable GetCustomerDiscountCardSearchCustomButton(IPopup loopItemControl, IStringSearchModel<CustomerDiscountCard, StringSearchModel<CustomerDiscountCard>> model)
        {
            // Searches discount cards; the popup and the model are forwarded.
            return new CustomerDiscountCardSearchCustomButtonController(loopItemControl, model);
        }

        public IDisposable GetCommonCourierSearchCustomButton(IPopup loopItemControl,
            IStringSearchModel<ICourier, CourierSearchModel> model)
        {
            // Uses CourierSearchModel as the result type instead of the plain StringSearchModel.
            return new CommonCourierSearchCustomButtonController(loopItemControl, model);
        }

        public IDisposable GetAddressesSearchCustomButton(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> searchModel)
        {
            // Works on IAddressModel results.
            return new AddressModelSearchCustomButtonController(popup, searchModel);
        }

        public IDisposable GetAddressesSearchCustomButtonRuDaData(IPopup popup, IStringSearchModel<IAddressModel, StringSearchModel<IAddressModel>> searchModel)
        {
            // Takes the same model type as GetAddressesSearchCustomButton but builds a RuDaData
            // controller.
            return new AddressModelSearchCustomButtonControllerRuDaData(popup, searchModel);
        }

        public IDisposable GetAddressesSearchCustomButtonNewRuDaData(IPopup popup, IStringSearchModel<IAddress, StringSearchModel<IAddress>> searchModel)
        {
            // Works on IAddress, not IAddressModel, and builds a differently named controller
            // class.
            return new AddressSearchCustomButtonControllerRuDaData(popup, searchModel);
        }

        public IDisposable GetStreetSearchCustomButton(IPopup popup, IStringSearchModel<IStreet, StringSearchModel<IStreet>> model)
        {
            // Searches streets; the popup and the model are forwarded.
            return new StreetSearchCustomButtonController(popup, model);
        }
        public IDisposable GetStreetEditController(IStreetModel model)
        {
            // Only the street model is needed, with no popup.
            return new StreetEditController(model);
        }

        public IDisposable GetRegionsSearchCustomButton(IPopup popup, IStringSearchModel<IRegion, StringSearchModel<IRegion>> model)
        {
            // Searches regions; the popup and the model are forwarded.
            return new RegionSearchCustomButtonController(popup, model);
        }

        public IDisposable GetMarketingSourceSearchCustomButton(IPopup popup, IStringSearchModel<IMarketingSource, StringSearchModel<IMarketingSource>> model)
        {
            // Searches marketing sources; the popup and the model are forwarded.
            return new MarketingSourceSearchCustomButtonController(popup, model);
        }

        public IKeyboardController GetAdvancedProductSearch(IPopup popup, IStringSearchModel<IProductModel, StringSearchModel<IProductModel>> model)
        {
            // Returned as IKeyboardController, unlike the custom-button search controllers.
            return new AdvancedProductSearchController(popup, model);
        }

        public IKeyboardController GetChooserScreenWithSearch<TObj>(IPopup popup, IStringSearchModel<TObj, StringSearchModel<TObj>> model) where TObj : class
        {
            // TObj is limited to reference types here, unlike GetChooser.
            return new ChooserScreenWithSearchController<TObj>(popup, model);
        }

        public IDisposable GetEgaisProductSearchCustomButton(IPopup popup, IStringSearchModel<IEgaisProductInfo, StringSearchModel<IEgaisProductInfo>> model) {
            // The popup and the model reach the constructor in the same order.
            return new EgaisProductSearchCustomButtonController(popup,model);
        }

        /// <summary>
        /// Returns the single controller made in the constructor, not a new one, so callers must
        /// not dispose it.
        /// </summary>
        public ICustomerOperationsController GetCustomersOperations()
        {
            // Callers all receive one instance, so any state it holds is shared between them.
            return this.customerOperationsController;
        }

        public ICustomerToOrderBindingController GetCustomerToOrderBindingController()
        {
            // The method name ends in Controller, yet a new instance is built on every call.
            return new CustomerToOrderBindingController();
        }

        public IAddressAndStreetOperationsController GetAddressesAndStreetsOperations()
        {
            // Parameterless; a new operations controller on each call.
            return new AddressAndStreetOperationsController();
        }

        public IRegionsOperationController GetRegionsOperationsController()
        {
            // Parameterless; a new operations controller on each call.
            return new RegionOperationsController();
        }

        public IDisposable GetCitiesSearchCustomButton(IPopup popup, IStringSearchModel<ICity, StringSearchModel<ICity>> model)
        {
            // Searches cities; the popup and the model are forwarded.
            return new CitiesSearchCustomButtonController(popup, model);
        }

        public ICityOperationController GetCityOperation()
        {
            // Parameterless; a new city operation controller on each call.
            return new CityOperationController();
        }

        public ICourierOperationsController GetCourierOperationsController()
        {
            // Parameterless; a new courier operations controller on each call.
            return new CourierOperationsController();
        }

        public IDisposable GetManualLinkCashDrawers(IManualLinkCashDrawersModel model)
        {
            // Only the manual-link model is forwarded.
            return new ManualLinkCashDrawersController(model);
        }

        public IDisposable GetManualResetLocks(IManualResetLocksModel model, ILockServiceDebugInfoProvider lockServiceInfo)
        {
            // The lock service debug provider is forwarded with the model.
            return new ManualResetLocksController(model, lockServiceInfo);
        }

        public IDisposable GetMultiCashRegistersPaymentModeSelection(IPopup control)
        {
            // Takes only the popup.
            return new MultiCashRegistersPaymentModeSelectionController(control);
        }

        /// <summary>
        /// Passes the host's stopping token so the loading screen can react when the application
        /// begins shutting down.
        /// </summary>
        public IDisposable GetLoadingScreen(ILoadingScreenModel loadingScreenModel)
        {
            return new LoadingScreenController(loadingScreenModel, applicationLifetime.ApplicationStopping);
        }

        public IDisposable GetShutdownScreen(IShutdownScreenModel shutdownScreenModel)
        {
            // Unlike GetLoadingScreen, it receives no stopping token, only its model.
            return new ShutdownScreenController(shutdownScreenModel);
        }
        
        public IKeyboardController GetMessageBoxKeyboard(IPopup popup)
        {
            // Takes only the popup.
            return new MessageBoxKeyboardController(popup);
        }

        public IKeyboardController GetCommodityMarkKeyboard(IPopup popup, ICommodityMarkEditModel model)
        {
            // Keyboard handling for commodity marks; GetCommodityMarkEdit builds a separate
            // controller from the same model type.
            return new CommodityMarkKeyboardController(popup, model);
        }

        public IDisposable GetMessageBoxAutoClosing<TResult>(IPopup popup, IMessageBoxModel<TResult> model)
        {
            // Built from a message box model.
            return new MessageBoxAutoClosingController<TResult>(popup, model);
        }

        public IDisposable GetMessageBoxAutoClosing<TResult>(TResult defaultReturnedValue, IPopup popup, TimeSpan? autoCloseAfterSec)
        {
            // This overload needs no model; it takes the default result and a nullable time span,
            // and both are forwarded unchanged.
            return new MessageBoxAutoClosingController<TResult>(defaultReturnedValue, popup, autoCloseAfterSec);
        }

        public IDisposable GetBarcodeMessageBox(IBarcodeMessageBoxModel model, IInputObservable inputEvents, IPopup popup)
        {
            // The input stream sits between the model and the popup.
            return new BarcodeMessageBoxController(model, inputEvents, popup);
        }

        public IKeyboardController GetPopupOkCancelKeyboard(IPopup popup)
        {
            // Takes only the popup.
            return new PopupOkCancelKeyboardController(popup);
        }

        public IDisposable GetReaderDeviceConfiguration(IReaderDeviceConfigurationModel model, IPopup popup) {
            // The configuration model and the popup are forwarded.
            return new ReaderDeviceConfigurationController(model, popup);
        }

        public IDisposable GetReaderDeviceEdit(IReaderDeviceEditModel editModel, IPopup popup) {
            // The edit model and the popup are forwarded.
            return new ReaderDeviceEditController(editModel, popup);
        }

        public IReaderDeviceOperationsController GetReaderDeviceOperations() {
            // Parameterless; a new operations controller on each call.
            return new ReaderDeviceOperationsController();
        }

        public IDisposable GetGuestNumpad(IGenericNumpadModel model, IPopup popup) {
            // Takes the same model type as GetGenericNumpad but builds GuestNumpadController.
            return new GuestNumpadController(model, popup);
        }

        public IDisposable GetWaiterSearchByCard(ICollection<IWaiterModel> waiters, IPopup popup, IInputObservable inputEvents)
        {
            // The waiter collection is forwarded without being copied or checked.
            return new WaiterSearchByCardController(waiters, popup, inputEvents);
        }

        public IDisposable GetMagnetCardListener(IMagnetCardListenerModel magnetCardModel, IPopup popup, IInputObservable inputEvents)
        {
            // The card listener model, the popup and the input stream are forwarded in order.
            return new MagnetCardListenerController(magnetCardModel, popup, inputEvents);
        }

        public IMarketingSourceOperationsController GetMarketingSourceOperationsController()
        {
            // Parameterless; a new operations controller on each call.
            return new MarketingSourceOperationsController();
        }

        public IReculculateController GetRecalculate()
        {
            // Returned through the IReculculateController interface.
            return new RecalculateController();
        }

        public IDisposable GetUnbindCashDrawer(ICafeSession cafeSession, ICashDrawerHolder cashDrawerHolder, IPopup popup) {
            // ICafeSession here resolves through the file's using alias to the type in
            // Brarovo.CashServer.Services.Data.
            return new UnbindCashDrawerController(cafeSession, cashDrawerHolder, popup);
        }

        public IDisposable GetPreliminaryOrderPopup(IPreliminaryOrderDetailsModel model, IPopup popup)
        {
            // The shorter overload takes no target order or token.
            return new PreliminaryOrderPopupController(model, popup);
        }

        public IDisposable GetPreliminaryOrderPopup(IPreliminaryOrderDetailsModel model, IOrderModel targetOrder, ILockedObjectsToken token,
            IPopup popup)
        {
            // The longer overload adds a target order and a lock token, and the popup moves to the
            // last position.
            return new PreliminaryOrderPopupController(model, targetOrder, token, popup);
        }

        public IPreliminaryOrderOperationsController GetPreliminaryOrderOperations()
        {
            // Parameterless; a new operations controller on each call.
            return new PreliminaryOrderOperationsController();
        }

        public IDisposable GetCardDiscountTypeSearchCustomButton(IPopup loopItemControl,
            IStringSearchModel<ICardDiscountType, StringSearchModel<ICardDiscountType>> model)
        {
            // Searches card discount types; the popup and the model are forwarded.
            return new CardDiscountTypeSearchCustomButtonController(loopItemControl, model);
        }

        public IDisposable GetPriceCategorysSearchCustomButton(IPopup loopItemControl,
            IStringSearchModel<IClientPriceCategory, StringSearchModel<IClientPriceCategory>> model)
        {
            // Searches client price categories; the popup and the model are forwarded.
            return new PriceCategorySearchCustomButtonController(loopItemControl, model);
        }

        public IDisposable GetEgaisMarkUnsealController(IEgaisMarkUnsealModel model, IInputObservable inputEvents, IPopup popup) {
            // The input stream comes before the popup here.
            return new EgaisMarkUnsealController(model, inputEvents, popup);
        }

        public IEgaisIncomingInvoicesScreenController GetEgaisIncomingInvoices(IEgaisIncomingInvoicesListModel model) {
            // Returned as IEgaisIncomingInvoicesScreenController.
            return new EgaisIncomingInvoicesScreenController(model);
        }

        public IDisposable GetEgaisIncomingInvoiceEdit(IEgaisIncomingInvoiceEditModel model) {
            // Only the invoice edit model is forwarded.
            return new EgaisIncomingInvoiceEditController(model);
        }

        public IDisposable GetEgaisIncomingInvoiceItemEdit(IEgaisIncomingInvoiceItemEditModel model, IInputObservable inputEvents) {
            // Item editing also receives the input stream.
            return new EgaisIncomingInvoiceItemEditController(model, inputEvents);
        }

        public IDisposable GetCommodityMarkEdit(ICommodityMarkEditModel model, IPopup popup, IInputObservable inputEvents) {
            // The model, the popup and the input stream are forwarded in order.
            return new CommodityMarkEditController(model, popup, inputEvents);
        }

        public IDisposable GetMoveDishesToAnotherGuest(IMoveDishesToAnotherGuestModel model, IPopup popup, ILockedObjectsToken token)
        {
            // The lock token is passed last.
            return new MoveDishesToAnotherGuestsController(model, popup, token);
        }

        public IDisposable GetModelStateKeeper<TModel>(IModelStateKeeper<TModel> modelStateKeeper) where TModel : class, IDisposable
        {
            // TModel must be a reference type that implements IDisposable, as the state keeper
            // requires.
            return new StateKeeperController<TModel>(modelStateKeeper);
        }

        /// <summary>
        /// Контроллер операции исправления коррекционного чека первой редакции
        /// </summary>
        /// <param name="model">Модель операции исправления коррекционного чека первой редакции</param>
        public IDisposable GetCorrectionChequeFfd10Controller(ICorrectionChequeFfd10Model model) {
            return new CorrectionChequeFfd10Controller(model);
        }

        /// <summary>
        /// Контроллер операции исправления коррекционного чека
        /// </summary>
        /// <param name="model">Модель операции исправления коррекционного чека</param>
        public IDisposable GetCorrectionChequeController(ICorrectionChequeModel model)
        {
            return new CorrectionChequeController(model);
        }

        public IDisposable GetReturnProducts(IReturnProductsModel model, IInputObservable inputEvents,
            ILockedObjectsToken lockedObjectsToken) {
            // The lock token is forwarded last, after the input stream.
            return new ReturnProductsController(model, inputEvents, lockedObjectsToken);
        }

        public IDisposable GetReturnProductsAdditionalOperations(IPopup popup, IReturnProductsAdditionalOperationsModel model) {
            // The popup comes before the model.
            return new ReturnProductsAdditionalOperationsController(popup, model);
        }

        /// <summary>
        /// initialSum and initialPaymentType set where the payment screen starts; the lock token
        /// and the locking entities are passed on together.
        /// </summary>
        public IPaymentScreenController GetPayment(IPaymentScreenModel model, IPaymentType initialPaymentType, decimal initialSum,
            IReadOnlyCollection<ILockable> lockingEntities, IInputObservable inputEvents, ILockedObjectsToken token) {
            // The arguments reach the constructor in the same order as this method's parameters.
            return new PaymentScreenController(model, initialPaymentType, initialSum, lockingEntities, inputEvents, token);
        }

        public IPaymentScreenOperationsController GetPaymentOperations() {
            // Parameterless; a new payment-screen operations controller on each call.
            return new PaymentScreenOperationsController();
        }

        public IDisposable GetHardwareSetupController(IHardwareListModel model)
        {
            // Only the hardware list model is forwarded.
            return new HardwareSetupController(model);
        }

        public IDisposable GetScalesEdit(IScalesEditModel model, IPopup popup)
        {
            // Each scales kind has its own model interface and controller class; this one is the
            // regular scales.
            return new ScalesEditController(model, popup);
        }

        public IDisposable GetNullScalesEdit(INullScalesEditModel model, IPopup popup)
        {
            // The null-scales variant.
            return new NullScalesEditController(model, popup);
        }

        public IDisposable GetExternalScalesEdit(IExternalScalesEditModel model, IPopup popup)
        {
            // The external-scales variant.
            return new ExternalScalesEditController(model, popup);
        }

        public IDisposable GetPrinterEdit(IPrinterEditModel model, IPopup popup)
        {
            // Printers come in a regular variant and a null variant; this is the regular one.
            return new PrinterEditController(model, popup);
        }

        public IDisposable GetNullPrinterEdit(INullPrinterEditModel model, IPopup popup)
        {
            // The null-printer variant.
            return new NullPrinterEditController(model, popup);
        }

        public IDisposable GetCashRegisterEdit(ICashRegisterEditModel model, IPopup popup)
        {
            // Cash registers come in three variants, regular, null and virtual, each with its own
            // model interface; this is the regular one.
            return new CashRegisterEditController(model, popup);
        }

        public IDisposable GetNullCashRegisterEdit(INullCashRegisterEditModel model, IPopup popup)
        {
            // The null cash register variant.
            return new NullCashRegisterEditController(model, popup);
        }

        public IDisposable GetVirtualCashRegisterEdit(IVirtualCashRegisterEditModel model, IPopup popup)
        {
            // The virtual cash register variant.
            return new VirtualCashRegisterEditController(model, popup);
        }

        public IDisposable GetManageCashDrawers(IManageCashDrawersModel model, IPopup popup)
        {
            // The model and the popup are forwarded.
            return new ManageCashDrawersController(model, popup);
        }

        public IDisposable GetWaiterOrdersPopup(IWaiterSelectedSlotGroupOrdersModel model, IPopup popup) {
            // The model and the popup are forwarded.
            return new WaiterOrdersPopupController(model, popup);
        }

        public IKeyboardController GetTechSupport(ITechSupportModel model, IPopup popup)
        {
            // Returned as IKeyboardController.
            return new TechSupportController(model, popup);
        }

        public IDisposable GetServerConnectionSettingsEdit(IServerConnectionSettingsModel model, IPopup popup) {
            // The model and the popup are forwarded.
            return new ServerConnectionSettingsController(model, popup);
        }

        public IDisposable GetAlerts(ITableModel model, IPopup popup, ILockedObjectsToken token) {
            // Built from a table model, with the lock token passed last.
            return new AlertsController(model, popup, token);
        }

        public IDisposable GetExternalCompanySearch(IExternalCompanySearchModel model, IPopup popup) {
            // The model and the popup are forwarded.
            return new ExternalCompanySearchController(model, popup);
        }

        public Core.ExternalUiOperationsController GetExternalUiOperations() {
            // Returns the concrete class from the Core namespace rather than an interface.
            return new Core.ExternalUiOperationsController();
        }

        public IDisposable GetKzRefundChequeInfoEdit(IKzRefundChequeInfoModel model, IPopup popup, IInputObservable inputEvents, ILockedObjectsToken token) {
            // The model, popup, input stream and token are forwarded in that order.
            return new KzRefundChequeInfoEditController(model, popup, inputEvents, token);
        }

        public IDisposable GetStopListSettingsController(IStopListSettingsModel model, IPopup popup) {
            // The model and the popup are forwarded.
            return new StopListSettingsController(model, popup);
        }

        public IDisposable GetEditClosedOrderPayments(IEditClosedOrderPaymentsModel model, IPopup popup) {
            // The model and the popup are forwarded.
            return new EditClosedOrderPaymentsController(model, popup);
        }

        public IDisposable GetDeliverySettingsController(IPopup popup)
        {
            // Takes only the popup.
            return new DeliverySettingsController(popup);
        }
    }
}
