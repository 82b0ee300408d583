using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using Rate = Brarovo.CashServer.Services.Data.Rate;
using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

// ReSharper disable InconsistentNaming
// ReSharper disable TooManyArguments

namespace Brarovo.CashServer.Services
{
	/// <summary>
	///  ласс дл€ работы с заказами
	/// </summary>
	public interface IOrderService
	{
		/// <summary>
		///	ак обычно, общий метод  дл€ создани€ заказов.
		/// </summary>
		/// <param name="user">ќфициант или клиент</param>
		/// <param name="orderType">“ип заказа</param>
		/// <param name="routine">ќтметка о регламентном действии(создание регламентного заказа)</param>
		/// <param name="parentOrderId">»дентификатор родительского заказа(если дочерний)</param>
		/// <returns>ѕостроитель нового заказа дл€ дальнейших модификаций</returns> 
		ILockHolder<IBaseOrderBuilder> GetNewOrder(IUser user, IOrderType orderType, CashServerRoutine? routine = null, Guid? parentOrderId = null);

		/// <summary>
		///	ак обычно, общий метод  дл€ создани€ заказов.
		/// </summary>
		/// <param name="user">ќфициант или клиент</param>
		/// <param name="tables">—толы, на которых сидит гость</param>
		/// <param name="orderType">“ип заказа</param>
		/// <param name="routine">ќтметка о регламентном действии(создание регламентного заказа)</param>
		/// <param name="parentOrderId">»дентификатор родительского заказа(если дочерний)</param>
		/// <returns>ѕостроитель нового заказа дл€ дальнейших модификаций</returns> 
		ILockHolder<IBaseOrderBuilder> GetNewOrder(IUser user, TablesList tables, IOrderType orderType, CashServerRoutine? routine = null, Guid? parentOrderId = null);

		/// <summary>
		/// –аботает с одной из цен пром. прайс листа
		/// </summary>
		/// <param name="priceCategory"> атегори€ цен клиента. ≈сли не задано - считаетс€ null </param>
		/// <param name="selectedPriceListDocumentBySchedule"> ѕром. прайс лист, выбранный по расписанию. ≈сли не задано - считаетс€ null </param>
		/// <param name="useBasePriceListDocument"> ѕринудительно прим€ть цены из основного прайс листа. «начение по умолчанию: false </param>
		IProductOrderItemBuilder GetNewProductOrderItem(Guid guid, IProduct dish, IRestaurantSection restaurantSection, IClientPriceCategory priceCategory = null, IPriceListDocument selectedPriceListDocumentBySchedule = null, bool useBasePriceListDocument = false, string barcodeInfo = null);

		/// <summary>
		/// –аботает с одной из цен пром. прайс листа
		/// </summary>
		/// <param name="priceCategory"> атегори€ цен клиента. ≈сли не задано - считаетс€ null </param>
		/// <param name="selectedPriceListDocumentBySchedule"> ѕром. прайс лист, выбранный по расписанию. ≈сли не задано - считаетс€ null </param>
		/// <param name="useBasePriceListDocument"> ѕринудительно прим€ть цены из основного прайс листа. «начение по умолчанию: false </param>
		ICompoundOrderItemBuilder GetNewCompoundOrderItem(Guid id, IProduct dish, IRestaurantSection restaurantSection, IModifierSchema modifierSchema, IClientPriceCategory priceCategory = null, IPriceListDocument selectedPriceListDocumentBySchedule = null, bool useBasePriceListDocument = false);

		/// <param name="product"> ѕродукт составного компонента в меню</param>
		ICompoundItemComponentBuilder GetNewCompountItemComponent(IProduct product);

		/// <param name="id"> идентификатор компонента</param>
		/// <param name="product"> ѕродукт составного компонента в меню</param>
		ICompoundItemComponentBuilder GetNewCompountItemComponent(Guid id, IProduct product);

		void ReplaceCompoundItemComponentProduct(ICompoundItemComponentBuilder component, IProduct product);

		ITimePayServiceOrderItemBuilder GetNewTimePayServiceOrderItem(Guid guid, IProduct dish, RateSchedule rateSchedule, IRestaurantSection restaurantSection);

		/// <param name="sourceActionId"> »д источника, дл€ комбо-товаров равен программе(—ердцу, акции и тд) </param>
		/// <param name="programId"> »д программы, по которой добавлено комбо, например карта гост€ из Ѕэкофиса, «ердце. ≈сли таковой отсутствует, передаем sourceActionId </param>
		IOrderComboBuilder GetNewCombo(Guid sourceActionId, Guid programId, string name, int amount, decimal price, Guid guestId, Guid? id = null, IProductSize size = null, bool isRmsCombo = false);

		/// <summary>
		/// —оздает копию комбо на основании существующей, позывает при добавлении за баллы, т.к. в объекте баллов комбо заморожено
		/// </summary>
		/// <param name="orderCombo">—уществующее комбо</param>
		/// <returns>ƒублирующее комбо</returns>
		IOrderCombo GetNewComboBasedOnExisting(IOrderCombo orderCombo);

		/// <summary>
		/// Works on the whole order builder rather than one combo, so every RMS combo in the order
		/// is covered by a single call.
		/// </summary>
		void SyncRmsComboItemsPredefinedPrice(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// The combo, the order and the price set are passed separately, so the caller decides
		/// which IOrderPrices the combo price is taken from.
		/// </summary>
		void UpdateRmsComboPriceFromItems(IOrderComboBuilder combo, IBaseOrderBuilder order, IOrderPrices prices);

		/// <summary>
		/// рдем копию только дл€ самой позиции, причем существующей позиции. ј не создаем новую!
		/// </summary>
		/// <param name="resetCookingStatus">сбросить статус приготовлени€</param>
		IProductOrderItemBuilder GetCopyOfOrderItem(IProductOrderItem orderItem, bool resetCookingStatus = false);

		/// <summary>
		/// рдем копию только дл€ самой позиции, причем существующей позиции. ј не создаем новую!
		/// </summary>
		/// <param name="resetCookingStatus">сбросить статус приготовлени€</param>
		ICompoundOrderItemBuilder GetCopyOfOrderItem(ICompoundOrderItem orderItem, bool resetCookingStatus = false);

		/// <summary>
		/// рдем копию только дл€ самой позиции, причем существующей позиции. ј не создаем новую! –аспределение модификаторов плоское!
		/// </summary>
		/// <param name="selectedModifierIds"> иды модификаторов, определ€ющие финальное распределение модификаторов </param>
		/// <param name="resetCookingParameters"> Ќастройки приготовлени€ будут использоватьс€ из блюда, а не из дочерней позиции </param>
		/// <param name="resetComment"> –езультирующее блюдо не будет иметь комментариев </param>
		ICompoundOrderItemBuilder GetCopyOfSelectedOrderItem(ICompoundOrderItem orderItem, IEnumerable<Guid> selectedModifierIds, bool resetCookingParameters, bool resetComment);

		/// <summary>
		/// рдем копию только дл€ самой позиции, причем существующей позиции. ј не создаем новую!
		/// </summary>
		IChoiceBindingEntryBuilder GetCopyOfOrderItem(IChoiceBindingEntry modifier);

		/// <summary>
		/// рдем копию дл€ этой позиции
		/// </summary>
		ICookingOrderItemBuilder GetCopyOfOrderItem(ICookingOrderItem cookingItem);

		/// <summary>
		/// —оздает копию блюда в указанных модификаторах, модификаторы плоские!!
		/// </summary>
		/// <param name="orderItem">—ходное блюдо</param>
		/// <param name="selectedModifierIds">»дентификаторы блюд-модификаторов</param>
		IProductOrderItemBuilder GetCopyOfSelectedOrderItem(IProductOrderItem orderItem, IEnumerable<Guid> selectedModifierIds, bool resetCookingParameters, bool resetComment);

		/// <summary>
		/// ¬озвращает все заказы, которые не были удалены.
		/// </summary>
		IReadOnlyCollection<IBaseOrderEntity> GetAllNotDeletedOrders();

		/// <summary>
		/// ¬озвращает список всех не удаленных заказов указанного типа
		/// </summary>
		IReadOnlyCollection<T> GetAllNotDeletedOrders<T>() where T : class, IBaseOrderEntity;

		/// <summary>
		/// ¬озвращает все столы, которые заняты хот€ бы одним не закрытым заказом
		/// </summary>
		IReadOnlyCollection<ITable> GetAllOccupiedTables();

		/// <summary>
		/// Each result entry pairs a product and a size with a decimal amount, the same triplet
		/// shape that CheckStopList and Print take, so this result can be handed to them unchanged.
		/// </summary>
		IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> GetNegativeProductsAmount(IReadOnlyCollection<IRootOrderItemBuilder> items);

		/// <summary>
		/// ”дал€ет указанные позиции.
		/// </summary>
		/// <param name="token">Ћокер кого-либо, с кем взаимодействуем (может не быть)</param>
		IReadOnlyCollection<IRootOrderItem> DeletePrintedRootItems(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems,
			IOrderDeletionMethod deletionMethod, IUser cashier, IAuthData authData, string cause, decimal penalty, Action<string> operationFailedCallback, string comment, 
			ILockedObjectsToken token);

		/// <summary>
		/// ”дал€ет указанные модификаторы.
		/// </summary>
		/// <param name="orderBuilder">«аказ, из которого удал€ютс€ модификаторы.</param>
		/// <param name="parent">ќбладатель модификаторов</param>
		IReadOnlyCollection<IChoiceBindingEntry> DeletePrintedModifiers(IBaseOrderBuilder orderBuilder, IEnumerable<IChoiceBindingEntryBuilder> modifiers, IRootOrderItemBuilder parent,
			IOrderDeletionMethod deletionMethod, IUser cashier, IAuthData authData, string cause, decimal penalty, string comment);

		/// <summary>
		/// Needs an ILockedObjectsToken, unlike RemoveItem, so the caller must already hold the
		/// locks that the token represents.
		/// </summary>
		void DeleteAndUnprocess(IRootOrderItemBuilder orderEntry, IBaseOrderBuilder orderBuilder,
			IOrderDeletionMethod method, ILockedObjectsToken token);

		/// <summary>
		/// ResetConfirmedResultSums clears the sums set here; it takes only the items, so a reset
		/// can cover part of the order.
		/// </summary>
		void RecalculateConfirmedResultSums(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// сбрасывает значение сумм из RecalculateConfirmedResultSums
		/// </summary>
		void ResetConfirmedResultSums(IEnumerable<IRootOrderItemBuilder> itemsToReset);

		/// <summary>
		/// Of the three deletion method factories, only this one records a group and a user; the
		/// cafe and no-writeoff variants take just the removal type and a comment.
		/// </summary>
		IOrderDeletionMethod CreateUserDeletionMethod(IRemovalType removalType, string comment, IGroup group, IUser user);

		IOrderDeletionMethod CreateCafeDeletionMethod(IRemovalType removalType, string comment);

		IOrderDeletionMethod CreateNowriteoffDeletionMethod(IRemovalType removalType, string comment);

		IProductOrderItemComment GetNewProductOrderItemComment(string comment, bool deleted);

		/// <summary>
		/// With generateItemSaleEventIdSecondary left at false, no secondary sale event id is
		/// requested for the new modifier entry.
		/// </summary>
		IChoiceBindingEntryBuilder GetNewChoiceBindingEntry(Guid guid, IFixedSimpleChoiceBinding binding, bool generateItemSaleEventIdSecondary = false);

		/// <summary>
		/// groupRank sets the entry's place among modifiers of parentGroup;
		/// GetGroupChoiceBindingRank gives a value of this kind from the fixed group bindings.
		/// </summary>
		IChoiceBindingEntryBuilder GetNewChoiceBindingEntry(Guid guid, IFixedChildChoiceBinding binding, IProductGroup parentGroup, int groupRank, bool generateItemSaleEventIdSecondary = false);

		IRateScheduleEntryBuilder GetNewRateScheduleEntry(Guid id, Rate rate);

		IRateScheduleEntryBuilder GetNewRateScheduleEntry(Guid id, IProduct rateService);

		/// <summary>
		/// With copyCommentAndWaiter left at false, the comment and waiter of the source item are
		/// not requested in the copy.
		/// </summary>
		ICookingOrderItemBuilder GetNewCookingOrderItem(ICookingOrderItem cookingItem, bool copyCommentAndWaiter = false);

		/// <summary>
		///создает копию блюда и подставл€ет туда вложенные блюда!!!!
		/// </summary>
		// ReSharper disable once InconsistentNaming
		ICompoundOrderItemBuilder GetNewCompoundOrderItem(ICompoundOrderItem compoundOrderItem);

		/// <summary>
		/// ¬озвращает порцию(и) сторно-продажи (если они есть) из указанного заказа, относ€щихс€ к блюду и его модификаторам
		/// </summary>
		/// <param name="itemSaleEventId">»д блюда или модификатора, сторно-продажи которого нужно получить</param>
		/// <returns>—торно-продажи, если найдены. ћогут быть отмененные сторно-продажи дл€ тех же блюд: IItemSaleEvent.CancelledItemSaleEventGUID == itemSaleEventId</returns>
		IEnumerable<IItemSaleEvent> TryGetStornedItemSaleEventsById(Guid itemSaleEventId);

		/// <summary>
		/// ¬озвращает группу порций сторно-продажи, индексированных по иду исходной порции.
		/// </summary>
		/// <param name="sourceEventIds">»ды исходных порций продаж</param>
		/// <returns>—торно-продажи, найденные по иду исходных порций, могут содержать отменные сторно-продажи дл€ тех же блюд: IItemSaleEvent.CancelledItemSaleEventGUID == sourceEventId</returns>
		ILookup<Guid, IItemSaleEvent> GetStornedItemSaleEventsBySourceIds(IReadOnlyCollection<Guid> sourceEventIds);

		/// <summary>
		/// determinator and cashRegisterForReturnCheque are optional, so callers that print no
		/// return cheque can leave both null; canSplit is always required.
		/// </summary>
		IReadOnlyCollection<OrderPaymentInfo> GetOrdersList(
			IBaseOrderBuilder orderBuilder, IUser cashier, ICashRegister defaultCashRegister,
			bool canSplit, ILockedObjectsToken token,
			CallerDeterminator determinator = null, ICashRegister cashRegisterForReturnCheque = null);

		/// <summary>
		///  ¬ернуть true если по заказу есть только принудительно введенные оплаты, false - если все отмененные или не было введено ни одной
		/// </summary>
		/// <param name="order"> аказ, по которому определ€¤етс в этой ситуации</param>
		bool DoesOrderHaveOnlyUnprocessedPayments(IBaseOrder order);


		/// <summary>
		/// Takes many order builders under one composite token, so all of them must be locked
		/// through that token before the call.
		/// </summary>
		void RecalculatePrepayAndDeposit(IEnumerable<IBaseOrderBuilder> orderBuilders, ILockedObjectsToken compositeToken);

		/// <summary>
		/// ѕечатает чек, закрывает заказ, когда он может быть закрыт
		/// </summary>
		/// <param name="orderBuilder">ќбертка заказ.</param>
		/// <param name="cashier">ѕользователь, производ€щий действие.</param>
		/// <param name="deliveryCancellation">—татус закрыти€ доставки, отмена или выполнение.</param>
		/// <param name="token">Ћокер кого-либо, с кем взаимодействуем (может не быть)</param>
		/// <param name="needHideOnCashRegister">”бирать чек с экрана кассы</param>
		/// <returns>true - операци€ была прервана; false - нет</returns>
		bool FastOrderClose(
			IBaseOrderBuilder orderBuilder, IUser cashier, IPermissionChecker permissionChecker,
			IBackgroundRunner backgroundRunner, DeliveryCancellationParams deliveryCancellation,
			ILockedObjectsToken token, ICashDrawer cashDrawer, ICashRegister cashRegister,
			CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage,
			ChequeAdditionalInfo chequeAdditionalInfo = null, bool needHideOnCashRegister = false, bool needOpenDrawer = true,
			DateTime? closeTime = null, bool printNeeded = false, bool isPaymentTypeFastReplacement = false,
			OrganizationDetailsInfo organizationDetailsInfo = null, bool isNeedPrintEInvoiceCheque = false);

		/// <summary>
		/// When defaultCashRegisterIfAmbiguity is false and more than one cash register fits, the
		/// default register is not chosen automatically.
		/// </summary>
		void PrintFiscalChequeBeforePaymentOrder(
			IBaseOrderEntity order,
			IUser user,
			bool defaultCashRegisterIfAmbiguity,
			ChequeAdditionalInfo chequeAdditionalInfo,
			ILockedObjectsToken token,
			CallerDeterminator determinator,
			bool suggestRepeatOnError);

		/// <summary>
		/// Takes a plain order entity rather than a builder, so the caller passes the lock through
		/// token.
		/// </summary>
		void PayOrderAndPayOutOnUser(
			IBaseOrderEntity order,
			IUser user,
			IPaymentType paymentType,
			decimal paySum,
			bool defaultCashRegisterIfAmbiguity,
			ChequeAdditionalInfo chequeAdditionalInfo,
			ILockedObjectsToken token,
			CallerDeterminator determinator,
			bool suggestRepeatOnError);

		/// <summary>
		/// Has no cashier parameter; the acting user is taken from authData and the session.
		/// </summary>
		void CloseAtWaiterExpense(IBaseOrderBuilder orderBuilder, ICafeSession session,
			IAuthData authData, ILockedObjectsToken token, Action<string> changeProgressBarMessage,
			IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, CallerDeterminator determinator,
			bool suggestRepeatOnError);

		/// <summary>
		/// Close runs in steps: ProcessOrderCloseValidating, then
		/// ProcessOrderClosePaymentProcessing, then ProcessOrderCloseAfterPaymentProcessing. Pass
		/// the same orderClosingOperation to every step so that RollbackCloseOrderOperation can
		/// undo a close left unfinished.
		/// </summary>
		void ProcessOrderCloseValidating(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters,
			ILockedObjectsToken token, ILongRunningOperation orderClosingOperation = null);

		/// <summary>
		/// delayedSaver is only in this step's signature, so saving deferred during payment
		/// processing belongs to this step.
		/// </summary>
		void ProcessOrderClosePaymentProcessing(IBaseOrderBuilder orderBuilder, ICafeSession session,
			 IOrderCloseParameters parameters, ILockedObjectsToken token, DelayedOrderSaver delayedSaver,
			Action<string> changeProgressBarMessage, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner,
			CallerDeterminator determinator, bool suggestRepeatOnError, ILongRunningOperation orderClosingOperation = null);

		/// <summary>
		///	егистрирует процесс закрыти€ заказов в транзакционной базе, чтобы определить зависшие заказы (которые по каким-то причинам не закрылись)
		///	и при необходимости вернуть их в состо€ние "до закрыти€"
		/// </summary>
		ILongRunningOperation RegisterClosingOrder(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// isPaymentTypeFastReplacement defaults to false, as it does in FastOrderClose and
		/// ProcessOrderCloseAfterPaymentProcessing; pass the same value to all three when replacing
		/// a payment type.
		/// </summary>
		void ProcessPrintFiscalChequeBeforePaymentOrder(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession,
			IOrderCloseParameters closeParameters, ILockedObjectsToken token,
			CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage,
			bool isPaymentTypeFastReplacement = false);

		/// <summary>
		/// With getNextChequeNumber left at false, no next cheque number is requested for the
		/// parameters built here.
		/// </summary>
		IReadOnlyCollection<IOrderPaymentCloseParameters> GetOrderPaymentCloseParameters(
			IReadOnlyCollection<IPaymentItem> paymentItems, ICashRegister cashRegister, bool getNextChequeNumber = false);

		void ProcessOrderCloseAfterPaymentProcessing(IBaseOrderBuilder orderBuilder, ICafeSession session,
			 IOrderCloseParameters parameters, ILockedObjectsToken token,
			CallerDeterminator determinator, bool suggestRepeatOnError, Action<string> changeProgressBarMessage,
			bool isPaymentTypeFastReplacement = false, ILongRunningOperation orderClosingOperation = null);

		/// <summary>
		/// Works on ids alone, with no lock token, unlike RollbackCloseOrderOperation, which needs
		/// a builder and a token.
		/// </summary>
		void RollbackUnclosedGlobalOrders(IReadOnlyCollection<Guid> ordersIds);

		/// <summary>
		/// orderClosingOperation is the operation returned by RegisterClosingOrder for this order;
		/// null is allowed.
		/// </summary>
		void RollbackCloseOrderOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ILongRunningOperation orderClosingOperation = null);

		/// <summary>
		/// The shorter overload has no price or discount arguments; use the longer one to compute
		/// against a given set of discounts and prices.
		/// </summary>
		decimal GetResultSumWithoutExcludedVat(IBaseOrder order);

		decimal GetResultSumWithoutExcludedVat(IBaseOrder order, IEnumerable<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices);

		decimal GetIncludedFixedVatSum(IBaseOrder order);

		/// <summary>
		/// table is optional; with null, no table is given for choosing the default order type.
		/// </summary>
		IOrderType TryGetDefaultOrderType(ITable table = null);

		/// <summary>
		/// ¬ернуть тип доставки по умолчанию дл€ нового заказа
		/// </summary>
		IOrderType GetDefaultDeliveryOrderType(bool isSelfService);

		/// <summary>
		/// ѕолчить стол по умолчанию(нужно при создании заказа в фаст-фуде).
		/// </summary>
		ITable GetDefaultTable();

		/// <summary>
		/// Five AddGuest overloads: either id or name can be left out, or a guest object built
		/// elsewhere can be attached.
		/// </summary>
		IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, Guid id, string name);

		IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, Guid id);

		IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder, string name);

		IBaseOrderGuest AddGuest(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// Returns nothing, unlike the other AddGuest overloads, because the caller already holds
		/// the guest object.
		/// </summary>
		void AddGuest(IBaseOrderBuilder orderBuilder, IBaseOrderGuest guest);

		/// <summary>
		/// With isPublic left at false, the entry is added or updated as non-public; the same key
		/// replaces the earlier value.
		/// </summary>
		void AddOrUpdateExternalData(IBaseOrderBuilder orderBuilder, string key, string value, bool isPublic = false);

		void DeleteExternalData(IBaseOrderBuilder orderBuilder, string key);

		/// <summary>
		/// With decrementInitialGuestsAmount left at false, removing a guest does not request a
		/// change to the initial guest count.
		/// </summary>
		void RemoveGuest(IBaseOrderBuilder orderBuilder, IBaseOrderGuest guest, bool decrementInitialGuestsAmount = false);

		void RenameGuest(IBaseOrderBuilder order, Guid id, string newName);

		/// <summary>
		/// ѕолучить следующий номер позиции в родительском заказе.
		/// </summary>
		/// <param name="itemOwnerId">»д владельца позиции</param>
		/// <returns>—ледующий номер позиции</returns>
		int GetNextOrderItemOrderRank(IBaseOrderBuilder orderBuilder, Guid itemOwnerId);

		/// <summary>
		/// Ranks a modifier group against the fixed group bindings; the int result has the same
		/// type as the groupRank argument of GetNewChoiceBindingEntry.
		/// </summary>
		int GetGroupChoiceBindingRank(IProductGroup modifierProductGroup, IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers);

		void AddItem(IBaseOrderBuilder orderBuilder, IRootOrderItemBuilder orderItem);

		/// <summary>
		/// sendItemSaleEventForRemovedItemsOnOrderClosed has no default, so every caller must
		/// choose whether removed items still produce sale events when the order closes.
		/// </summary>
		void RemoveItem(IBaseOrderBuilder orderBuilder, IRootOrderItemBuilder orderItem, bool sendItemSaleEventForRemovedItemsOnOrderClosed);

		void RemoveItems(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems, bool sendItemSaleEventForRemovedItemsOnOrderClosed);

		void RemoveModifier(IBaseOrderBuilder orderBuilder, IProductOrderItemBuilder parentItem, IChoiceBindingEntryBuilder orderEntry);

		/// <summary>
		/// Preliminary payments exist only on delivery orders, so this method takes an
		/// IDeliveryOrderBuilder; external payments are added with AddExternalPaymentItem.
		/// </summary>
		void AddPreliminaryPaymentItem(IDeliveryOrderBuilder orderBuilder, IPaymentItem paymentItem);

		void RemovePreliminaryPaymentItem(IDeliveryOrderBuilder orderBuilder, IPaymentItem paymentItem);

		void AddExternalPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem);

		/// <summary>
		/// The only difference from RemoveExternalPaymentItemForce is the IPermissionChecker; the
		/// Force variant takes none.
		/// </summary>
		void RemoveExternalPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, IPermissionChecker permissionChecker);

		void RemoveExternalPaymentItemForce(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem);

		void UnprocessPaymentItem(IBaseOrderBuilder orderBuilder, IPaymentItem paymentItem, ICafeSession cafeSession,
			IPermissionChecker permissionChecker, ILockedObjectsToken token, Action<string> changeProgressBarMessage);

		/// <summary>
		/// guestId may be null, so a payment can be created without a guest.
		/// </summary>
		IPaymentItem CreatePaymentItem(IPaymentType paymentType, Guid? guestId);

		/// <summary>
		/// The cash overload also takes CurrencyInfo, so a cash payment records its currency.
		/// </summary>
		IPaymentItem CreatePaymentItem(ICashPaymentType paymentType, CurrencyInfo currencyInfo, Guid? guestId);

		IDonationInfo CreateDonationInfo(IDonationType donationType, IAccount account);

		/// <summary>
		/// Unlike SplitCookingItem, this takes no order builder, so only the item is handed over.
		/// </summary>
		void ChangeCookingItemAmount(ICookingOrderItemBuilder cookingItem, decimal amount);

		/// <summary>
		/// –азбивает позицию на две, раздел€€ ее количество по указанному.
		/// </summary>
		T SplitCookingItem<T>(IBaseOrderBuilder order, T item, decimal amount)
			where T : ICookingOrderItemBuilder;

		/// <summary>
		/// The split is checked against the given prices and payment discounts, so pass the same
		/// ones used to compute the sums.
		/// </summary>
		bool CanSplitOrderItem(IBaseOrder order, IRootOrderItem orderItem, decimal amount, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts);

		/// <summary>
		/// nonSplitableItems is an out parameter and is always assigned, whatever the result.
		/// </summary>
		bool CanSplitAllOrderItems(IBaseOrder order, decimal splitSum,
			IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
			out IReadOnlyCollection<IRootOrderItem> nonSplitableItems);

		/// <param name="order">«аказ</param>
		/// <param name="guest">ѕолучатель</param>
		void MoveOrderItemToAnotherGuest(IBaseOrderBuilder order, IRootOrderItemBuilder cookingItem, IBaseOrderGuest guest);

		void MoveProductsToAnotherGuest(IBaseOrderBuilder order, IReadOnlyCollection<IRootOrderItemBuilder> itemsToMove, IBaseOrderGuest destinationGuest);

		/// <summary>
		/// conventionalAmount is an int while parentAmount is a decimal, so the two are not the
		/// same kind of quantity.
		/// </summary>
		decimal GetAbsoluteModifierAmount(IChoiceBindingEntry modifier, decimal parentAmount, int conventionalAmount);

		/// <summary>
		/// amountIndependentOfParentAmount sets whether a change from previousProductAmount to
		/// newProductAmount is meant to rescale the modifier amount.
		/// </summary>
		decimal GetModifierAmount(decimal modifierAmount, decimal previousProductAmount, decimal newProductAmount, bool amountIndependentOfParentAmount);

		/// <param name="sourceOrder">исходный заказ</param>
		/// <param name="targetOrder">целевой заказ</param>
		void CopyAndSplitDiscounts(IBaseOrderBuilder sourceOrder, IBaseOrderBuilder targetOrder, bool moveFliers, ILockedObjectsToken token, IEnumerable<IDiscountItem> discountItemsToCopy, decimal guestDiscountRatio);

		/// <summary>
		/// amount is the quantity moved to destinationItem, used when discounts applied to selected
		/// items are copied along with a split.
		/// </summary>
		void CopySelectivelyAppliedDiscounts(IBaseOrderBuilder orderBuilder, ICookingOrderItemBuilder destinationItem, decimal amount);

		/// <param name="deliveryCancellation">—татус закрыти€ доставки, отмена или выполнение.</param>
		/// <param name="token">Ћокер кого-либо, с кем взаимодействуем (может не быть)</param>
		/// <param name="cashier">—чет кассира</param>
		bool DeleteOrder(
			IBaseOrderBuilder orderBuilder,
			DeliveryCancellationParams deliveryCancellation,
			ILockedObjectsToken token,
			IUser cashier,
			IPermissionChecker permissionChecker,
			IBackgroundRunner backgroundRunner,
			Action<string> changeProgressBarMessage,
			CallerDeterminator determinator,
			bool suggestRepeatOnError,
			bool deletingAfterServiceOrderItemProcessingFailed = false,
			ICafeSession session = null,
			bool doActionBeforeDelete = true,
			ICashRegister receiptCashRegister = null);

		/// <summary>
		/// DeleteOrder runs this step when doActionBeforeDelete is left at true; call it directly
		/// only when that flag is false.
		/// </summary>
		void ActionOnBeforeDelete(IBaseOrderBuilder orderBuilder, IUser cashier, Action<string> changeProgressBarMessage);

		IEnumerable<IRootOrderItem> GetIncludedItems(IBaseOrder order);

		IEnumerable<IRootOrderItemBuilder> GetIncludedItems(IBaseOrderBuilder order);

		IEnumerable<IRootOrderItemBuilder> GetNotPrintedItems(IBaseOrderBuilder orderBuilder);

		IEnumerable<IDishOrderEntryBuilder> GetIncludedEntries(IBaseOrderBuilder order);

		/// <summary>
		/// defaultCashRegister is optional; with null, no register is given for choosing the
		/// taxation systems.
		/// </summary>
		IReadOnlyCollection<TaxationSystem> GetOrderTaxationSystems(IBaseOrderBuilder order, ICashRegister defaultCashRegister = null);

		bool NeedToSplitOrderBySettings(IGroup group);

		/// <summary>
		/// Returns a bool so the caller can tell whether the given waiter ended up on the order.
		/// </summary>
		bool EnsureWaiter(IBaseOrderBuilder orderBuilder, IUser waiter);

		/// <summary>
		/// Takes IOrderPrices so that the deleted new entry can be matched to its prices.
		/// </summary>
		void NewEntryDeleted(IBaseOrderBuilder orderBuilder, IDishOrderEntry orderEntry, IOrderPrices orderPrices);

		void SetItemsPrintedInServiceCheque(IBaseOrderBuilder orderBuilder, IEnumerable<IRootOrderItemBuilder> orderItems, IUser user = null);

		/// <summary>
		/// serveTimeFunc returns a nullable time for each item, so it can give no serve time for a
		/// particular item.
		/// </summary>
		void ServeUnservedItems(IBaseOrderBuilder orderBuilder, Func<ICookingOrderItemBuilder, DateTime?> serveTimeFunc);

		/// <summary>
		/// isTimePeak and cookingStartedByWaiter are both required, so every start records whether
		/// the waiter started it.
		/// </summary>
		void SetCookingStarted(ICookingOrderItemBuilder orderItem, DateTime time, bool isTimePeak, bool cookingStartedByWaiter);

		void SetCookingFinishTime(ICookingOrderItemBuilder orderItem, DateTime? cookingFinishTime, bool byUser);

		void SetPackedTime(ICookingOrderItemBuilder orderItem, DateTime? packedTime);

		/// <summary>
		/// servedOrUnservedByUser tells whether a user made the change; a null serveTime passes no
		/// serve time.
		/// </summary>
		void SetServeTime(ICookingOrderItemBuilder orderItem, DateTime? serveTime, bool servedOrUnservedByUser);

		void SetDeliveryCookingFinishTime(IBaseOrderBuilder orderBuilder);

		void SetDeliveryPackedTime(IBaseOrderBuilder orderBuilder);

		void UnfixPrices(IBaseOrderBuilder orderBuilder);

		void UnfixCurrencyRates(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// UnfixVat reverses this call; fixing needs the cash register, prices, taxes and
		/// discounts, while unfixing needs only the order.
		/// </summary>
		void FixVat(IBaseOrderBuilder orderBuilder, ICashRegister cashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> discounts);

		void UnfixVat(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// Made for one order builder, so a counter belongs to one order.
		/// </summary>
		IPrinterCounter CreatePrinterCounter(IBaseOrderBuilder orderBuilder);

		bool DoesOrderHaveProcessedPayments(IBaseOrder order);

		IRestaurantSection TryGetFastFoodSection();

		/// <summary>
		/// needPrintAndChangeProductsAmount has no default and must always be given.
		/// </summary>
		bool CheckStopListAndBillOrder(IBaseOrderBuilder orderBuilder, IUser currentUser, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ICashRegister cashRegister, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool needPrintAndChangeProductsAmount, ILockedObjectsToken token);

		/// <summary>
		/// Everything after token is optional; needPrintProducts defaults to true, so products are
		/// printed unless the caller passes false.
		/// </summary>
		void Bill(IBaseOrderBuilder orderBuilder, IUser cashier, IBackgroundRunner backgroundRunner, ILockedObjectsToken token,
			ICashRegister cashRegister = null, IOrderPrices orderPrices = null, IOrderTaxes orderTaxes = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null, bool needPrintProducts = true);

		/// <summary>
		/// Has no cashier and no price arguments, only the builder, runner and token.
		/// </summary>
		void NonLockingBill(IBaseOrderBuilder orderBuilder, IBackgroundRunner backgroundRunner, ILockedObjectsToken token);

		/// <summary>
		/// unconfirmedBillCancellation has no default, so callers must say whether an unconfirmed
		/// bill is being cancelled.
		/// </summary>
		void CancelBill(IBaseOrderBuilder orderBuilder, IUser authUser, bool unconfirmedBillCancellation, ILockedObjectsToken token);

		/// <summary>
		/// With isSkipCheckPermission left at false, permissionChecker is expected to be non-null.
		/// </summary>
		bool CheckStopList(IReadOnlyCollection<Triplet<IProduct, IProductSize, decimal>> nonPrintedEntries, IPermissionChecker permissionChecker, bool isSkipCheckPermission = false);

		/// <summary>
		/// cookingStartedByWaiter means the same as the flag of SetCookingStarted.
		/// </summary>
		void StartProductsCooking(IBaseOrderBuilder orderBuilder, IReadOnlyCollection<ICookingOrderItemBuilder> products, bool cookingStartedByWaiter, ILockedObjectsToken token);

		/// <summary>
		/// Maps each product to its section and a list of kitchen sections; UpgradeCookingPlaces,
		/// ChangeOrderTables and MoveProductsToAnotherOrder take a dictionary of this shape.
		/// </summary>
		Dictionary<IProduct, ValueTuple<IRestaurantSection, IReadOnlyList<IRestaurantSection>>> CollectCookingPlaces(IEnumerable<IRootOrderItem> orderItems, IRestaurantSection newRestaurantSection);

		void UpgradeCookingPlaces(IEnumerable<IRootOrderItemBuilder> orderItems,
			IReadOnlyDictionary<IProduct, ValueTuple<IRestaurantSection, IReadOnlyList<IRestaurantSection>>>  cookingPlaceDictionary);

		/// <summary>
		/// Returns a bool, so the caller can tell whether initialisation succeeded.
		/// </summary>
		bool Init();

		/// <param name="withAllTaxes">ƒл€ расчета слипов учитываем и сбор</param>
		decimal GetExcludedTaxSumForOrder(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes);

		/// <summary>
		/// Per-entry excluded tax; the IncludingDiscount variant computes the same figure with
		/// discounts taken into account.
		/// </summary>
		decimal GetExcludedTaxSumForOrderEntry(IDishOrderEntry item, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes);

		decimal GetExcludedTaxSumForOrderEntryIncludingDiscount(IDishOrderEntry item, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, bool withAllTaxes);

		decimal GetIncludedVatSumForOrderEntry(IDishOrderEntry item, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderTaxes orderTaxes);

		/// <summary>
		/// The Price variants take a price and an amount; the Cost variants take a ready cost, so
		/// do not pass a cost to a Price method.
		/// </summary>
		decimal GetOrderEntryPriceWithVat(IDishOrderEntry orderEntry, decimal price, decimal amount, IBaseOrder order, ITaxCategory taxCategory, IReadOnlyCollection<IAppliedDiscountItem> discounts);

		decimal GetOrderEntryCostWithVat(IDishOrderEntry orderEntry, decimal cost, IBaseOrder order, ITaxCategory taxCategory, IReadOnlyCollection<IAppliedDiscountItem> discounts);

		/// <summary>
		/// midpointRoundingTowardsZero has no default, so every caller chooses how a value exactly
		/// halfway between two rounded values is rounded.
		/// </summary>
		decimal GetOrderEntryPriceWithAllTaxes(IBaseOrder order, IDishOrderEntry orderEntry, ITaxCategory taxCategory, IOrderEntryLocalTax taxes, decimal price, decimal amount, 
			IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero);

		decimal GetOrderEntryCostWithAllTaxes(IBaseOrder order, IDishOrderEntry orderEntry, ITaxCategory taxCategory, IOrderEntryLocalTax taxes, decimal cost,
			IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero);

		/// <summary>
		/// Prices and taxes are optional here; passing them lets the caller supply the prices and
		/// taxes already in use.
		/// </summary>
		decimal GetSplitVatSumForWholeOrder(IBaseOrder order, IOrderPrices orderPrices = null, IOrderTaxes orderTaxes = null);

		/// <param name="order">«аказ с позици€ми</param>
		decimal GetSplitVatSumForGuest(IBaseOrder order, Guid guestId, IOrderPrices orderPrices = null, IOrderTaxes orderTaxes = null, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts = null);

		/// <summary>
		/// Returns an IOrderEntryLocalTax, the type that GetOrderEntryPriceWithAllTaxes and
		/// GetOrderEntryCostWithAllTaxes take as taxes.
		/// </summary>
		IOrderEntryLocalTax GetLocalTaxesData(IDishOrderEntry orderEntry, IBaseOrder order, ITaxCategory taxCategory, IOrderEntryPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, bool midpointRoundingTowardsZero);

		(decimal discountBeforeVat, decimal discountAfterVat) GetDiscountSums(IBaseOrder order, IDishOrderEntry orderEntry, IReadOnlyCollection<IAppliedDiscountItem> discounts);

		/// <summary>
		/// Whether this returns true or false, a result is given for every entry.
		/// </summary>
		bool HasLocalTaxesNotInPrice(IDishOrderEntry orderEntry, IBaseOrder order);

		/// <summary>
		/// cashRegister is optional; with null, no register is given for the VAT data.
		/// </summary>
		VatData GetVatData(ITaxCategory taxCategory, ICashRegister cashRegister = null);

		decimal GetOrderEntryResultSum(IDishOrderEntry entry, IBaseOrder order, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IOrderTaxes orderTaxes);

		/// <summary>
		/// Prices, discounts and taxes are all optional.
		/// </summary>
		decimal GetResultSum(IBaseOrder order, IOrderPrices orderPrices = null, IReadOnlyCollection<IAppliedDiscountItem> discounts = null, IOrderTaxes orderTaxes = null);

		/// <summary>
		/// The overload without prices takes no IOrderPrices; pass prices to use a specific price
		/// set.
		/// </summary>
		decimal GetFullSum(IBaseOrder order);

		decimal GetFullSum(IBaseOrder order, IOrderPrices orderPrices);

		/// <summary>
		/// guestAndPayments lets a guest id be null, and selectedGuestId may be null too.
		/// </summary>
		IReadOnlyCollection<VatInvoiceOrderItem> BuildEInvoiceOrderItems(IBaseOrderEntity order, IReadOnlyCollection<(Guid? GuestId, decimal TotalGuestPaySum)> guestAndPayments, Guid? selectedGuestId, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderTaxes orderTaxes);

		/// <summary>
		/// preferredOrders is a separate argument from cashRegistersId, so the caller can name the
		/// orders it prefers when looking for a problem payment order.
		/// </summary>
		IBaseOrderEntity GetFirstOpenedProblemPaymentOrder(IEnumerable<Guid> cashRegistersId, IReadOnlyCollection<IBaseOrderEntity> preferredOrders);

		IBaseOrderEntity GetFirstOpenedProblemPrepayOrder(IEnumerable<Guid> cashRegistersId, IReadOnlyCollection<IBaseOrderEntity> preferredOrders);

		/// <summary>
		/// ѕровер€ет можно ли редактировать заказ, на котором есть фискализационные проблемы
		/// </summary>
		bool CanEditOrderWithFiscalizationError(IBaseOrder order);

		/// <summary>
		/// ѕровер€ет, ожидает ли заказ фискализации
		/// </summary>
		bool HasFiscalizationError(IBaseOrder order);

		/// <summary>
		/// Needs the cash register, prices, discounts and taxes, the same inputs that go into
		/// computing the cheque.
		/// </summary>
		bool CheckAvailablePrintFiscalChequeBeforePaymentOrder(IBaseOrder order, ICashRegister cashRegister, IOrderPrices orderPrices, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderTaxes orderTaxes);

		/// <summary>
		/// cashRegisterId is an out value and may be null.
		/// </summary>
		bool CheckAvailableCloseFiscalizedOrderBeforePayment(IBaseOrder order, out Guid? cashRegisterId);

		/// <summary>
		/// ¬носит предоплату
		/// </summary>
		/// <param name="orderBuilder">ќбертка заказа</param>
		/// <param name="token">Ћокер кого-либо, с кем взаимодействуем (может не быть)</param>
		/// <param name="taxationSystem">Ќалогова€ система</param>
		/// <param name="organizationDetails">»нформаци€ об организации</param>
		void AddPrepays(
			IBaseOrderBuilder orderBuilder, ICafeSession cafesession, IReadOnlyCollection<IPaymentItem> items,
			IAuthData authData, ILockedObjectsToken token, ICashDrawer externalCashDrawer,
			Action<string> changeProgressBarMessage, ChequeAdditionalInfo chequeAdditionalInfo,
			TaxationSystem taxationSystem, OrganizationDetailsInfo organizationDetails, Guid? guestId,
			bool preferDetailed, IReadOnlyCollection<IAppliedDiscountItem> discounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
			CallerDeterminator determinator, bool suggestRepeatOnError);

		/// <summary>
		/// isCancellation, isPrepayReturnFiscal and isPrepaidInClosedCafeSession have no defaults,
		/// so every caller must choose each flag.
		/// </summary>
		void DeletePrepay(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem item, IAuthData authData,
			ILockedObjectsToken token, ICashDrawer externalCashDrawer, Action<string> changeProgressBarMessage,
			ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, bool isPrepayReturnFiscal, bool isPrepaidInClosedCafeSession, 
			IOrderPrices orderPrices, CallerDeterminator determinator, bool suggestRepeatOnError);

		/// <summary>
		/// DeleteDonation takes the same arguments, so a donation is added and removed under the
		/// same session and lock.
		/// </summary>
		void AddDonation(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem item, IUser cashier,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage);

		void DeleteDonation(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IPaymentItem item, IUser cashier,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage);

		/// <returns>—татус предоплаты и кассовую сессию</returns>
		(PrepayStatus status, ICafeSession session) CheckPrepayStatusAndGetCafeSessionForDeleting(Guid prepaySessionId, ICashRegister prepayCashRegister);

		/// <summary>
		/// Compares the prepay against a total computed from the given discounts, prices and taxes.
		/// </summary>
		bool IsPrepaySumExceedsTotalSum(IBaseOrder order, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, IOrderPrices orderPrices, IOrderTaxes orderTaxes);

		/// <summary>
		/// A single payment item is checked and processed, unlike AddPrepays, which takes a
		/// collection of items.
		/// </summary>
		void CheckAndProcessPrepay(IBaseOrderBuilder orderBuilder, IPaymentItem item, ICafeSession cafeSession, IUser cashier,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage);

		/// <summary>
		/// Returns a string rather than a bool, so the result can carry a message.
		/// </summary>
		string CheckAvailableRepaymentSum(ICafeSession cafeSession, ICashDrawer externalCashDrawer, decimal cashPaymentSum);

		/// <summary>
		/// clonedOrderBuilder is a second order builder; CreateClonedOrderForStorning produces an
		/// order of that kind under a lock holder.
		/// </summary>
		AgentPostResult Storno(
			IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, IAuthData auth, IBaseOrderBuilder clonedOrderBuilder, ICashDrawer externalCashDrawer,
			ILockedObjectsToken token, Action<string> changeProgressBarMessage, bool isPaymentTypeFastReplacement, bool needCancelBill, bool needHideOnCashRegister,
			ChequeAdditionalInfo chequeAdditionalInfo, IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, bool fastCancel, IUser currentUser, CallerDeterminator determinator, bool suggestRepeatOnError,
			OrganizationDetailsInfo organizationDetails = null, bool isReturnPayment = false);

		/// <summary>
		/// Takes the AgentPostResult returned by Storno.
		/// </summary>
		void StornoOnSession(
			AgentPostResult stornoResult, ICafeSession cafeSession, IBaseOrderBuilder order, IAuthData auth, IUser cashier,
			bool retryOnValidate, ICashDrawer cashDrawer, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
			bool needHideOnCashRegister = false);

		/// <summary>
		/// Works on a PastOrder rather than a builder; NewOrderAfterStornoOnCloseSession takes the
		/// same PastOrder together with a new payment type.
		/// </summary>
		void StornoOnClosedSession(PastOrder pastOrder, IAuthData auth, IUser cashier, ICafeSession cafeSession);

		void NewOrderAfterStornoOnCloseSession(PastOrder pastOrder, IAuthData auth, IUser cashier, IPaymentType newPaymentType);

		/// <summary>
		/// Returns a lock holder; the caller must dispose of it to release the cloned order.
		/// </summary>
		ILockHolder<IBaseOrderBuilder> CreateClonedOrderForStorning(IBaseOrderEntity order, ILockedObjectsToken token);

		/// <summary>
		/// oldGuestIdsToNewIds maps each old guest id to its new id.
		/// </summary>
		IBaseOrderBuilder CreateNewOrderBasedOn(IBaseOrderBuilder order, int newNumber, out Dictionary<Guid, Guid> oldGuestIdsToNewIds);

		IReadOnlyCollection<ICustomerEntity> GetOrderCustomers(IBaseOrder order);

		IReadOnlyCollection<ICommonOrderEntity> GetLinkedOrders(ICustomer customer);

		void AssignPriceCategory(IBaseOrderBuilder orderBuilder, IAppliedPriceCategory appliedPriceCategory);

		void DeletePriceCategory(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// ¬ернет необходмые параметры закрыти€ заказа
		/// </summary>
		IOrderCloseParameters BuildOrderCloseParameters(
			IUser currentUser,
			IBaseOrder order,
			IAuthData authData,
			ICafeSession cafeSession,
			ICashDrawer externalCashDrawer,
			decimal changeSum,
			Pair<IPaymentType, decimal>? nonCashChange,
			bool needHideOnCashRegister,
			OrganizationDetailsInfo organizationDetails,
			PaCompanyDetails paCompanyDetails,
			ChequeAdditionalInfo chequeAdditionalInfo,
			IOrderPrices orderPrices,
			IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> paymentDiscounts,
			TaxationSystem taxationSystem,
			DateTime closeTime,
			bool isNeedPrintEInvoiceCheque,
			decimal nondiscountRoundingSum = 0);

		/// <summary>
		/// The result is ordered, so the caller can rely on the ordering as returned.
		/// </summary>
		IOrderedEnumerable<IOrderType> GetOrderedAvailableOrderTypes(bool isDeliveryOrder);

		decimal GetProcessedPaymentSum(IBaseOrder baseOrder);

		bool AllItemsProcessed(IBaseOrder baseOrder);

		void DeletePayments(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// This check takes an explicit now; pass the same time to DoTimeDependentChangesToOrder so
		/// both use one moment.
		/// </summary>
		bool TimeDependentChangesToOrderRequired(IBaseOrder order, DateTime now);

		/// <summary>
		/// ≈сли нужно, выполнить корректировку заказа в ответ на прошедшее врем€
		/// </summary>
		void DoTimeDependentChangesAndPrintDelayedItems(IBaseOrderBuilder orderBuilder, DateTime now, bool raiseEvents, ILockedObjectsToken token, IUser user = null);

		/// <summary>
		/// Returns a bool, so the caller can tell what the print attempt yielded.
		/// </summary>
		bool PrintDelayedItems(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IUser user = null);

		/// <summary>
		/// raiseEvents has no default, so callers choose whether events are raised.
		/// </summary>
		bool DoTimeDependentChangesToOrder(IBaseOrderBuilder orderBuilder, DateTime now, bool raiseEvents);

		/// <summary>
		/// Sums one time-paid service for the given time limit.
		/// </summary>
		decimal GetSumForTimeLimit(ITimePayServiceOrderItem item, IBaseOrder order, DateTime now, TimeSpan timeLimit);

		/// <param name="now">“екущее врем€</param>
		TimeSpan GetTotalElapsedTime(ITimePayServiceOrderItem item, DateTime now);

		/// <summary>
		/// StartTimePayService and StopTimePayService both take the owning order;
		/// TryGetStartedTimePayService returns null when none is found.
		/// </summary>
		void StartTimePayService(ITimePayServiceOrderItemBuilder service, IBaseOrderBuilder order);

		void StopTimePayService(ITimePayServiceOrderItemBuilder service, IBaseOrderBuilder order);

		/// <summary>
		/// paymentsLimit may be null, so a card can be bound without a limit.
		/// </summary>
		void BindToClientCard(IBaseOrderBuilder order, string cardTrack, decimal? paymentsLimit);

		void UnbindFromClient(IBaseOrderBuilder order);

		bool HasEditPermissions(IBaseOrder order, IUser currentUser);

		bool HasNotDeletedProducts(IBaseOrder order);

		bool HasPrintedNotDeletedProducts(IBaseOrder order);

		bool HasNonPrintedNotDeletedProducts(IBaseOrder order);

		bool IsEmpty(IBaseOrder order);

		bool IsEmptyFastChequeOrder(IBaseOrder order);

		bool IsDonated(IBaseOrder order);

		bool IsPrepaid(IBaseOrder order);

		bool CanDelete(IBaseOrder order);

		IQuickLabels GetFastMenuQuickLabels(IRestaurantSection section);

		/// <summary>
		/// deliveryCancellation is optional here, unlike DeleteOrder, where it is required.
		/// </summary>
		void DeleteOrderWithoutEvents(IBaseOrderEntity order, ILockedObjectsToken lockedObjects, IUser user, 
			CallerDeterminator determinator, DeliveryCancellationParams deliveryCancellation = null);

		bool CanDeleteOutOfSession(IBaseOrder order);

		void SaveEventsForDeletedOrder(IBaseOrderBuilder orderBuilder, IUser cashier, ICafeSession session);

		/// <summary>
		/// With resetItemWaiters left at false, the items are not asked to change their own waiter.
		/// </summary>
		void ChangeWaiter(IBaseOrderBuilder order, IUser newWaiter, bool resetItemWaiters = false);

		void ResetLastChangeTimeByWaiterToNow(IBaseOrderBuilder orderBuilder);

		void ChangeOrderPosition(IBaseOrderBuilder orderBuilder, int newPositionsAtWaiterOrders);

		/// <summary>
		/// fakeOrderId and orderNum identify the order these events are saved under;
		/// sourceOrderInfo and groupOrderInfo add the source and group order.
		/// </summary>
		void ProcessEvents(
			ICafeSession session, IPaymentType paymentType, IRestaurantSection section, 
			IReadOnlyCollection<ReturnProductData> products, IUser cashier, IAuthData authData, Guid fakeOrderId, int orderNum, OrderIdAndNum sourceOrderInfo, 
			OrderIdAndNum groupOrderInfo, decimal sum, IPaymentTypeToRegisterIdMapping paymentMapping,
			IRemovalType removalType, IOrderType orderType, bool withWriteoff, IConfigurablePaymentType documentPaymentType, 
			string fiscalChequeNumber, string comment, string originName, IBankTransactionDetails bankTransactionDetails = null, IUser counteragent = null);

		/// <summary>
		/// Takes the price first and the item second.
		/// </summary>
		void SetOpenPrice(decimal price, IProductOrderItemBuilder orderItemBuilder);

		/// <summary>
		/// The cooking place dictionary has the same shape as the result of CollectCookingPlaces.
		/// </summary>
		void ChangeOrderTables(IBaseOrderBuilder orderBuilder, TablesList tablesList, IReadOnlyDictionary<IProduct, (IRestaurantSection CurrentSection, IReadOnlyList<IRestaurantSection> AvailibleSections)> cookingPlaceDictionary);

		/// <summary>
		/// ≈сли нужно, преобразовать заказ в стол-сервис
		/// </summary>
		bool ConvertToTableServiceOrderIfNeed(IBaseOrderBuilder orderBuilder);

		/// <summary>
		/// tabName is given as a plain string.
		/// </summary>
		void SetOrderAsTab(IBaseOrderBuilder orderBuilder, string tabName);

		/// <summary>
		/// newGuests lists the guests created in the target order.
		/// </summary>
		void MoveProductsToAnotherOrder(IBaseOrderBuilder orderBuilderFrom, IBaseOrderBuilder orderBuilderTo, IReadOnlyCollection<IRootOrderItemBuilder> itemsToMove, IReadOnlyList<IBaseOrderGuest> newGuests, IReadOnlyDictionary<IProduct, (IRestaurantSection Place, IReadOnlyList<IRestaurantSection> ReserveCookingPlaces)> cookingPlaceDictionary);

		void PrintOrderMoveCheque(IBaseOrderBuilder orderFrom, IBaseOrderBuilder orderTo);

		/// <summary>
		/// showMsg and errorMsg are optional; with showMsg null, no callback is given for a
		/// message.
		/// </summary>
		bool CheckOrderClosedOnCurrentTerminal(IBaseOrder order, Action<string> showMsg = null, string errorMsg = null);

		bool CheckCanStornoPastOrder(PastOrder order, Action<string> showMsg = null, string errorMsg = null);

		/// <summary>
		/// showMsg takes three strings here, while the other check methods take a one-string
		/// callback.
		/// </summary>
		bool CheckCanCloseDeliveryOrderOnCurrentTerminal(IBaseOrder order, Action<string, string, string> showMsg = null, string msg = null);

		ITimePayServiceOrderItemBuilder TryGetStartedTimePayService(IBaseOrderBuilder order);

		void MarkOrderAsAdditional(IBaseOrderBuilder current, IBaseOrderBuilder parent);

		(decimal newSumDeltaForSourceOrder, decimal newSumDeltaForChildOrder) GetSplitOrderItemsProportions(IBaseOrderBuilder orderBuilder, decimal childPaymentSum, IOrderPrices prices);

		/// <summary>
		/// ѕереносит блюда выбранного гост€ в новый заказ, в котором создаетс€ один гость.
		/// </summary>
		ILockHolder<IBaseOrderBuilder> CreateChildOrderForGuest(IBaseOrderEntity sourceOrder, Guid childOrderGuestId, decimal childSum, 
			ILockedObjectsToken token, Action<string> changeProgressBarMessage);

		/// <summary>
		/// Takes the deleted order itself, so it is called once the deletion is done.
		/// </summary>
		void UpdateChildOrderPaymentEventsAfterOrderDeletion(IBaseOrder deletedOrder);

		#region ¬ыбивка документов

		/// <summary>
		/// isNeedPrintMemoCheque has no default and must always be given.
		/// </summary>
		void PrintCashMemo(IBaseOrder order, ICafeSession cafeSession, IUser currentUser, bool isNeedPrintMemoCheque);

		/// <summary>
		/// guestAndSums lets a guest id be null.
		/// </summary>
		void ProcessVatInvoiceForGuest(IBaseOrderBuilder orderBuilder, ICafeSession session, Guid targetGuestId,
			IReadOnlyCollection<(Guid? GuestId, decimal Sum)> guestAndSums, PaCompanyDetails paCompanyDetails);

		void PrintDetailedVatInvoiceReport(IBaseOrderBuilder orderBuilder, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscounts, ICafeSession cafeSession, IReadOnlyCollection<(Guid? PayGuestId, decimal Sum)> guestAndPayments, Guid targetGuestId);

		/// <summary>
		/// Both print flags are required.
		/// </summary>
		void PrintVatInvoiceReport(IBaseOrderBuilder orderBuilder, ICafeSession cafeSession, bool isNeedPrintMemoCheque, bool isNeedPrintEInvoiceCheque);

		/// <summary>
		/// detailedItems and paymentItems are out parameters and are assigned before return.
		/// </summary>
		DetailedVatInvoice CreateDetailedVatInvoice(Guid id, IBaseOrderBuilder orderBuilder, ICafeSession session, 
			IReadOnlyCollection<(Guid? GuestId, decimal Sum)> guestAndSums, Guid? selectedGuestId, VatInvoiceParameters vatInvoiceParameters, 
			PaCompanyDetails paCompanyDetails, out IReadOnlyList<DetailedVatInvoiceItem> detailedItems, out Dictionary<IPaymentType, decimal> paymentItems);
		
		#endregion

		/// <summary>
		/// itemsToPrint is a List, which allows the list to be changed, unlike the read-only
		/// collection that Print takes.
		/// </summary>
		ServicePrintResult CheckAndPrint(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint, 
			IPermissionChecker permissionChecker, ILockedObjectsToken token, bool isDeliveryOrder = false, IUser user = null);

		/// <summary>
		/// needToPrintItems defaults to true; pass false to run Print without printing the items.
		/// </summary>
		ServicePrintResult Print(
			IBaseOrderBuilder orderBuilder, IReadOnlyCollection<IRootOrderItemBuilder> items, IReadOnlyList<Triplet<IProduct, IProductSize, decimal>> productAndAmountDifferences,
			IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ILockedObjectsToken token, IUser user = null, bool needToPrintItems = true);

		/// <summary>
		/// repeatPrint marks a reprint, and silentMode has no default.
		/// </summary>
		void PrintDeliveryStickers(IDeliveryOrder order, ICustomer customer, IReadOnlyCollection<ICookingOrderItem> itemsToPrint, bool repeatPrint, bool silentMode);

		/// <summary>
		/// itemsToPrint is a List here as well.
		/// </summary>
		ServicePrintResult NotifyBeforeServiceChequeSubscribers(
			IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint,
			IBackgroundRunner backgroundRunner, ILockedObjectsToken token);

		/// <summary>
		/// Returns a bool, so the caller can tell the outcome of the print.
		/// </summary>
		bool PrintWithoutChecks(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner);

		/// <summary>
		/// itemsToPrint is a List, as in CheckAndPrint.
		/// </summary>
		bool DoActionsBeforeServicePrint(IBaseOrderBuilder orderBuilder, List<IRootOrderItemBuilder> itemsToPrint,
			IPermissionChecker permissionChecker, IBackgroundRunner backgroundRunner, ILockedObjectsToken token);

		/// <summary>
		/// orderPricingTime may be null; orderBuilder is optional.
		/// </summary>
		bool CheckOrderEntriesIncludedInMenuByPriceList(
			IEnumerable<IRootOrderItem> orderItemsSource, IRestaurantSection restaurantSection, IClientPriceCategory clientPriceCategory,
			DateTime? orderPricingTime, bool isDeliveryOrder, IPermissionChecker permissionChecker, IBaseOrderBuilder orderBuilder = null);

		/// <summary>
		/// Returns a nullable-style result, so callers handle the case where no register is found.
		/// </summary>
		ICashRegister TryGetCashRegisterForReturnFiscalChequeBeforePayment(IBaseOrder order);

		/// <summary>
		/// payIn has no default, so callers choose the direction of the correction.
		/// </summary>
		void CorrectionPayInOutFfd11(ICashRegister cashRegister, IUser cashier, ILongRunningOperationBuilder lroBuilder, decimal sum, bool payIn, Action<string> changeProgressBarMessage);
		/// <summary>
		/// Two overloads take either a register id, which may be null, or a register object.
		/// </summary>
		string CreateUseTerminalErrorMessage(Guid? cashRegisterId, string errorMessage);
		string CreateUseTerminalErrorMessage(ICashRegister cashRegister, string errorMessage);
	}
}
