/*
 * Implements part of a sealed adapter that exposes cash-server services to plugins through the V7
 * API. Most methods check their arguments, look up server entities through Services or
 * ServerEntities, and use a Projector to turn them into API objects, or hand API input to a server
 * service. The change-feed methods wrap each entity as a ChangeWithRevision that pairs a
 * ChangedEntity with its SyncRevision. The handler and callback methods wrap plugin delegates so
 * that server code receives server types, and they use the shared plugin field for log text and
 * for registration keys. The lookup methods map discounts, payments and kitchen cooking items back
 * to their owning orders.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Cups;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CashServer.Services.OperationsGateway;
using Brarovo.CashServer.Services.ProductStocks;
using Brarovo.CashServer.Services.Remotes.Kitchen;
using Brarovo.CashServer.Services.Survey;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Discounts;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Nomenclature;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Common.MvcFramework.Domain.PluginView;
using IxteMex.Common.MvcFramework.ModelFactories.CafeSession;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.MvcFramework.Presentation.PluginView;
using IxteMex.Common.Services;
using Brarovo.Logging;
using Brarovo.MvcFramework;
using CookingScenario = Brarovo.CashServer.Services.CookingScenario;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IContainer = Brarovo.CashServer.Services.Data.IContainer;
using Constants = Brarovo.Data.Constants;
using IDiscountCard = IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard;
using IOrderType = IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType;
using IPaymentType = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductCategory = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory;
using IProductGroup = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup;
using IProductScale = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale;
using IProductSize = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize;
using ICompoundItemTemplate = IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IRestaurantSection = IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminalsGroup = IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup;
using IRole = IxteMexApiV7::IxteMex.Api.Data.Security.IRole;
using ISurveyItem = IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem;
using ITable = IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable;
using IUser = IxteMexApiV7::IxteMex.Api.Data.Security.IUser;
using IKitchenOrder = IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IProductStocksList = IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList;
using IDeliveryCancelCause = IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IRegion = IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion;
using ICity = IxteMexApiV7::IxteMex.Api.Data.Brd.ICity;
using IMarketingSource = IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource;
using ITaxCategory = IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;
using OrderStatus = Brarovo.CashServer.Services.Data.OrderStatus;
using PastOrderItem = Brarovo.Data.PastOrderItem;
using PastOrderPayment = Brarovo.Data.PastOrderPayment;
using Printing = Brarovo.CashServer.Services.Data.Printing;
using TextDocumentExtensions = IxteMexApiV7::IxteMex.Api.Data.Cheques.TextDocumentExtensions;
using FrontApi = IxteMex.Api;
using Projector = IxteMex.Api.V7.Data.Projector;
using IxteMex.Api.Extensions.CookingScenario;
using IxteMex.Common.MvcFramework.ModelInterfaces.Cook;
using Brarovo.CrossPlatformUtils;

namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	[SkipInnerExceptionLogging]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <inheritdoc />
		public bool NotifyExternalPayment(Guid paymentTypeId, string paymentId)
		{
			// The payment type id is turned into a localization key, and that key is matched
			// against the Name of each external payment type's payment system using string.Equals,
			// an ordinal, case-sensitive comparison. Types with no payment system are skipped, and
			// only the first match is used.
			var paymentSystemKey = PaymentServiceInternal.GetLocalizationKeyName(paymentTypeId);
			var paymentType = Services.PaymentTypes.GetAllExternal().FirstOrDefault(pt =>
				pt.PaymentSystem != null && pt.PaymentSystem.Name.Equals(paymentSystemKey));
			// When no external payment type matches, the method returns false and updates nothing.
			// Otherwise the result of UpdateExternal for the matched type is returned.
			if (paymentType == null)
			{
				return false;
			}

			return Services.PaymentTypes.UpdateExternal(paymentType.Id);
		}
#pragma warning disable 612

		/// <inheritdoc />
		public bool NotifyExternalEvent()
		{
			return Services.PaymentTypes.UpdateAllExternal();
		}
#pragma warning restore 612

		/// <inheritdoc />
		public Guid GetOrderIdByDiscount(Guid discountTypeId, Guid discountId)
		{
			// An unknown or deleted discount type stops the lookup with an APIEntityException
			// whose message includes the id that was passed in.
			var discountType = Services.Discounts.TryGetDiscountType(discountTypeId);
			if (discountType == null)
			{
				throw new APIEntityException("Invalid or deleted discount type id: " + discountTypeId + ".");
			}

			// The server discount type is projected to its API form because
			// FindDiscountSpecificItem takes the API type.
			var apiDiscountType = Projector.Instance.CreateFrom(discountType);
			var discountItem = Services.Discounts.FindDiscountSpecificItem(apiDiscountType, discountId);
			// The result is the Id of the order that owns the discount item, so the caller gets
			// the order and not the item.
			return discountItem.Order.Id;
		}

		/// <inheritdoc />
		public PickedPayment GetOrderIdByPayment(Guid paymentTypeId, Guid paymentId)
		{
			// The filter is deferred, so local cash registers are evaluated again each time
			// Contains below tests a group key.
			var localCashRegisters = ServerEntities.CashRegisters.Where(x => x.Type == CashRegisterType.Local);
			// An unknown payment type id raises an APIEntityException with the localized
			// "PaymentTypeWasNotFound" message.
			var cashServerPaymentType = Services.PaymentTypes.TryGetById(paymentTypeId);
			if (cashServerPaymentType == null)
				throw new APIEntityException(LocalizationManager.GetString("PaymentTypeWasNotFound", paymentTypeId));
			var apiPaymentType = Projector.Instance.CreateFrom(cashServerPaymentType);
			// The API payment item is resolved back to the server IPaymentItem, and its order is
			// then loaded by id so that the concrete order kind can be tested below.
			var apiPaymentItem = Services.Payments.FindPaymentItem(apiPaymentType, paymentId);
			var paymentItem = Services.ServerEntities.Get<IPaymentItem>(apiPaymentItem.Id);
			var order1 = Services.OrderServices.ServerEntities.Orders.GetById(paymentItem.Order.Id);
			// For an IPaymentOrder, the sum of this single payment item is returned with
			// OrderType.ReserveOrder, and the other payments on the order are not totalled.
			if (order1 is IPaymentOrder)
				return new PickedPayment(order1.Id, apiPaymentItem.Sum, OrderType.ReserveOrder);

			// Delivery orders report the delivery's OrderIdentifier, not the entity Id. The sum is
			// the total of all non-deleted prepayments above BrarovoMath.Epsilon, rounded to 2
			// places. For example, 10.004 plus 5.001 gives 15.00.
			if (order1 is IDeliveryOrderEntity)
			{
				var order1Id = order1.Id;
				var deliveryOrder1Id = Services.Deliveries.GetById(paymentItem.Order.Id).OrderInfo.OrderIdentifier;
				decimal paidSum = Services.ServerEntities.PrepaymentPayments
					.Where(i => i.Order.Id == order1Id && i.IsDeleted == false && i.Sum > BrarovoMath.Epsilon)
					.Sum(i => i.Sum);
				decimal roundedPaidSum = (decimal)CurrencyDecimalPlaces.Round(paidSum, 2);
				return new PickedPayment(deliveryOrder1Id, roundedPaidSum, OrderType.DeliveryOrder);
			}

			// Only payment items above this threshold count. A 0.01 payment passes, and 0.005 is
			// dropped.
			var minValue = 0.009999999000M;
			// Candidate items belong to the same order, use Pay, Prepay or Give, exceed the
			// threshold, and are processed either locally or on an external device. They are then
			// grouped by the cash register that took them.
			var paymentsByRegister = ServerEntities.PaymentItems
				.Where(i => i.Order.Id == paymentItem.Order.Id && ((IBaseOrder)paymentItem.Order).Status != OrderStatus.Deleted &&
				(i.PaymentAction == PaymentAction.Pay || i.PaymentAction == PaymentAction.Prepay || i.PaymentAction == PaymentAction.Give) && i.Sum > minValue && (i.IsProcessed || i.IsProcessedOnExternalDevice))
				.GroupBy(i => i.CashRegister);
			// When no item qualifies, the exception names the order number, or 0 when the order is
			// not an IOrder.
			if (!paymentsByRegister.Any())
			{
				throw new APIEntityException("Order " + (paymentItem.Order is IOrder ? ((IOrder)paymentItem.Order).Number : 0) + " has no processed payment.");
			}

			// The first group whose register is local is chosen. If none is local,
			// Enumerable.First throws InvalidOperationException.
			var payments = paymentsByRegister.First(g => localCashRegisters.Contains(g.Key))
				.ToList();

			// Bounds the loop below. The counter starts at 50 and is decremented after each pass
			// that finds no positive sum, so the exception comes on the 51st such pass.
			var currencyError = 50;
			for (var i = 1; true; i++)
			{
				// Only items of the requested payment type are summed, and Give amounts count as
				// negative. For example, Pay 100 and Give 20 of the same type give 80.
				var sum = (payments
					.Where(j => ((IReferentialEntity)j.PaymentType).Id == paymentTypeId)
					.Select(j => j.PaymentAction == PaymentAction.Give ? -j.Sum : j.Sum)).Sum();
				var roundedPaymentSum = (decimal)CurrencyDecimalPlaces.Round(sum, 2);
				// Only a rounded sum above zero is returned, tagged as RegularOrder with the
				// entity's order id. A zero or negative sum leads to another pass.
				if (roundedPaymentSum > decimal.Zero)
					return new PickedPayment(paymentItem.Order.Id, roundedPaymentSum, OrderType.RegularOrder);

				payments = paymentsByRegister.First(g => localCashRegisters.Contains(g.Key))
					.ToList();
				// Once the counter drops below zero, an APIEntity2Exception is raised with the
				// payment id and the payment type id.
				if (--currencyError < 0)
					throw new APIEntity2Exception("CanNotGetPaymentTypeSumForPaymentItem", paymentId, "IPaymentType", paymentTypeId);
			}
		}

		/// <inheritdoc />
		public Tuple<Guid, OrderAndItemDto> GetOrderIdByResourceItemOrItemComponent(Guid itemId, ItemCategory category, CookingRequestStatus status)
		{
			// A missing cooking item raises NotFoundException with the "KitchenOrderCookingItem"
			// entity name and the item id.
			var order = Services.Kitchen.Get<IKitchenOrderCookingItem>(itemId);
			if (null == order)
				throw new NotFoundException("KitchenOrderCookingItem", itemId);
			// A projector built for this cooking item provides the price, discount and tax lookups
			// keyed by the item. These are needed to project it together with its order data.
			var projector = new Projector(order);
			// Returns the owning order id together with a DTO of the projected item. The caller's
			// status and category are copied into the DTO unchanged.
			return Tuple.Create(
				order.Order.Id,
				new OrderAndItemDto(
					projector.CreateFrom(order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]),
					status,
					category));
		}

		/// <inheritdoc />
		public Guid GetOrderIdByResourceItemOrItemModifier(Guid itemId, ItemCategory category)
		{
			IOrderCookingItem item;
			// The category decides which kitchen cooking-item type is fetched and which order item
			// it unwraps to: a component, an item or a modifier. Any other category raises
			// NotFoundException.
			switch (category)
			{
				case ItemCategory.ItemComponent:
					{
						var orderItemComponent = Services.Kitchen
							.Get<IKitchenOrderItemComponentCookingItem>(itemId);
						item = orderItemComponent.OrderItemComponent;
						break;
					}
				case ItemCategory.Item:
					{
						var orderItem = Services.Kitchen.Get<IKitchenOrderItemCookingItem>(itemId);
						item = orderItem.OrderItem;
						break;
					}
				case ItemCategory.Modifier:
					{
						var orderItemModifier = Services.Kitchen
							.Get<IKitchenOrderItemModifierCookingItem>(itemId);
						item = orderItemModifier.OrderItemModifier;
						break;
					}
				default:
					throw new NotFoundException("KitchenOrderCookingItem", itemId);
			}

			// In every branch the answer is the order of the unwrapped item, not the id of the
			// kitchen entity.
			return item.Order.Id;
		}

		/// <inheritdoc />
		public FrontApi.V7.Data.Plugins.Extensions.V7 GetV7PluginExtensions(string pluginName)
		{
			// A new V7 extensions object is created on each call and carries only the plugin name.
			return new FrontApi.V7.Data.Plugins.Extensions.V7(pluginName);
		}

		/// <inheritdoc />
		public void AssertOrderNotLocked(Guid orderId)
		{
			Services.OrderLocks.AssertOrderNotLocked(orderId);
		}

		/// <inheritdoc />
		public void AssertCheckNotLocked(IClassCheck check)
		{
			Services.OrderLocks.AssertCheckNotLocked(check);
		}

		/// <inheritdoc />
		public void AssertCheckRegister(IOrder apiOrder, IClassCheck clientCheck)
		{
			// The order and check are both loaded as server entities. An order that came from RMS
			// is rejected with a localized ApiException before the register check runs.
			var baseOrderEntity = Services.ServerEntities.Get<IBaseOrderEntity>(apiOrder.Id);
			var cashServerCheck = Services.CheckServices.GetById(clientCheck.Id);
			if (baseOrderEntity.IsFromRms)
				throw new ApiException(LocalizationManager.GetString("OperationCanNotBePerformedFromRms"));
			// For orders not from RMS, the server's own register assertion decides whether the
			// check passes.
			Services.CheckServices.AssertCheckRegister(baseOrderEntity, cashServerCheck);
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ICashCurrency> GetSupportedCurrencies()
		{
			// The local terminal's agent id selects which payment systems are active. Each active
			// system contributes its currencies.
			var local = Services.Terminals.GetLocal();
			// Currencies offered by several payment systems are collapsed into one entry by
			// Distinct, after ordering by Name, and each remaining currency is projected to
			// ICashCurrency.
			return Services.Payments.GetActivePaymentSystems(local.AgentId)
				.SelectMany(systemId => Services.PaymentSystems.GetByIdRequired(systemId).Currencies.Select(c => c.Currency))
				.OrderBy(c => c.Name)
				.Distinct()
				.Select(Projector.Instance.CreateFrom)
				.ToList()
				.AsReadOnly();
		}

		/// <inheritdoc />
		public bool CanPrintImageInAsyncMode(IImage image, Guid printingDeviceId)
		{
			// Both handles are loaded by the same image id and are disposed when the using blocks
			// end, after CheckoutService has made its decision.
			using (var thumbnail = Services.Images.TryGetById(image.Id))
			using (var fullSized = Services.Images.TryGetById(image.Id))
			{
				if (CheckoutService.CanPrintImageInAsyncMode(thumbnail, fullSized, printingDeviceId))
					return true;
			}

			// Reached only when CheckoutService reports that async image printing is not possible.
			return false;
		}

		/// <inheritdoc />
		public void AssertCanProcessPayment(Guid orderId, Guid paymentTypeId)
		{
			Services.Payments.AssertCanProcessPayment(orderId, paymentTypeId, false);
		}

		/// <inheritdoc />
		public IReadOnlyList<IPlugin> AllPlugins()
		{

			// Each server plugin is mapped to its API form through
			// FrontPluginExtensions.ToApiPlugin and returned as an array.
			return Services.Plugins.GetPlugins()
				.Select(FrontPluginExtensions.ToApiPlugin)
				.ToArray();
		}

		/// <inheritdoc />
		public FrontApi.V7.Data.Plugins.Extensions.V6 GetV6PluginExtensions(string pluginName)
		{
			return new FrontApi.V7.Data.Plugins.Extensions.V6(pluginName);
		}

		/// <inheritdoc />
		public IReadOnlyCollection<IPaymentItem> RestorePaymentItems(
			IReadOnlyCollection<IPaymentItem> paymentPaymentItem)
		{
			return PaymentServiceInternal.RestorePaymentItems(paymentPaymentItem);
		}

		/// <inheritdoc />
		public bool HasCommandResultData(Guid commandResultDataId)
		{
			return Services.CommandResults.HasCommandResultData(commandResultDataId);
		}

		/// <inheritdoc />
		public bool UpdatePrintStamp(Guid reportId, byte[] signedStampBytes, Guid? printingDeviceId)
		{
			// Enumerable.First throws InvalidOperationException when no report has this id.
			var report = Services.Reports.Where(r => r.Id == reportId).First();
			// The signed stamp bytes are wrapped with the encoding of the printing device that
			// belongs to the report's printer, and are then applied to the report.
			var result = Services.Printing.UpdatePrintStamp(report, new PrintStamp(Services.Reports.GetReportPrinter(report).Properties.PrintingDevice.Encoding, signedStampBytes), printingDeviceId);

			// A reprint happens only when a device id was given and the stamp update reported no
			// error. The report is then printed on that device's printer and marked as printed.
			if (printingDeviceId.HasValue && result.Error == null)
			{
				var printingDevice = Services.PrintingDevices.GetByIdRequired(printingDeviceId.Value);
				var printer = Services.PrintingDevices.GetPrinter(printingDeviceId.Value);
				Services.Printing.PrintReports(
					new[] { report },
					printer,
					null as IPrintingDevice,
					Services.PrintingDevices.GetCustomers(printingDevice, printingDeviceId.Value));
				Services.Reports.SetPrinted(report);
			}

			// Success means that the stamp update produced no error. The outcome of printing does
			// not affect the return value.
			return result.Error == null;
		}

		/// <inheritdoc />
		public void SetPrinted(Guid reportId)
		{
			// Uses the same lookup rule as UpdatePrintStamp: First throws when the id is unknown.
			var report = Services.Reports.Where(r => r.Id == reportId).First();
			Services.Reports.SetPrinted(report);
		}

		/// <inheritdoc />
		public string EncodeGroup(Guid groupId, Guid passcardStart, Guid passcardEnd)
		{
			// Delegates to Group.EncodeGroup with the group id, the passcard start and the
			// passcard end.
			return Group.EncodeGroup(
				groupId,
				passcardStart,
				passcardEnd,
				"");
		}

		/// <inheritdoc />
		public IContainer TryGetBarcodeContainer(string barcode)
		{
			// Finds the first product where the First part of any barcode equals the given string.
			// That product is then fetched again by id as a Product, and Guid.Empty is passed when
			// nothing matched.
			var product = ServerEntities.Products.FirstOrDefault(p => p.Barcodes.Select(b => b.First).Contains(barcode));
			return ServerEntities.Products.TryGet<Product>(product != null ? product.Id : Guid.Empty);
		}

		/// <inheritdoc />
		public void SetConnectionParametersFromExtensions(FrontApi.V7.Data.Plugins.Extensions.V6 pluginExtensions, BrarovoConnectionParameters parameters)
		{
			// Only the connection parameters are handed to the client's connection manager.
			Services.Client.ConnectionManager.SetConnectionParameters(parameters);
		}

		/// <inheritdoc />
		public bool SetLocalTerminalGroup(Guid groupId)
		{
			// Collects the agent ids of every terminal whose type is SelectedByUser or Local. The
			// group change is applied to all of them together.
			var localTerminalAgents = Services.ServerEntities.Terminals
				.Where(i => i.TerminalType == AgentDeviceType.SelectedByUser || i.TerminalType == AgentDeviceType.Local)
				.Select(i => i.AgentId)
				.ToArray();

			return Services.Terminals.SetLocalTerminalGroup(groupId, localTerminalAgents);
		}
		/// <inheritdoc />
		public bool IsFeatureEnabled(string xpath)
		{
			return Services.Features.IsEnabled(xpath);
		}

		/// <inheritdoc />
		public IReadOnlyCollection<TerminalPromotions> GetTerminalCampaigns()
		{
			return Services.Terminals.GetCampaigns();
		}

		/// <inheritdoc />
		public DateTime SelectDateForTerminalCampaign(Guid campaignId, IReadOnlyCollection<DateTime> dates)
		{
			return Services.Terminals.SelectDateForCampaign(campaignId, dates);
		}

		/// <inheritdoc />
		public IList<IChequePrintingResult> PrintDocument(TextDocumentExtensions extensions, IReadOnlyCollection<CustomerBonusesModel> bonuses)
		{
			// Both arguments are required, and a null one raises ArgumentNullException before
			// anything is printed.
			if (extensions == null)
				throw new ArgumentNullException(nameof(extensions));
			if (bonuses == null)
				throw new ArgumentNullException(nameof(bonuses));

			// The API extensions are rebuilt as the server TextDocumentExtensions type from their
			// before-document and after-document parts, and each bonus model is projected to its
			// server form.
			var cashServerExtensions = new Brarovo.CashServer.Services.Data.TextDocumentExtensions(extensions.BeforeDocument, extensions.AfterDocument);
			var serverBonuses = bonuses.Select(Projector.Instance.CreateFrom).ToArray();

			return Services.Printing.PrintDocument(cashServerExtensions, serverBonuses);
		}
#pragma warning disable 612

		/// <inheritdoc />
		public bool ChangeCredentials(string login, string password, Guid newRoleId)
		{
			return Services.Users.ChangeCredentials(login, password, newRoleId);
		}
#pragma warning restore 612

		/// <inheritdoc />
		public bool ChangeCredentialsByUserCode(int userCode, Guid newRoleId)
		{
			return Services.Users.ChangeCredentialsByUserSecretCode(userCode, newRoleId);
		}

		/// <inheritdoc />
		public bool IsAtLeastOneTerminalIsInAnInconsistentCashSessionState()
		{
			// Returns a flag held by SessionServiceInternal instead of computing it here.
			return SessionServiceInternal.CashRegistersAreInAnInconsistentSessionState;
		}

		/// <inheritdoc />
		public void GetLightweightOrderHistoryEventsAfter(IStopListUpdate update, int revisionFrom, out IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IOrder>, int>> changedOrders, out IReadOnlyList<ChangedEntity<IOrder>> deletedOrders)
		{
			// The update is required and revisionFrom must not be negative. A revisionFrom of 0 is
			// allowed and admits every positive revision.
			if (null == update)
				throw new ArgumentNullException(nameof(update));
			if (revisionFrom < 0)
				throw new ArgumentException("revisionFrom < 0");

			// Changed orders must have a revision strictly above revisionFrom and a valid status.
			// They are sorted by revision, and Distinct with the entity-id comparer keeps the
			// first entry met after the sort. Orders also listed as deleted are dropped. For
			// example, with revisionFrom 10 and entries A@12, B@11 and A@15, the result is B@11
			// then A@12.
			var projector = new Projector();
			var deletedOrdersSet = new HashSet<Guid>(update.DeletedOrders.Select(order => order.Id));
			changedOrders = update.ChangedOrders
				.Where(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid(true))
				.OrderBy(order => order.SyncRevision)
				.Distinct(EntityIdEqualityComparer<IBaseOrder>.Default)
				.Where(order => !deletedOrdersSet.Contains(order.Id))
				.Select(order => new ChangeWithRevision<ChangedEntity<IOrder>, int>(new ChangedEntity<IOrder>(order.Id, projector.CreateFrom(order)), order.SyncRevision))
				.ToList();
			// Deleted orders are reported with a null entity and are not filtered by revision, so
			// each DeletedOrders entry appears.
			deletedOrders = update.DeletedOrders
				.Select(deletedOrder => new ChangedEntity<IOrder>(deletedOrder.Id, null))
				.ToList();
		}

		/// <inheritdoc />
		public void GetDeleteLightweightOrderHistoryEventsAfter(IStopListUpdate update, int revisionFrom, out IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IOrder>, int>> changedOrders)
		{
			// Uses the same checks and pipeline as the method above, but only changed orders are
			// produced and the comparer is typed for ICommonOrderEntity.
			if (null == update)
				throw new ArgumentNullException(nameof(update));
			if (revisionFrom < 0)
				throw new ArgumentException("revisionFrom < 0");

			var projector = new Projector();
			var deletedOrdersSet = new HashSet<Guid>(update.DeletedOrders.Select(order => order.Id));
			changedOrders = update.ChangedOrders
				.Where(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid(true))
				.OrderBy(order => order.SyncRevision)
				.Distinct(EntityIdEqualityComparer<ICommonOrderEntity>.Default)
				.Where(order => !deletedOrdersSet.Contains(order.Id))
				.Select(order => new ChangeWithRevision<ChangedEntity<IOrder>, int>(new ChangedEntity<IOrder>(order.Id, projector.CreateFrom(order)), order.SyncRevision))
				.ToList();
		}

		/// <inheritdoc />
		public void GetLightweightDeliveryOrderHistoryEventsAfter(IStopListUpdate update, int revisionFrom, out IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IDeliveryOrder>, int>> changedOrders, out IReadOnlyList<ChangedEntity<IDeliveryOrder>> deletedOrders)
		{
			if (null == update)
				throw new ArgumentNullException(nameof(update));
			if (revisionFrom < 0)
				throw new ArgumentException("revisionFrom < 0");

			var projector = new Projector();
			var deletedOrdersSet = new HashSet<Guid>(update.DeletedOrders.Select(order => order.Id));
			// Changed entries come from DeliveryOrders, while the exclusion set and the deleted
			// list come from DeletedOrders.
			changedOrders = update.DeliveryOrders
				.Where(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid(true))
				.OrderBy(order => order.SyncRevision)
				.Distinct(EntityIdEqualityComparer<IDeliveryOrderEntity>.Default)
				.Where(order => !deletedOrdersSet.Contains(order.Id))
				.Select(order => new ChangeWithRevision<ChangedEntity<IDeliveryOrder>, int>(new ChangedEntity<IDeliveryOrder>(order.Id, projector.CreateFrom(order)), order.SyncRevision))
				.ToList();
			deletedOrders = update.DeletedOrders
				.Select(deletedOrder => new ChangedEntity<IDeliveryOrder>(deletedOrder.Id, null))
				.ToList();
		}

		/// <inheritdoc />
		public void GetReserveHistoryEventsAfter(IStopListUpdate update, int revisionFrom, out IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IReserve>, int>> changedReserves, out IReadOnlyList<ChangedEntity<IReserve>> deletedReserves)
		{
			// Applies the same argument rules as the order variants. The exception names the
			// parameter with a literal string.
			if (update == null)
				throw new ArgumentNullException("update");
			if (revisionFrom < 0)
				throw new ArgumentException("revisionFrom < 0");

			var projector = new Projector();
			// Unlike the order variants, reserves are filtered only by revision and deletion, with
			// no status check.
			var deletedReservesIds = update.DeletedReserves.Select(id => id.Id).ToHashSet();
			changedReserves = update.Reserves
				.Where(reserve => reserve.SyncRevision > revisionFrom)
				.OrderBy(order => order.SyncRevision)
				.Distinct(EntityIdEqualityComparer<IReserveEntity>.Default)
				.Where(order => !deletedReservesIds.Contains(order.Id))
				.Select(order => new ChangeWithRevision<ChangedEntity<IReserve>, int>(new ChangedEntity<IReserve>(order.Id, projector.CreateFrom(order)), order.SyncRevision))
				.ToList();
			// Each deleted reserve is reported with a null entity, whatever its revision.
			deletedReserves = update.DeletedReserves
				.Select(deletedOrder => new ChangedEntity<IReserve>(deletedOrder.Id, null))
				.ToList();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IUser>, int>> GetUsersChanges()
		{
			// Returns a full snapshot, with no revision filter. Every user is paired with its
			// current SyncRevision, and a fresh projector is created per call.
			var projector = new Projector();
			return Services.ServerEntities.Users.Select(e =>
				new ChangeWithRevision<ChangedEntity<IUser>, int>(
					new ChangedEntity<IUser>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IRole>, int>> GetRolesChanges()
		{
			// Roles use the same snapshot pattern: every role, projected, with its SyncRevision.
			var projector = new Projector();
			return Services.ServerEntities.Roles.Select(e =>
				new ChangeWithRevision<ChangedEntity<IRole>, int>(
					new ChangedEntity<IRole>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ITable>, int>> GetTablesChanges()
		{
			var projector = new Projector();
			// Tables are returned as a full snapshot in the same way.
			return Services.ServerEntities.Tables.Select(e =>
				new ChangeWithRevision<ChangedEntity<ITable>, int>(
					new ChangedEntity<ITable>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IRestaurantSection>, int>> GetRestaurantSectionsChanges()
		{
			var projector = new Projector();
			// Restaurant sections are returned as a full snapshot with their revisions.
			return Services.ServerEntities.RestaurantSections.Select(e =>
				new ChangeWithRevision<ChangedEntity<IRestaurantSection>, int>(
					new ChangedEntity<IRestaurantSection>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ITerminalsGroup>, int>> GetTerminalsGroupsChanges()
		{
			var projector = new Projector();
			// Terminal groups come from ServerEntities.Groups and are returned as a full snapshot.
			return Services.ServerEntities.Groups.Select(e =>
				new ChangeWithRevision<ChangedEntity<ITerminalsGroup>, int>(
					new ChangedEntity<ITerminalsGroup>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IOrderType>, int>> GetOrderTypesChanges()
		{
			var projector = new Projector();
			// Order types are returned as a full snapshot with their revisions.
			return Services.ServerEntities.OrderTypes.Select(e =>
				new ChangeWithRevision<ChangedEntity<IOrderType>, int>(
					new ChangedEntity<IOrderType>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IOrderType>, int>> GetOrderTypesConfigurationChanges()
		{
			var projector = new Projector();
			// Builds the same list as GetOrderTypesChanges, from the same OrderTypes source and
			// with the same projection.
			return Services.ServerEntities.OrderTypes.Select(e =>
				new ChangeWithRevision<ChangedEntity<IOrderType>, int>(
					new ChangedEntity<IOrderType>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IProductGroup>, int>> GetProductGroupsChanges()
		{
			var projector = new Projector();
			// Only this feed sorts by SyncRevision, so product groups come back in ascending
			// revision order.
			return ServerEntities.ProductGroups
				.OrderBy(e => e.SyncRevision)
				.Select(e => new ChangeWithRevision<ChangedEntity<IProductGroup>, int>(
					new ChangedEntity<IProductGroup>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IProductCategory>, int>> GetProductCategoriesChanges()
		{
			var projector = new Projector();
			// Product categories are returned as a full snapshot with their revisions.
			return Services.ServerEntities.ProductCategories.Select(e =>
				new ChangeWithRevision<ChangedEntity<IProductCategory>, int>(
					new ChangedEntity<IProductCategory>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IProductScale>, int>> GetProductScalesChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.ProductScales.Select(e =>
				new ChangeWithRevision<ChangedEntity<IProductScale>, int>(
					new ChangedEntity<IProductScale>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IProductSize>, int>> GetProductSizesChanges()
		{
			var projector = new Projector();
			// Product sizes follow the same full-snapshot pattern.
			return Services.ServerEntities.ProductSizes.Select(e =>
				new ChangeWithRevision<ChangedEntity<IProductSize>, int>(
					new ChangedEntity<IProductSize>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ICompoundItemTemplate>, int>> GetProductModifierSchemasChanges()
		{
			var projector = new Projector();
			// The source is ModifierSchemas, projected to the ICompoundItemTemplate API type.
			return Services.ServerEntities.ModifierSchemas.Select(e =>
				new ChangeWithRevision<ChangedEntity<ICompoundItemTemplate>, int>(
					new ChangedEntity<ICompoundItemTemplate>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IPriceCategory>, int>> GetPriceCategoriesChanges()
		{
			var projector = new Projector();
			// Prices come from ClientPriceCategories, projected to IPriceCategory.
			return Services.ServerEntities.ClientPriceCategories.Select(e =>
				new ChangeWithRevision<ChangedEntity<IPriceCategory>, int>(
					new ChangedEntity<IPriceCategory>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IDiscountType>, int>> GetDiscountTypesChanges()
		{
			var projector = new Projector();
			// Every entry of BaseDiscountTypes is projected to IDiscountType.
			return Services.ServerEntities.BaseDiscountTypes.Select(e =>
				new ChangeWithRevision<ChangedEntity<IDiscountType>, int>(
					new ChangedEntity<IDiscountType>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IDiscountCard>, int>> GetDiscountCardsChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.DiscountCards.Select(e =>
				new ChangeWithRevision<ChangedEntity<IDiscountCard>, int>(
					new ChangedEntity<IDiscountCard>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IKitchenOrder>, int>> GetKitchenOrderChanges()
		{
			var projector = new Projector();
			// Kitchen orders are returned as a full snapshot with their revisions.
			return Services.ServerEntities.KitchenOrders.Select(e =>
				new ChangeWithRevision<ChangedEntity<IKitchenOrder>, int>(
					new ChangedEntity<IKitchenOrder>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		[Obsolete("This method is deprecated. Please use GetWarehouseStocksChanges instead.")]
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IProductStocksList>, int>> GetLegacyWarehouseStocksChanges()
		{
			var projector = new Projector();
			// The revision is read through the ISynchronizedFrontEntity interface instead of from
			// the entity type itself.
			return Services.ServerEntities.LegacyWarehouseStocks.Select(e =>
				new ChangeWithRevision<ChangedEntity<IProductStocksList>, int>(
					new ChangedEntity<IProductStocksList>(
						e.Id,
						projector.CreateFrom(e)),
					((ISynchronizedFrontEntity)e).SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IDeliveryCancelCause>, int>> GetDeliveryCancelCausesChanges()
		{
			var projector = new Projector();
			// Delivery cancel causes, regions, cities and marketing sources below all use the same
			// full-snapshot pattern.
			return Services.ServerEntities.DeliveryCancelCauses.Select(e =>
				new ChangeWithRevision<ChangedEntity<IDeliveryCancelCause>, int>(
					new ChangedEntity<IDeliveryCancelCause>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IRegion>, int>> GetRegionsChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.Regions.Select(e =>
				new ChangeWithRevision<ChangedEntity<IRegion>, int>(
					new ChangedEntity<IRegion>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ICity>, int>> GetCitiesChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.Cities.Select(e =>
				new ChangeWithRevision<ChangedEntity<ICity>, int>(
					new ChangedEntity<ICity>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IMarketingSource>, int>> GetMarketingSourcesChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.MarketingSources.Select(e =>
				new ChangeWithRevision<ChangedEntity<IMarketingSource>, int>(
					new ChangedEntity<IMarketingSource>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ISurveyItem>, int>> GetSurveyItemChanges()
		{
			var projector = new Projector();
			// Only survey items accepted by IsSurveyItemSupported are included.
			return Services.ServerEntities.SurveyItems
				.Where(IsSurveyItemSupported)
				.Select(e =>
					new ChangeWithRevision<ChangedEntity<ISurveyItem>, int>(
						new ChangedEntity<ISurveyItem>(
							e.Id,
							projector.CreateFrom(e)),
						e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <summary>
		/// Differs from GetSurveyItemChanges in two ways: it uses the
		/// IsSurveyItemKnownTypeSupported filter, and it uses the shared Projector.Instance instead
		/// of a new projector.
		/// </summary>
		[NotNull]
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ISurveyItem>, int>> GetSurveyItemChangesSupportedKnownTypeOnly()
		{
			return Services.ServerEntities.SurveyItems
				.Where(IsSurveyItemKnownTypeSupported)
				.Select(e =>
					new ChangeWithRevision<ChangedEntity<ISurveyItem>, int>(
						new ChangedEntity<ISurveyItem>(
							e.Id,
							Projector.Instance.CreateFrom(e)),
						e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IPaymentType>, int>> GetPaymentTypesChanges()
		{
			var projector = new Projector();
			// Payment types are returned as a full snapshot with their revisions.
			return Services.ServerEntities.PaymentTypes.Select(e =>
				new ChangeWithRevision<ChangedEntity<IPaymentType>, int>(
					new ChangedEntity<IPaymentType>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ITaxCategory>, int>> GetTaxCategoriesChanges()
		{
			var projector = new Projector();
			return Services.ServerEntities.TaxCategories.Select(e =>
				new ChangeWithRevision<ChangedEntity<ITaxCategory>, int>(
					new ChangedEntity<ITaxCategory>(
						e.Id,
						projector.CreateFrom(e)),
					e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<IApiCafeSession>, int>> GetCafeSessionsChanges()
		{
			// Each service entry carries its id in First.Item1, an entity in Item2 with extra
			// projection data in Item3, and the revision in Second. A null Item2 yields a null
			// entity, the same form used for deletions.
			return Services.CafeSessions.GetCafeSessionChanges()
			   .Select(e => new ChangeWithRevision<ChangedEntity<IApiCafeSession>, int>(
				   new ChangedEntity<IApiCafeSession>(e.First.Item1, e.First.Item2 != null ? Projector.Instance.CreateFrom(e.First.Item2, e.First.Item3) : null),
				   e.Second))
			   .ToReadOnlyCollection();
		}

		/// <inheritdoc />
		public IReadOnlyCollection<ChangeWithRevision<ChangedEntity<ICashRegisterInfo>, int>> GetTerminalsChanges()
		{
			// Terminals are projected to ICashRegisterInfo through the shared Projector.Instance.
			return Services.ServerEntities.Terminals.Select(e =>
					new ChangeWithRevision<ChangedEntity<ICashRegisterInfo>, int>(
						new ChangedEntity<ICashRegisterInfo>(
							e.Id,
							Projector.Instance.CreateFrom(e)),
						e.SyncRevision))
				.ToReadOnlyCollection();
		}

		/// <summary>
		/// Records a remote-call mark for the current touch and then runs the plugin callback
		/// through the plugin-view service. The callback gets a view manager and a receipt printer,
		/// both disposed when it returns. The wrapper returns null as its screen value.
		/// </summary>
		public void InvokePluginViewUiCallback(Action<(UI.IViewManager, IReceiptPrinter)> callback)
		{
			TouchAccessInformer.AddEntryForCurrentTouch(new InformerEntry(InformerMark.RemoteCall));

			Services.PluginViews.InvokeWithPluginResultExceptionWrem(
				(Func<Unit, Action<string>, IScreenToNavigate>)((a, changeMessage) =>
				{
					using (var printer = new PluginPrinter(null))
					using (var viewManager = new PluginViewManager(changeMessage))
						callback((viewManager, printer));
					return null;
				}),
				default(Unit));
		}

		/// <summary>
		/// The current base order and the local cash register are read when this method is called.
		/// They are projected inside the wrapper before the plugin callback sees them.
		/// </summary>
		public void InvokePluginViewUiOrderCallback(Action<(UI.IViewManager, IOrder, ICashRegisterInfo)> callback)
		{
			TouchAccessInformer.AddEntryForCurrentTouch(new InformerEntry(InformerMark.RemoteCall));

			Services.PluginViews.InvokeWithPluginResultExceptionWrem((
				(Func<ValueTuple<IBaseOrderEntity, ICashRegister>, Action<string>, IScreenToNavigate>)
				((x, changeMessage) =>
				{
					var projector = new Projector();
					using (var viewManager = new PluginViewManager(changeMessage))
						callback((viewManager, projector.CreateFrom(x.Item1), projector.CreateFrom(x.Item2)));
					return null;
				})),
				new ValueTuple<IBaseOrderEntity, ICashRegister>(
					Services.Orders.GetCurrentBaseOrder(),
					ServerEntities.CashRegisters.TryGet<CashRegister>(Services.Terminals.GetLocal().Id)));
		}

		/// <summary>
		/// The check id is that of the last local check on the local cash register, or Guid.Empty
		/// when there is none. The register is looked up separately for the id and for the callback
		/// argument.
		/// </summary>
		public void InvokePluginViewUiCheckCallback(Action<(UI.IViewManager, Guid, ICashRegisterInfo)> callback)
		{
			TouchAccessInformer.AddEntryForCurrentTouch(new InformerEntry(InformerMark.RemoteCall));

			Services.PluginViews.InvokeWithPluginResultExceptionWrem((
				(Func<ValueTuple<Guid, ICashRegister>, Action<string>, IScreenToNavigate>)
				((x, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage))
						callback((viewManager, x.Item1, new Projector().CreateFrom(x.Item2)));
					return null;
				})),
				new ValueTuple<Guid, ICashRegister>(
					Services.OrderHistoryServiceInternal.FindLastLocalClassCheck(
						ServerEntities.CashRegisters.TryGet<CashRegister>(Services.Terminals.GetLocal().Id))
						?.Id ?? Guid.Empty,
					ServerEntities.CashRegisters.TryGet<CashRegister>(Services.Terminals.GetLocal().Id)));
		}

		/// <summary>
		/// Printed documents are fetched and projected only when the wrapper runs, not when this
		/// method is called.
		/// </summary>
		public void InvokePluginViewUiPrintCheckCallback(Action<UI.IViewManager, IReadOnlyCollection<IPrintedDocument>, ICashRegisterInfo> callback)
		{
			TouchAccessInformer.AddEntryForCurrentTouch(new InformerEntry(InformerMark.RemoteCall));

			Services.PluginViews.InvokeWithPluginResultExceptionWrem((
				(Func<ICashRegister, Action<string>, IScreenToNavigate>)
				((cashRegister, changeMessage) =>
				{
					using (var viewManager = new PluginViewManager(changeMessage))
						callback(viewManager, Services.Checks.GetPrintedDocuments().Select(Projector.Instance.CreateFrom).ToArray(), new Projector().CreateFrom(cashRegister));
					return null;
				})),
				ServerEntities.CashRegisters.TryGet<CashRegister>(Services.Terminals.GetLocal().Id));
		}

		/// <summary>
		/// Forwards both strings to the client's connection meta service and returns its map.
		/// </summary>
		[NotNull, UsedImplicitly]
		public Dictionary<string, string> GetLocalConnectionEnvironmentMap(string messageExchangeMeta, string parameters)
		{
			return Services.Client.ServerConnectionMetaService.GetLocalConnectionEnvironmentMap(messageExchangeMeta, parameters);
		}

		/// <summary>
		/// Registers a rounding hook that turns each server order into an API order before calling
		/// the plugin. An order given as a builder is first converted with ToBaseOrder.
		/// </summary>
		public void SetCustomRoundingHandler(Func<IOrder, decimal?> handler)
		{
			Services.OrderServices.SetCustomRoundingHandler(new OrderTotalCalculationParameters(), (tuple) =>
			{
				var projector = new Projector();
				var order = tuple.Item1 as IBaseOrderEntity ?? ((IBaseOrderBuilder)tuple.Item1).ToBaseOrder();
				var apiOrder = projector.CreateFrom(order, tuple.Item2, tuple.Item3, tuple.Item4);
				// Any exception from the plugin is logged as a warning with the plugin name, order
				// number and id. The hook then returns Maybe<decimal>.Empty instead of propagating
				// the error.
				try
				{
					return handler(apiOrder);
				}
				catch (Exception ex)
				{
					Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{order.Number} ({order.Id}): {ex}");
					return Maybe<decimal>.Empty;
				}
			});
		}

		public void SetExternalSaleHandler(Func<IExternalSale, bool> handler)
		{
			Services.Tips.SetExternalSaleHandler(handler);
		}

		/// <inheritdoc />
		public void SetBeforePrintDocumentHandler(Func<(Guid printingDeviceId, IxteMexApiV7::IxteMex.Api.Data.Print.Document document), TextDocumentExtensions> handler)
		{
			// Wraps the plugin's handler so that it receives the device id and a Document whose
			// Markup is the text about to be printed.
			Services.Printing.SetBeforePrintDocumentHandler((printingDeviceId, documentMarkup) =>
			{
				try
				{
					var extensions = handler((printingDeviceId, new IxteMexApiV7::IxteMex.Api.Data.Print.Document { Markup = documentMarkup }));
					// When the handler returns null, or extensions with neither a before part nor
					// an after part, the wrapper returns null and nothing is logged.
					if (extensions?.BeforeDocument == null && extensions?.AfterDocument == null)
						return null;

					Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
					return new Brarovo.CashServer.Services.Data.TextDocumentExtensions(extensions.BeforeDocument, extensions.AfterDocument);
				}
				catch (OperationCanceledException)
				{
					Log.Info($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin canceled printing on device {printingDeviceId}");
					throw;
				}
				catch (Exception ex)
				{
					// Any other failure is logged with the exception and rethrown as a
					// BrarovoException carrying only the original message.
					Log.Warn($"BeforePrintDocumentHandler of the “{plugin.Name}” plugin failed printing on device {printingDeviceId}", ex);
					throw new Brarovo.Framework.Common.BrarovoException(ex.Message);
				}
			});
		}

		/// <inheritdoc/>
		public IReadOnlyCollection<TransactionFairHandlerContainer> GetTransactionFairHandlers()
		{
			return Services.TransactionFair.GetTransactionFairHandlers();
		}

		/// <inheritdoc/>
		public void SetTransactionFairOperationHandler(Type type, Func<object, string[], object, string, object> handler)
		{
			Services.TransactionFair.SetTransactionFairOperationHandler(type, handler);
		}

		/// <inheritdoc/>
		public void RegisterRemoteTransactionFairHandler(Guid env, Type type, string transactionName)
		{
			// The remote handler is registered under this plugin's name for the given environment,
			// type and transaction name.
			Services.TransactionFair.RegisterRemoteTransactionHandlerForAll(env, plugin.Name, type, transactionName);
		}

		/// <inheritdoc/>
		public bool TryCheckExistenceOfHandler(Guid env, Type type, string transactionName)
		{
			return Services.TransactionFair.CheckExistenceOfTransactionHandlerByNameAndType(env, type, transactionName);
		}

		/// <inheritdoc />
		[CanBeNull]
		public Product TryFindProductByBarcode(string barcode)
		{
			// A null barcode raises ArgumentNullException. The lookup matches
			// TryGetBarcodeContainer, but null is returned directly when no product has the
			// barcode.
			if (barcode is null)
				throw new ArgumentNullException(nameof(barcode));

			var product = ServerEntities.Products.FirstOrDefault(p => p.Barcodes.Select(b => b.First).Contains(barcode));
			return product == null ? null : ServerEntities.Products.TryGet<Product>(product.Id);
		}

		/// <inheritdoc />
		[NotNull]
		public IReadOnlyCollection<ITerminal> GetRemotelyConnectedTerminalsByAgentIds(
			[NotNull] IReadOnlyCollection<Guid> agentIds)
		{
			// Terminals are selected only by whether their AgentId is in the given collection, and
			// the result is copied to an array.
			return ServerEntities.Terminals
				.Where(i => agentIds.Contains(i.AgentId))
				.ToArray();
		}

		[NotNull]
		public IReadOnlyCollection<(Guid eventId, string eventName, DateTime? cancelDateTime, string cancelReason)> GetOrderHistory(Guid orderId)
		{
			// The explicit cast throws InvalidCastException if the loaded order is not an
			// IBaseOrderEntity.
			var order = (IBaseOrderEntity)Services.ServerEntities.Orders.GetById(orderId);
			var baseEvents = Services.OrderHistoryServiceInternal.GetHistoryEventsForExtApi(order);
			// Each history event is reduced to a tuple of event id, name, cancel time and cancel
			// reason.
			var events = baseEvents
				.Select(e => (e.EventId, e.Name, e.CancelDateTime, e.CancelReason))
				.ToList();
			return events.AsReadOnly();
		}

		/// <inheritdoc />
		public void SetCustomCompoundItemPriceHandler(Func<ISetCustomCompoundItemPriceContext, decimal> handler)
		{
			// The handler is required. The wrapper casts the context order to IBaseOrderEntity and
			// projects the compound item and modifier through projectors bound to that order, so
			// that their prices and discounts resolve against it.
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));
			Services.OrderServices.SetCustomCompoundItemPriceHandler(context =>
			{
				var order = (IBaseOrderEntity)context.Order;
				var projector = new Projector();
				var newContext = new FrontApi.Orders.V7.SetCustomCompoundItemPriceContext(
					projector.CreateFrom(order),
					projector.CompoundItemProjector(order).CreateFrom(context.CompoundItem),
					projector.ModifierProjector(order).CreateFrom(context.Modifier),
					projector.CreateFrom(context.MenuItem));

				return handler(newContext);
			});
		}

		/// <inheritdoc/>
		public ICockEtaService CreateCockEtaService(ICockEtaServicePlugin plugin)
		{
			// The ETA service is disposed when the plugin raises Disposing, which ties its
			// lifetime to the plugin.
			var cockEtaService = Services.EtaServices.CreateCockEtaService(plugin);
			plugin.Disposing += (sender, e) => cockEtaService.Dispose();
			return cockEtaService;
		}

		/// <inheritdoc />
		public IObservable<Unit> GetCockOrderValidationSignal()
		{
			// Plugins subscribe to this signal and answer through SetCockOrderValidationResult.
			return Services.OrderServices.CockOrderValidationSignal;
		}

		/// <inheritdoc />
		public void SetCockOrderValidationResult(IOrderPrevalidationResult result)
		{
			if (result == null)
				throw new ArgumentNullException(nameof(result));

			// A fresh result is marked failed only when the plugin reports no success, and it then
			// carries the plugin's code and message. The result is stored under this plugin's
			// name.
			var newResult = new OrderPrevalidationResult();
			if (!result.Success)
			{
				newResult.Fail(result.Code, result.Message);
			}

			Services.OrderServices.SetCockOrderPrevalidationResult(plugin.Name, newResult);
		}

		/// <inheritdoc/>
		public void SetPartnerApiOperator(IPartnerApiOperator @operator)
		{
			if (@operator == null)
				throw new ArgumentNullException(nameof(@operator));

			// The partner operator is registered under this plugin's Guid.
			Services.Plugins.SetTransactionFairApiOperator(
				plugin.Guid,
				@operator);
		}

		/// <inheritdoc/>
		public void SetExternalCustomerOperator(IExternalCustomerOperator @operator)
		{
			if (@operator == null)
				throw new ArgumentNullException(nameof(@operator));

			// The external customer operator goes through the same SetTransactionFairApiOperator
			// call, keyed by the plugin Guid.
			Services.Plugins.SetTransactionFairApiOperator(
				plugin.Guid,
				@operator);
		}

		/// <inheritdoc/>
		public void SetRegisterSchemeOperator(IRegisterSchemeOperator @operator)
		{
			if (@operator == null)
				throw new ArgumentNullException(nameof(@operator));

			// The register scheme operator is registered the same way, under the plugin Guid,
			// after its null check.
			Services.Plugins.SetTransactionFairApiOperator(
				plugin.Guid,
				@operator);
		}
	}
}
