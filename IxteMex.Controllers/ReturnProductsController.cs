/*
 * Drives the return-products screen. Input arrives from two sources: the scanner input streams and
 * the shared UI events the constructor subscribes to. Most item edits work on the injected model's
 * SelectedProduct and its ordered Products list, where child lines follow their parent line. The
 * print handler reads the finished list together with the model's payment type, removal type,
 * order and buy-cheque settings. It runs a chain of checks and prompts, posts either a storno or a
 * buy cheque through the cash register service, then refreshes a closed order and navigates back.
 * Any failed check or cancelled prompt returns before anything is posted.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Extensions;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace IxteMex.Controllers
{
    internal sealed partial class ReturnProductsController : ControllerWithLocks
    {
        /// <summary>
        /// Screen state that every handler reads and mutates. It is set once in the constructor,
        /// which rejects null, so handlers can dereference it without checks.
        /// </summary>
        private readonly IReturnProductsModel model;

        public ReturnProductsController(IReturnProductsModel model, IInputObservable inputEvents, ILockedObjectsToken token)
            : base(token)
        {
            // Both arguments are checked before any subscription is made, so a rejected call
            // leaves no handlers attached.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            if (inputEvents == null)
            {
                throw new ArgumentNullException("inputEvents");
            }
            this.model = model;
            // Scanner subscriptions go through AddDisposable, unlike the event handlers below,
            // which are attached with +=.
            AddDisposable(inputEvents.ProductBarcodeScanned.Subscribe(Events_ProductBarcodeScanned));
            AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Subscribe(Events_ProductWithAmountBarcodeScanned));
            Events.ProductSelected += Events_ProductSelected;
            Events.FindProductPopup += Events_FindProduct;
            Events.DocumentItemAmountIncrease += Events_AmountIncrease;
            Events.DocumentItemAmountDecrease += Events_AmountDecrease;
            Events.DocumentItemDelete += Events_Delete;
            Events.DocumentAmountEdit += Events_AmountEdit;
            Events.EditProductOpenPrice += Events_EditProductOpenPrice;
            Events.SelectPaymentType += Events_SelectPaymentType;
            Events.PrintReturnCheque += Events_PrintReturnCheque;
            Events.ReturnProductsAdditionalOperations += Events_ReturnProductsAdditionalOperations;
            Events.ReturnProductsChangeItemParent += Events_ReturnProductsChangeItemParent;
            Events.PerformPluginActionForPastOrder += Events_PerformPluginActionForPastOrder;
            Events.OrganizationDetailsEditForReturnProductsClick += Events_OrganizationDetailsEditForReturnProductsClick;
            // Tapping an item's selection area toggles that item together with its parent/child
            // group.
            Events.ReturnProductItemMultipleSelectionAreaClick += delegate(object _, ModelEventArgs<IReturnProductItem> e)
            {
                AddOrRemoveItemFromMultipleSelection(e.Model);
            };
            Events.SetMultipleSelection += Events_SetMultipleSelection;
            Events.ResetMultipleSelection += Events_ResetMultipleSelection;
            Events.BuyChequeTypeClick += Events_BuyChequeTypeClick;
            // The prompt only runs when the model has no payment type yet. If the initial payment
            // type prints cheques, the user is asked whether to choose another one, and Yes opens
            // the same chooser as the SelectPaymentType event.
            if (model.PaymentType != null)
            {
                return;
            }
            IPaymentType initialPaymentType = model.InitialPaymentType;
            if (initialPaymentType != null && initialPaymentType.PrintCheque)
            {
                if (MessageBox.Show(string.Format(PastOrdersLocalResources.CurrentNonCashPaymentTypeDisabledInGroup, model.InitialPaymentType.Name), CommonLocalResources.Attention, IxteMex.Common.MessageBox.MessageBoxButtons.YesNo) == IxteMex.Common.MessageBox.DialogResult.Yes)
                {
                    SelectPaymentType();
                }
            }
        }

        private void Events_ReturnProductsAdditionalOperations(object sender, RoutedEventArgs e)
        {
            ViewManager.ShowReturnProductsAdditionalOperationsPopup(model);
        }

        /// <summary>
        /// Validates the return and posts it. The steps run in this order: already-returned check,
        /// snapshot of model values, storno-only checks, item checks, commodity marks, refund form,
        /// cafe session, permission, cash drawer, cash sufficiency, cheque delivery info, post,
        /// then refresh and navigate back. Each failure shows a message or silently returns;
        /// nothing is posted until every step has passed.
        /// </summary>
        private void Events_PrintReturnCheque(object sender, RoutedEventArgs e)
        {
            if (model.Storned)
            {
                Log.Warn((model.Order != null) ? $"Storno unavailable, selected order #{model.Order.Number} ({model.Order.Id}) already returned." : "Storno unavailable, selected item already returned.");
                return;
            }
            // Values are copied into locals here because the progress-bar lambdas below capture
            // them.
            IPaymentType paymentType = model.PaymentType;
            TaxationSystem taxationSystem = model.TaxationSystem;
            OrganizationDetailsInfo organizationDetailsInfo = model.OrganizationDetailsInfo;
            IRestaurantSection section = model.Section.RestaurantSection;
            IReadOnlyCollection<ReturnProductData> products = model.ProductsToData(section);
            ICashRegister cashRegister = model.CashRegister;
            IUser cashier = CurrentUser;
            IOrderType orderType = model.OrderType;
            IRemovalTypeModel removalType = model.RemovalType;
            bool withWriteOff = model.WithWriteOff;
            // pastOrder is null when the order is not an IPastOrderModel, and originName is then
            // null too.
            IPastOrderModel pastOrder = model.Order as IPastOrderModel;
            string originName = pastOrder?.PastOrder.OriginName;
            // The register must support OFD or cheque sending, and the payment type must print
            // cheques. This flag later gates the refund form and the cheque delivery popup.
            // model.PaymentType must already be set here, since it is dereferenced.
            bool canSendCheque = (cashRegister.IsOfdSupported || cashRegister.IsChequeSendingSupported()) && paymentType.PrintCheque;
            // Only a storno needs a removal type that is valid for the chosen write-off mode and
            // an existing configurable payment type whose DocumentType is Writeoff. Buy-cheque
            // mode skips both checks.
            if (!model.IsBuyChequeMode)
            {
                if (removalType == null || !removalType.IsValidForReturnProducts(withWriteOff))
                {
                    MessageBox.ShowError(PastOrdersLocalResources.ReturnProductsNoRemovalType);
                    return;
                }
                // The same lookup is repeated just before posting, and its result is passed to
                // StornoProducts.
                if (Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>().FirstOrDefault((IConfigurablePaymentType p) => p.DocumentType == DocumentType.Writeoff) == null)
                {
                    MessageBox.ShowError(PastOrdersLocalResources.ReturnProductsNoWriteOfPaymentType);
                    return;
                }
            }
            if (section.Store == null)
            {
                MessageBox.ShowError(WaiterDebtLocalResources.CookingPlacesWithEmptyStores);
                return;
            }
            // When the regional feature is off, any top-level product that can carry a mark blocks
            // the return. When it is on, marked products (including children) go through the mark
            // handling below instead.
            bool flag2 = ServiceFactory.Instance.License.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_UKRAINE_FISCALIZATION);
            ReturnProductData returnProductData = products.FirstOrDefault((ReturnProductData p) => p.Dish.CanSetMark());
            if (returnProductData != null && !flag2)
            {
                MessageBox.ShowError(string.Format(PastOrdersLocalResources.UnableReturnProductsWithTobaccoMark, returnProductData.Dish.Name));
                return;
            }
            // Negative-sum lines are refused on a non-virtual register with a cheque-printing
            // payment type, and also when writing off. For example, a line with Sum -50 on a
            // virtual register without write-off passes.
            returnProductData = products.FirstOrDefault((ReturnProductData p) => p.Sum < 0m);
            if (returnProductData != null)
            {
                if (!cashRegister.IsVirtual() && paymentType.PrintCheque)
                {
                    MessageBox.ShowError(string.Format(PastOrdersLocalResources.UnableReturnProductsWithNegativeSum, returnProductData.Dish.Name));
                    return;
                }
                if (withWriteOff)
                {
                    MessageBox.ShowError(string.Format(PastOrdersLocalResources.UnableReturnProductsForPurchaseWithWriteOff, returnProductData.Dish.Name));
                    return;
                }
            }
            // Every top-level line needs a cooking place type. Children checked next may lack one
            // only when their dish cooks with the main dish.
            returnProductData = products.FirstOrDefault((ReturnProductData p) => p.CookingPlaceType == null);
            if (returnProductData != null)
            {
                MessageBox.ShowError(string.Format(CommonUILocalResources.CookingPlaceTypeErrorFormat, returnProductData.Dish.Name));
                return;
            }
            returnProductData = products.SelectMany((ReturnProductData p) => p.Children).FirstOrDefault((ReturnProductData p) => p.CookingPlaceType == null && !p.Dish.CookWithMainDish);
            if (returnProductData != null)
            {
                MessageBox.ShowError(string.Format(CommonUILocalResources.CookingPlaceTypeErrorFormat, returnProductData.Dish.Name));
                return;
            }
            // StartWith lists each parent before its children, so the first line without a cooking
            // place is reported in list order. The message shows its type name, which may be null.
            returnProductData = products.SelectMany((ReturnProductData p) => EnumerableEx.StartWith(p.Children, p)).FirstOrDefault((ReturnProductData p) => p.CookingPlace == null);
            if (returnProductData != null)
            {
                MessageBox.ShowError(string.Format(CommonUILocalResources.CookingPlaceErrorFormat, returnProductData.CookingPlaceType?.Name));
                return;
            }
            // Stays null unless marked products are processed. The local GetUkraineMarkInfo
            // creates it on first use.
            IDictionary<Guid, UkraineChequeSaleData> ukraineChequeSales = null;
            if (flag2)
            {
                List<ReturnProductData> markedProducts = products.SelectMany((ReturnProductData p) => EnumerableEx.StartWith(p.Children, p)).Where((ReturnProductData x) => x.Dish.CanSetMark()).ToList();
                IClosedOrderInfoModel closedOrder;
                // For a past order, marks are scanned live per product. Canceled aborts the whole
                // return. Scanned stores the codes. Any other state is logged and skipped without
                // an entry.
                if (pastOrder != null)
                {
                    IOrderOperationsController orderOperations = Controllers.GetOrderOperations();
                    foreach (ReturnProductData markedProduct in markedProducts)
                    {
                        var (markState, _, codes) = orderOperations.GetCommodityMarkForDishReturn(model.Order, markedProduct.Dish);
                        // Codes are logged only for the Scanned state.
                        string codesText = ((markState == CommodityMarkState.Scanned) ? (" Codes: " + string.Join(", ", codes)) : string.Empty);
                        Log.Info(string.Format("Commodity mark scanning for product ({0}) finished with state {1}.{2}", markedProduct.Id.Value, markState, codesText));
                        if (markState == CommodityMarkState.Canceled)
                        {
                            return;
                        }
                        if (markState == CommodityMarkState.Scanned)
                        {
                            GetUkraineMarkInfo(markedProduct.Id.Value, codes, markedProduct.Dish);
                        }
                    }
                }
                else if ((closedOrder = model.Order as IClosedOrderInfoModel) != null)
                {
                    // For a closed order, the mark barcode is read from the stored order. Products
                    // are matched by Id first, then modifier entries by the same Id.
                    List<IProductOrderItem> orderProducts = closedOrder.BaseOrder.Items.OfType<IProductOrderItem>().ToList();
                    List<IChoiceBindingEntry> orderModifiers = orderProducts.SelectMany((IProductOrderItem x) => x.ChoiceBindingEntries).ToList();
                    foreach (ReturnProductData markedProduct in markedProducts)
                    {
                        string markBarcode = orderProducts.FirstOrDefault((IProductOrderItem x) => markedProduct.Id.HasValue && x.Id == markedProduct.Id.Value)?.CommodityMark?.MarkBarcode ?? orderModifiers.FirstOrDefault((IChoiceBindingEntry x) => markedProduct.Id.HasValue && x.Id == markedProduct.Id.Value)?.CommodityMark?.MarkBarcode;
                        GetUkraineMarkInfo(markedProduct.Id.Value, new List<string> { markBarcode }, markedProduct.Dish);
                    }
                }
            }
            // fiscalTags stays null unless the register's IsOfdVersionWebkassa flag is set and a
            // cheque can be sent. Closing the refund form without a value cancels the return.
            List<FiscalTag> fiscalTags = null;
            if (model.CashRegister.IsOfdVersionWebkassa && canSendCheque)
            {
                Maybe<IKzRefundChequeInfoModel> maybe = ViewManager.ShowKzRefundForm();
                if (!maybe.HasValue)
                {
                    return;
                }
                fiscalTags = maybe.Value.ToFiscalTags();
            }
            // The disposable from TryUseCafeSession is held for the whole post. The using block
            // releases it on every exit path, including the early returns inside it.
            using (IDisposable sessionUse = Services.CafeSessions.TryUseCafeSession(cashRegister))
            {
                var cafeSession = Services.CafeSessions[model.CashRegister];
                // The session lookup must also succeed. Either one missing is reported as a closed
                // session.
                if (sessionUse == null || cafeSession == null)
                {
                    MessageBox.ShowWarning(AdditionalOperationsLocalResources.CafeSessionIsClosed);
                    return;
                }
                // Buy-cheque mode needs CAN_FISCALIZE_BUY_RECEIPT. A storno needs the write-off
                // variant when writing off and the plain storno permission otherwise. A null
                // result means access was not granted, and the method returns.
                Permission permission = model.IsBuyChequeMode ? Permission.CAN_FISCALIZE_BUY_RECEIPT : (withWriteOff ? Permission.CAN_STORN_CLOSED_ORDERS_WITH_WRITEOFF : Permission.CAN_STORN_CLOSED_ORDERS);
                IAuthData authData = MessageBox.ShowCheckPermission(permission);
                if (authData == null)
                {
                    return;
                }
                bool useCashDrawersMapping = Services.CashDrawers.UseCashDrawersMapping;
                ICashDrawer cashDrawer = null;
                // A drawer is chosen only when the payment type opens the drawer and drawer
                // mapping is on. Otherwise cashDrawer stays null.
                if (paymentType.OpenCashDrawerOnPay && useCashDrawersMapping)
                {
                    ICashDrawerHolder cashDrawerHolder = ViewManager.ChooseCashDrawer(Services.CashDrawers.GetLinkedCashDrawers(cashRegister, cashier), cashRegister);
                    if (cashDrawerHolder == null)
                    {
                        return;
                    }
                    cashDrawer = cashDrawerHolder.CashDrawer;
                }
                // Only a cash storno with a positive sum is checked against available cash. With
                // mapping, the limit is the chosen drawer's transaction sum; without it, the limit
                // is the calculated book cash. For example, FullSum 500 against 300 available
                // shows the message and stops.
                if (paymentType is ICashPaymentType && model.FullSum > 0m && !model.IsBuyChequeMode)
                {
                    decimal cashInDrawer = (useCashDrawersMapping ? cafeSession.GetCashTransactionSum(cashDrawer?.Id) : cafeSession.GetCalculatedBookCash());
                    if (model.FullSum > cashInDrawer)
                    {
                        MessageBox.ShowOk(useCashDrawersMapping ? PastOrdersLocalResources.UnableReturnProductsNotEnoughCashDrawersMoney : PastOrdersLocalResources.UnableReturnProductsNotEnoughCashRegistersMoney, PastOrdersLocalResources.ReturnProductComment);
                        return;
                    }
                }
                ChequeAdditionalInfo chequeAdditionalInfo = null;
                // Delivery details such as email are asked for only when the cheque can be sent,
                // the section does not use print-only receipt, and the sum is positive. Cancelling
                // aborts.
                if (canSendCheque && section.ChequeReceiveType != ChequeReceiveType.PRINT && model.FullSum > 0)
                {
                    chequeAdditionalInfo = ViewManager.ShowChequeAdditionalInfoPopup(section.ChequeReceiveType, section.ChequeReceiveDefaultEmail);
                    if (chequeAdditionalInfo == null)
                    {
                        return;
                    }
                }
                // The comment needs the order info, close time and session number. If any is
                // missing it is null. The time is formatted as dd.MM.yy HH:mm.
                string comment = ((model.CurrentOrderInfo != null && model.CloseTime.HasValue && model.CafeSessionNumber.HasValue) ? string.Format(PastOrdersLocalResources.ReturnOrderComment, model.CurrentOrderInfo.OrderNum, model.CloseTime.Value.ToString("dd.MM.yy HH:mm"), model.CafeSessionNumber.Value) : null);
                FfdDocumentType buyChequeType = model.BuyChequeType;
                // The service pushes progress text into this subject through messages.OnNext, and
                // the progress bar shows it. The finally block disposes it whether or not the post
                // succeeded.
                Subject<string> messages = new Subject<string>();
                try
                {
                    AgentPostResult agentPostResult;
                    if (model.IsBuyChequeMode)
                    {
                        // Buy mode posts an FFD buy or buy-refund cheque depending on
                        // BuyChequeType, and the progress text follows that choice.
                        agentPostResult = ViewManager.ExecuteWithProgressBar(() => Services.CashRegister.FfdBuyProducts(cafeSession, paymentType, products, cashier, authData, chequeAdditionalInfo, taxationSystem, organizationDetailsInfo, buyChequeType, messages.OnNext, ViewManager.CallerDeterminator, true), (buyChequeType == FfdDocumentType.Buy) ? BuyChequeLocalResources.PrintBuyChequeInProgress : BuyChequeLocalResources.PrintBuyRefundChequeInProgress, messages);
                    }
                    else
                    {
                        IConfigurablePaymentType documentPaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().OfType<IConfigurablePaymentType>().FirstOrDefault((IConfigurablePaymentType p) => p.DocumentType == DocumentType.Writeoff);
                        // A counteragent is looked up only for a CREDIT payment type on a return
                        // tied to an order.
                        IUser counteragent = paymentType.TransactionType == TransactionType.CREDIT && model.Order != null ? TryGetCounteragentForCreditPaymentType() : null;
                        // The removal type is passed only when the model's WithWriteOff is set.
                        // Otherwise null goes to the service.
                        agentPostResult = ViewManager.ExecuteWithProgressBar(() => Services.CashRegister.StornoProducts(model.CurrentOrderInfo, model.GroupOrderInfo, cafeSession, paymentType, section, products, cashier, authData, model.WithWriteOff ? removalType?.RemovalType : null, orderType, chequeAdditionalInfo, fiscalTags, withWriteOff, documentPaymentType, taxationSystem, organizationDetailsInfo, comment, originName, messages.OnNext, ViewManager.CallerDeterminator, true, ukraineChequeSales, counteragent), PastOrdersLocalResources.ReturnProductsInProcess, messages);
                    }
                    // On failure the error template depends on the mode. Returning here skips the
                    // closed-order refresh and navigation, so the screen stays open.
                    if (!agentPostResult.Success)
                    {
                        string format = (model.IsBuyChequeMode ? ((model.BuyChequeType == FfdDocumentType.Buy) ? PastOrdersLocalResources.BuyProductError : PastOrdersLocalResources.BuyRefundProductError) : PastOrdersLocalResources.ReturnProductsError);
                        MessageBox.ShowError(string.Format(format, agentPostResult.Message));
                        return;
                    }
                    // The completion notice appears only for a storno of an existing order.
                    if (model.Order != null && !model.IsBuyChequeMode)
                    {
                        MessageBox.ShowWarning(CommonUILocalResources.ReturnCompleted, false, null, CommonUILocalResources.OK);
                    }
                }
                finally
                {
                    messages?.Dispose();
                }
            }
            // Reached only after a successful post. A closed order is reloaded from AllOrders so
            // its cached state reflects the return.
            if (model.Order is IClosedOrderInfoModel)
            {
                ModelFactory.UpdateClosedOrder(ModelFactory.AllOrders.GetClosedOrderById(model.Order.Id).BaseOrder);
            }
            ViewManager.NavigateBackSafe();

            // Stores one entry per item id, and a later call for the same id overwrites it. The
            // container barcode is the dish's DefaultBarcode, falling back to its first
            // container's name.
            void GetUkraineMarkInfo(Guid itemId, List<string> codes, IProduct dish)
            {
                if (ukraineChequeSales == null)
                {
                    ukraineChequeSales = new Dictionary<Guid, UkraineChequeSaleData>();
                }
                ukraineChequeSales[itemId] = new UkraineChequeSaleData
                {
                    MarkingCodes = codes,
                    ContainerBarcode = string.IsNullOrEmpty(dish.DefaultBarcode) ? dish.Containers?.FirstOrDefault()?.Name : dish.DefaultBarcode
                };
            }
        }

        /// <summary>
        /// Builds the order's credit payments as (payment type id, counteragent id) pairs from
        /// whichever order model is present, then keeps the counteragent only when it is
        /// unambiguous. The resolved id is looked up through ServerEntities, and a failed
        /// determination is logged. Any other order model type throws.
        /// </summary>
        private IUser TryGetCounteragentForCreditPaymentType()
        {
            IClosedOrderBaseModel order = model.Order;
            IPaymentType paymentType = model.PaymentType;
            Guid? counteragentId;
            if (!(order is IPastOrderModel pastOrderModel))
            {
                if (!(order is IClosedOrderInfoModel closedOrderInfoModel))
                {
                    throw new InvalidOperationException("Unsupported order type - expected IPastOrderModel or IClosedOrderInfoModel");
                }
                // Closed orders carry the counteragent as CreditCounteragentId. Past orders carry
                // it as CounteragentTo, whose Id is null when absent.
                List<(Guid PaymentTypeId, Guid? CounteragentId)> creditPayments = (from p in closedOrderInfoModel.BaseOrder.Payments
                    where p.Type.TransactionType == TransactionType.CREDIT
                    select (PaymentTypeId: p.Type.Id, CounteragentId: (Guid?)p.CreditCounteragentId)).ToList();
                counteragentId = TryGetCounteragentFromOrderCreditPayments(creditPayments, paymentType);
                if (!counteragentId.HasValue)
                {
                    LogCannotGetCounteragent(closedOrderInfoModel.Id, paymentType, creditPayments);
                }
            }
            else
            {
                List<(Guid PaymentTypeId, Guid? CounteragentId)> creditPayments = (from p in pastOrderModel.PastOrder.Payments
                    where p.TransactionType == TransactionType.CREDIT
                    select (PaymentTypeId: p.PaymentType.Id, CounteragentId: p.CounteragentTo?.Id)).ToList();
                counteragentId = TryGetCounteragentFromOrderCreditPayments(creditPayments, paymentType);
                if (!counteragentId.HasValue)
                {
                    LogCannotGetCounteragent(pastOrderModel.Id, paymentType, creditPayments);
                }
            }
            return counteragentId.HasValue ? Services.ServerEntities.TryGet<IUser>(counteragentId.Value) : null;
        }

        /// <summary>
        /// Returns a counteragent only in the unambiguous case: exactly one credit payment, made
        /// with the same payment type as the return, with a non-empty counteragent id. For example,
        /// two credit payments give null. One payment with type A while the return uses type B also
        /// gives null.
        /// </summary>
        internal static Guid? TryGetCounteragentFromOrderCreditPayments(IReadOnlyList<(Guid PaymentTypeId, Guid? CounteragentId)> orderCreditPayments, IPaymentType returnPaymentType)
        {
            if (orderCreditPayments == null)
            {
                throw new ArgumentNullException("orderCreditPayments");
            }
            if (returnPaymentType == null)
            {
                throw new ArgumentNullException("returnPaymentType");
            }
            if (orderCreditPayments.Count != 1)
            {
                return null;
            }
            (Guid PaymentTypeId, Guid? CounteragentId) tuple = orderCreditPayments[0];
            if (tuple.PaymentTypeId != returnPaymentType.Id || !tuple.CounteragentId.HasValue || !(tuple.CounteragentId.Value != Guid.Empty))
            {
                return null;
            }
            return tuple.CounteragentId;
        }

        private void LogCannotGetCounteragent(Guid orderId, IPaymentType returnPaymentType, IReadOnlyCollection<(Guid PaymentTypeId, Guid? CounteragentId)> orderCreditPayments)
        {
            // The log line names the order and the return payment type, then lists every credit
            // payment pair so a failed match can be traced.
            string arg = $"Can't determine counteragent for products return for closed order {orderId}. " + $"Selected return payment type = {returnPaymentType.Name} ({returnPaymentType.Id}). ";
            arg = arg + "Closed order credit payments are: '" + string.Join(", ", orderCreditPayments.Select(((Guid PaymentTypeId, Guid? CounteragentId) cp) => $"PaymentTypeId = {cp.PaymentTypeId}, CounteragentId = {cp.CounteragentId}")) + "'.";
            Log.Info(arg);
        }

        private void Events_SelectPaymentType(object sender, RoutedEventArgs e)
        {
            SelectPaymentType();
        }

        /// <summary>
        /// The return's payment type is chosen among the types a return without an order may use
        /// (IPaymentService.IsAvailableForReturnProducts, as the model picks its default).
        /// </summary>
        private void SelectPaymentType()
        {
            var paymentTypes = Services.ServerEntities.GetAllNotDeleted<IPaymentType>()
                .Where(type => Services.Payment.IsAvailableForReturnProducts(type))
                .ToList();
            // With no eligible types an error is shown and model.PaymentType stays unchanged.
            // Cancelling the chooser also leaves it unchanged.
            if (paymentTypes.Count == 0)
            {
                MessageBox.ShowError(CommonLocalResources.SimplePaymentTypeNotFound);
                return;
            }
            var paymentType = ViewManager.ChoosePaymentType(paymentTypes);
            if (paymentType != null)
            {
                model.PaymentType = paymentType;
            }
        }

        /// <summary>
        /// Edits the selected line's open price within the cafe setup limits. It keeps
        /// PayableAmount consistent when the price crosses zero.
        /// </summary>
        private void Events_EditProductOpenPrice(object sender, RoutedEventArgs e)
        {
            decimal minOpenPriceLimit = Services.Config.CafeSetup.Instance.MinOpenPriceLimit;
            decimal? maxOpenPriceLimit = Services.Config.CafeSetup.Instance.MaxOpenPriceLimit;
            // When no maximum is configured, this literal serves as the upper bound; the log
            // labels it MaxProductPrice.
            decimal maxPriceLimit = maxOpenPriceLimit ?? 9999999999.999999999m;
            Log.Info($"On return products '{"Events_EditProductOpenPrice"}', open price min free price limit: {minOpenPriceLimit}, max free price limit: {maxPriceLimit}" + (!maxOpenPriceLimit.HasValue ? " - is set by default: MaxProductPrice" : string.Empty));
            // The popup starts from the line's price when there is an order, and from 0 otherwise.
            decimal? newPrice = ViewManager.ShowMoneyPopup(PastOrdersLocalResources.PriceHeader, minOpenPriceLimit, maxPriceLimit, ((model.Order != null) ? model.SelectedProduct.Price : 0m));
            // Cancelling, or entering the current open price, changes nothing, including
            // CanCancelChanges.
            if (!newPrice.HasValue || model.SelectedProduct.OpenPrice == newPrice.Value)
            {
                return;
            }
            // The zero test uses Price, not OpenPrice. For example, with Amount 2 and Price 0, a
            // new price of 10 adds 2 to PayableAmount. With Price above 0, a new price of 0
            // subtracts Amount.
            if (newPrice.Value > 0m)
            {
                if (model.SelectedProduct.Price == 0m)
                {
                    model.SelectedProduct.PayableAmount += model.SelectedProduct.Amount;
                }
            }
            else if (newPrice.Value == 0m && model.SelectedProduct.Price > 0m)
            {
                model.SelectedProduct.PayableAmount -= model.SelectedProduct.Amount;
            }
            model.SelectedProduct.OpenPrice = newPrice.Value;
            model.CanCancelChanges = true;
        }

        private void Events_AmountEdit(object sender, RoutedEventArgs e)
        {
            // The amount is limited to 0.001..999.999, the same cap AddProduct uses when merging
            // lines. Cancelling leaves it unchanged.
            decimal? newAmount = ViewManager.ShowAmountEditPopup(model.SelectedProduct.Product.BaseProduct, model.SelectedProduct.Amount, 0.001m, 999.999m);
            if (newAmount.HasValue)
            {
                model.SelectedProduct.Amount = newAmount.Value;
            }
        }

        private void Events_Delete(object sender, RoutedEventArgs e)
        {
            DeleteItem(model.SelectedProduct);
        }

        private void DeleteItem(IReturnProductItem item)
        {
            model.DeleteProduct(item);
        }

        /// <summary>
        /// Amounts above 1 drop by one. An amount of 1 or less, such as 0.5, removes the line
        /// instead.
        /// </summary>
        private void Events_AmountDecrease(object sender, RoutedEventArgs e)
        {
            if (model.SelectedProduct.Amount > 1m)
            {
                model.SelectedProduct.Amount--;
            }
            else
            {
                DeleteItem(model.SelectedProduct);
            }
        }

        private void Events_AmountIncrease(object sender, RoutedEventArgs e)
        {
            // Goes through AddProduct, so the unit lands on the last line with the same product
            // and price, which is not necessarily the selected line.
            AddProduct(model.SelectedProduct.Product);
        }

        private void Events_ProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e)
        {
            AddProduct(e.Model, e.Value.Amount);
        }

        private void Events_ProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e)
        {
            // The amount comes from the scanned barcode's container.
            AddProduct(e.Model, e.Value.Container.Amount);
        }

        private void Events_ProductSelected(object sender, ModelEventArgs<IProductModel> e)
        {
            AddProduct(e.Model);
        }

        /// <summary>
        /// Merges into the last line with the same product and the current menu price. A new line
        /// is started when there is none or when the total would exceed 999.999. For example, a
        /// line at 999 plus a scan of 1 gives 1000, so a new line is created with amount 0 and then
        /// raised to 1. Only priced products add to PayableAmount. The touched line becomes the
        /// selected one.
        /// </summary>
        private void AddProduct(IProductModel product, decimal amount = 1m)
        {
            decimal price = model.Menu.DynamicRegion.HierarchicalMenu.ProductPriceProvider.GetPrice(product.BaseProduct);
            IProductSize defaultOrFirstAvailableProductSize = product.BaseProduct.GetDefaultOrFirstAvailableProductSize();
            IReturnProductItem returnProductItem = model.Products.LastOrDefault((IReturnProductItem p) => p.Product == product && p.Price == price);
            if (returnProductItem == null || returnProductItem.Amount + amount > 999.999m)
            {
                returnProductItem = ModelFactory.GetReturnProduct(product.Id, product, defaultOrFirstAvailableProductSize, Guid.Empty, 0.0m);
                returnProductItem.SalePrice = price;
                model.AddProduct(returnProductItem);
            }
            returnProductItem.Amount += amount;
            if (price > 0m)
            {
                returnProductItem.PayableAmount += amount;
            }
            model.SelectedProduct = returnProductItem;
        }

        private void Events_FindProduct(object sender, ModelEventArgs<IDynamicRegionModel> e)
        {
            FoundProductInfo foundProductInfo = ViewManager.ShowProductSearchPopup(e.Model.Filter, e.Model.HierarchicalMenu.ProductPriceProvider);
            if (foundProductInfo == null)
            {
                return;
            }
            IProductModel product = foundProductInfo.Product;
            BarcodeContainer barcode = foundProductInfo.Barcode;
            // A search hit with a barcode is replayed as a barcode scan, so the container amount
            // applies. Otherwise the shared ProductSelected event is raised, which this controller
            // handles by adding one unit.
            if (barcode != null)
            {
                ViewManager.InputEvents.OnProductBarcodeScanned(new ModelEventArgs<IProductModel, BarcodeContainer>(product, barcode));
            }
            else
            {
                IxteMex.Common.Ui.MvcFramework.Events.OnProductSelected(this, product);
            }
        }

        /// <summary>
        /// Relies on Products being ordered with children directly after their parent. A child line
        /// is detached together with the child lines that follow it, up to the next top-level line,
        /// and they all become top-level. A top-level line is attached to the nearest top-level
        /// line above it, and its own children move to that parent too, keeping one level. For
        /// example, in [A, a1, B, b1], choosing B gives B and b1 parent A. In [A, a1, a2, B],
        /// choosing a1 makes a1 and a2 top-level.
        /// </summary>
        private void Events_ReturnProductsChangeItemParent(object sender, RoutedEventArgs routedEventArgs)
        {
            IReturnProductItem item = model.SelectedProduct;
            if (item == null)
            {
                return;
            }
            if (item.Parent != null)
            {
                model.Products.SkipWhile((IReturnProductItem i) => i != item).TakeWhile((IReturnProductItem i) => i.Parent != null).ForEach(delegate(IReturnProductItem i)
                    {
                        i.Parent = null;
                    });
                return;
            }
            IReturnProductItem parent = model.Products.TakeWhile((IReturnProductItem i) => i != item).LastOrDefault((IReturnProductItem i) => i.Parent == null);
            if (parent != null)
            {
                item.Parent = parent;
                model.Products.Where((IReturnProductItem i) => i.Parent == item).ForEach(delegate(IReturnProductItem i)
                {
                    i.Parent = parent;
                });
            }
        }

        private void Events_PerformPluginActionForPastOrder(object sender, ModelEventArgs<IReturnProductsAdditionalOperationsModel> e)
        {
            IPluginButton<(Guid OrderId, ICashRegister CashRegister), IScreenToNavigate> selectedPluginAction;
            // A single plugin action runs without a chooser. Otherwise cancelling the chooser ends
            // the handler.
            if (e.Model.PluginActions.Count == 1)
            {
                selectedPluginAction = e.Model.PluginActions.First();
            }
            else
            {
                Maybe<IPluginButton<(Guid OrderId, ICashRegister CashRegister), IScreenToNavigate>> maybe = ViewManager.ShowPluginActionForPastOrderSelectPopup(e.Model.PluginActions);
                if (!maybe.HasValue)
                {
                    return;
                }
                selectedPluginAction = maybe.Value;
            }
            IScreenToNavigate screenToNavigate = null;
            // SilentBrarovoException is swallowed without a message, while BrarovoException shows
            // its text. In both cases screenToNavigate stays null and is still passed to
            // TryNavigateTo.
            try
            {
                screenToNavigate = ViewManager.ExecuteWithProgressBar((Action<string> changeMessage) => selectedPluginAction.OnClick((model.CurrentOrderInfo.OrderId, model.CashRegister), changeMessage), AdditionalOperationsLocalResources.PerformPluginAction);
            }
            catch (SilentBrarovoException)
            {
            }
            catch (BrarovoException ex)
            {
                MessageBox.ShowError(ex.Message);
            }
            ViewManager.TryNavigateTo(screenToNavigate);
        }

        private void Events_OrganizationDetailsEditForReturnProductsClick(object sender, RoutedEventArgs args)
        {
            // Editing is possible only in FILL_ON_ORGANIZATION_DETAILS mode. The current customer,
            // if there is one, prefills the popup, and cancelling keeps the existing details.
            if (Services.Config.CafeSetup.Instance.InputRequisitesType == InputRequisitesType.FILL_ON_ORGANIZATION_DETAILS)
            {
                ICustomerEntity customer = ((model.OrganizationDetailsInfo != null) ? ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(model.OrganizationDetailsInfo.CustomerId) : null);
                OrganizationDetailsInfo organizationDetailsInfo = ViewManager.ShowOrganizationDetailsEditPopup(customer, true);
                if (organizationDetailsInfo != null)
                {
                    model.OrganizationDetailsInfo = organizationDetailsInfo;
                }
            }
        }

        /// <summary>
        /// Toggles the item and copies its new state across its group. A top-level item updates its
        /// children. A child updates its parent and all siblings. The item then becomes selected
        /// and changes are marked as cancellable.
        /// </summary>
        private void AddOrRemoveItemFromMultipleSelection(IReturnProductItem item)
        {
            item.IsInMultipleSelection = !item.IsInMultipleSelection;
            if (item.Parent == null)
            {
                model.Products.Where((IReturnProductItem p) => p.Parent == item).ForEach(delegate(IReturnProductItem p)
                {
                    p.IsInMultipleSelection = item.IsInMultipleSelection;
                });
            }
            else
            {
                model.Products.Where((IReturnProductItem p) => p == item.Parent || p.Parent == item.Parent).ForEach(delegate(IReturnProductItem p)
                {
                    p.IsInMultipleSelection = item.IsInMultipleSelection;
                });
            }
            model.SelectedProduct = item;
            model.CanCancelChanges = true;
        }

        private void Events_SetMultipleSelection(object sender, RoutedEventArgs e)
        {
            // Only lines with CanReturnItem are selected. Lines that cannot be returned keep their
            // current state.
            model.Products.Where((IReturnProductItem item) => item.CanReturnItem).ForEach(delegate(IReturnProductItem p)
            {
                p.IsInMultipleSelection = true;
            });
            model.CanCancelChanges = true;
        }

        private void Events_ResetMultipleSelection(object sender, RoutedEventArgs e)
        {
            // Clears the flag on returnable lines only. It does not touch CanCancelChanges.
            model.Products.Where((IReturnProductItem item) => item.CanReturnItem).ForEach(delegate(IReturnProductItem p)
            {
                p.IsInMultipleSelection = false;
            });
        }

        private void Events_BuyChequeTypeClick(object sender, RoutedEventArgs e)
        {
            // The two choices pair an FFD cheque type with its display name. Cancelling the
            // chooser keeps the model's current BuyChequeType.
            var items = new[]
            {
                new
                {
                    Type = FfdDocumentType.Buy,
                    Name = BuyChequeLocalResources.ChequeTypeBuy
                },
                new
                {
                    Type = FfdDocumentType.BuyRefund,
                    Name = BuyChequeLocalResources.ChequeTypeBuyRefund
                }
            };
            var maybe = ViewManager.ShowChooserPopup(items, (item) => item.Name, BuyChequeLocalResources.BuyChequeType);
            if (maybe.HasValue)
            {
                model.BuyChequeType = maybe.Value.Type;
            }
        }
    }
}
