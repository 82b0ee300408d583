extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;
using SecurityData = IxteMexApiV7::IxteMex.Api.Data.Security;
using OrdersData = IxteMexApiV7::IxteMex.Api.Data.Orders;
using PaymentsData = IxteMexApiV7::IxteMex.Api.Data.Payments;
using ServicesData = Brarovo.CashServer.Services.Data;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;

using IReserveEntity = Brarovo.CashServer.Services.Data.IReserveEntity;
using IReserveApi = IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve;
using Brarovo.Telemetry;
using IxteMex.Api.Attributes;
using IxteMexApiV7::IxteMex.Api.Attributes.JetBrains;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
	[PublicAPI]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Get a list with all the plugin's reserves
		/// </summary>
		IReadOnlyList<IReserveApi> IOperationServiceInternal.GetReserves() {
			// Every interface method follows the same shape: argument checks and source lookups
			// come first, then the call runs inside PreventDisposing, and the usage metric is
			// recorded inside that scope before any work starts.
			using (PreventDisposing()) {
				// Each call is recorded with the method name, the API version tag "V7" and the
				// add-in's name and version, so usage can be split per add-in.
				BrarovoMetrics.RecordWithTags(
					"GetReserves",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// One Projector is shared by all items of this call, so every element of the list
				// is projected the same way.
				Projector projector = new Projector();

				// ToList runs the projection while the PreventDisposing scope is still open, so
				// the caller gets a finished list and no deferred query outlives the scope.
				return GetReserves().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		/// <summary>
		/// Returns data about orders that have been modified.
		/// </summary>
		/// <param name="revisionFrom">Base revision number.</param>
		/// <param name="excludeDeliveryOrders">If true, delivery orders will no be in result.</param>
		ChangedEntities<OrdersData.IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders) {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetChangedOrders",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// The result goes back to the add-in as is, with no Projector step, unlike the
				// list methods in this file.
				return GetChangedOrders(revisionFrom, excludeDeliveryOrders);
			}
		}
		
		/// <summary>
		/// Returns data about delivery orders that have been modified.
		/// </summary>
		/// <param name="revisionFrom">Base revision number.</param>
		ChangedEntities<OrdersData.IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom) {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetChangedDeliveryOrders",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return GetChangedDeliveryOrders(revisionFrom);
			}
		}

		/// <summary>
		/// Returns data about reserves created/updated/deleted after certain revision
		/// </summary>
		/// <param name="revisionFrom">Starting revision</param>
		ChangedEntities<IReserveApi> IOperationServiceInternal.GetChangedReserves(int revisionFrom) {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetChangedReserves",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return GetChangedReserves(revisionFrom);
			}
		}

		/// <summary>
		/// This returns true or false for one discount type and has no doc comment of its own.
		/// </summary>
		bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType) {
			// A null discount type is rejected before the metric is recorded, so an invalid call
			// never shows up in usage metrics.
			if (discountType == null)
				throw new ArgumentNullException(nameof(discountType));

			// The add-in's discount type is resolved to its service-side source outside the
			// PreventDisposing scope, so a lookup failure throws before any metric is recorded.
			ServicesData.IBaseDiscountType discountTypeSource = GetDiscountTypeSource(discountType);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"IsActiveForDeliveries",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return IsActiveForDeliveriesImpl(discountTypeSource);
			}
		}

		/// <summary>
		/// Calculates workload of current delivery terminal
		/// </summary>
		IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"CalculateDeliveryTerminalWorkload",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// The workload is projected into the API type before it is returned, so the add-in
				// never receives the service-side object.
				return new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
			}
		}

		/// <summary>
		/// Gets delivery section (tables that are used for deliveries)
		/// </summary>
		IRestaurantSection IOperationServiceInternal.GetDeliverySection() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetDeliverySection",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return new Projector().CreateFrom(GetDeliverySectionImpl());
			}
		}

		/// <summary>
		/// Checks current delivery terminal state (is connected to server or offline)
		/// </summary>
		bool IOperationServiceInternal.IsDeliveryActive() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"IsDeliveryActive",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return IsDeliveryActive();
			}
		}

		/// <summary>
		/// Does order has a check marked for VAT invoice printing
		/// </summary>
		bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId) {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"IsOrderHasVatInvoice",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return IsOrderHasVatInvoice(orderId);
			}
		}

		/// <summary>
		/// Checks thah is special delivery status "Awaiting confirmation"
		/// </summary>
		/// <returns>true, if it is active</returns>
		bool IOperationServiceInternal.IsDeliveryConfirmationActive() {
		   using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"IsDeliveryConfirmationActive",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return IsDeliveryConfirmationActive();
			}
		}

		/// <summary>
		/// Cancels a new (without a number and a cooking place) delivery
		/// </summary>
		/// <param name="credentials">Credentials of a user who does this action</param>
		/// <param name="delivery">A delivery to cancel</param>
		/// <param name="cancelCause">A cancellation cause</param>
		/// <param name="cancelComment">A comment on cancellation</param>
		void IOperationServiceInternal.CancelNewDelivery(SecurityData.ICredentials credentials, IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment) {
			// All three object arguments are required. The cancel comment is passed on unchecked
			// and may be null.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			if (cancelCause == null)
				throw new ArgumentNullException(nameof(cancelCause));
			// Delivery-changing calls are allowed only on the default operation service. A service
			// created for a notification event handler has an extension point other than None and
			// is refused here.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			// The delivery and the cancel cause are resolved before the disposal guard, so bad
			// arguments throw before the metric is recorded and before the user is looked up.
			IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);
			ServicesData.IDeliveryCancelCause cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"CancelNewDelivery",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// The acting user comes from the credentials inside the guarded scope. The
				// operation runs on behalf of that user, not the add-in.
				ServicesData.IUser user = GetUser(credentials);
				// The debug log line names the add-in, so a delivery change can be traced back to
				// the add-in that asked for it.
				Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);

				CancelNewDelivery(user, deliverySource, cancelCauseSource, cancelComment);
			}
		}

		/// <summary>
		/// Prepares a delivery for sending by calculating prices, links with sections and terminals and creates an order slip
		/// </summary>
		/// <param name="credentials">Credentials of a user who does this action</param>
		/// <param name="delivery">A delivery to prepare for sending</param>
		/// <param name="throwOnChanges">A flag that allows to throw an exception on prices recalculation</param>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		void IOperationServiceInternal.PrepareDeliveryForSending(SecurityData.ICredentials credentials, IDeliveryOrder delivery, bool throwOnChanges) {
			// The credentials and the delivery are required. throwOnChanges is passed through
			// unchanged to decide whether a price recalculation throws.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			// Preparing a delivery has the same rule as cancelling: it can only be done through
			// the default operation service.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"PrepareDeliveryForSending",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				ServicesData.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);

				PrepareDeliveryForSending(user, deliverySource, throwOnChanges);
			}
		}
#endif

		/// <summary>
		/// Sends a delivery
		/// </summary>
		/// <param name="credentials">Credentials of a user who does this action</param>
		/// <param name="delivery">A delivery to send</param>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		void IOperationServiceInternal.SendDelivery(SecurityData.ICredentials credentials, IDeliveryOrder delivery) {
			// Sending has the same order of steps as the other delivery operations: null checks,
			// then the extension point rule, then resolving the source, then the guarded call.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"SendDelivery",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				ServicesData.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);

				SendDelivery(user, deliverySource);
			}
		}
#endif

		/// <summary>
		/// Prints a two-copied waiter bill of a delivery
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		void IOperationServiceInternal.PrintDeliveryBill(SecurityData.ICredentials credentials, IDeliveryOrder delivery) {
			// Printing the bill goes through the same checks as the other delivery operations,
			// including the rule about the default operation service.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));

			IDeliveryOrderEntity deliverySource = GetDeliveryOrderSource(delivery);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"PrintDeliveryBill",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				ServicesData.IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);

				PrintDeliveryBill(user, deliverySource);
			}
		}
#endif
		
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		/// <summary>
		/// Gives a customer feedback for a delivery
		/// </summary>
		/// <param name="DeliveryId">Delivery id where feedback should be saved</param>
		/// <param name="OpinionComment">The comment to save with feedback</param>
		/// <param name="Marks">Correspondence between CriteriaId and its mark</param>
		void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks) {
		   // The delivery id, the comment and the marks are passed on without checks here, and
		   // there is no extension point rule. Each key of Marks is a criterion id and each value
		   // is its mark.
		   using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"ChangeDeliveryOpinion",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
				ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
			}
		}
#endif

		/// <summary>
		/// This returns the host agent id as is, with no projection.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		Guid IOperationServiceInternal.GetHostAgentId() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostAgentId",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return GetHostAgentId();
			}
		}

		ITerminal IOperationServiceInternal.GetHostTerminal() {
			using (PreventDisposing()) {
				// GetHostTerminal records its own metric and returns a projected terminal.
				BrarovoMetrics.RecordWithTags(
					"GetHostTerminal",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return new Projector().CreateFrom(GetHostTerminal());
			}
		}

		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetTerminals",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();

				return GetTerminals().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostTerminalSettings",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return GetHostTerminalSettings();
			}
		}

		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostTerminalPointsOfSale",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();
				
				// Points of sale are read straight from the local devices service instead of
				// through a private helper. The result is still projected and turned into a list
				// inside the scope.
				return Services.LocalDevices.PointsOfSale.AsEnumerable().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostTerminalsGroup",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return new Projector().CreateFrom(GetHostTerminalsGroup());
			}
		}

		IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup) {
			// This null check, and the same check in the two methods below, runs before the group
			// is resolved to its service-side source.
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));

			// The group is resolved outside the guarded scope, so a group that cannot be resolved
			// throws before the metric is recorded.
			ServicesData.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetTerminalsGroupPointsOfSale",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();
			
				return GetTerminalsGroupPointsOfSale(terminalsGroupSource).Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) {
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));

			ServicesData.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetTerminalsGroupRestaurantSections",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();
				
				// The sections of the group are projected one by one with a single Projector and
				// turned into a list before the scope closes.
				return GetTerminalsGroupRestaurantSections(terminalsGroupSource).Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}
		
		IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup) {
			if (terminalsGroup == null)
				throw new ArgumentNullException(nameof(terminalsGroup));

			ServicesData.IGroup terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetTerminalsGroupTerminals",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();
				
				return GetTerminalsGroupTerminals(terminalsGroupSource).Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		IRestaurant IOperationServiceInternal.GetHostRestaurant() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostRestaurant",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return new Projector().CreateFrom(GetHostRestaurant());
			}
		}
#endif

		/// <summary>
		/// Gets host terminal delivery settings
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetHostDeliverySettings",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return new Projector().CreateFrom(GetHostDeliverySettings());
			}
		}
#endif

		/// <summary>
		/// Gets front terminal delivery settings
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetFrontDeliverySettings",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// Front delivery settings are read as a singleton front entity and projected.
				// There is no separate private helper for this.
				return new Projector().CreateFrom(Services.FrontEntities.GetSingleton<ServicesData.IFrontDeliverySettings>());
			}
		}

		void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId) {
			// Setting the delivery terminal id changes the host state, so the call is refused on a
			// notification event handler's service. No other check is done on the id.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(string.Format("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
		   using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"RegisterDeliveryTerminal",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				// The id is stored through the delivery terminals service exactly as the add-in
				// gave it.
				Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
			}
		}
#endif

		/// <summary>
		/// Получает значение допданных для заказа по его ключу. Возвращает null, если данные с переданным ключом отсутствуют.
		/// </summary>
#if REPEAT_OF_OperationServiceInternal
		// a repeat: the built copy stands in OperationServiceInternal.DeliverySendingAndHostTerminal.cs
		string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key) {
			// A null key is rejected. A missing value for an existing key returns null instead of
			// throwing, as the summary states.
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			// The order is resolved to its entity before the guarded scope. This lookup is the
			// only handling the order argument gets here.
			IBaseOrderEntity orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"TryGetOrderExternalDataByKey",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				return TryGetOrderExternalDataByKey(orderSource, key);
			}
		}
#endif

		/// <summary>
		/// Возвращает список доступных для добавления заказу причин удаления позиции.
		/// </summary>
		IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetActiveRemovalTypes",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();

				// Only removal types that are not deleted and are marked available for manual use
				// in the front are returned. Deleted types are left out even if that flag is set.
				return Services.ServerEntities.GetAllNotDeleted<ServicesData.IRemovalType>(x => x.IsAvailableForManualInFront).AsEnumerable().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		/// <summary>
		/// Возвращает список типов донации, совместимых с переданным типом заказа.
		/// </summary>
		IReadOnlyList<PaymentsData.IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order) {
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// The order is resolved before the metric, so an order that cannot be resolved throws
			// without being recorded.
			IBaseOrderEntity orderSource = GetOrderSource(order);

			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetDonationTypesCompatibleWith",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();

				return GetDonationTypesCompatibleWith(orderSource).Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		/// <summary>
		/// Возвращает активные товары (текущие позиции меню)
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetActiveProducts",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();

				// Active products are the current menu items. GetAllProducts below returns all
				// products instead.
				return GetActiveProducts().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}

		/// <summary>
		/// Возвращает все товары
		/// </summary>
		IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts() {
			using (PreventDisposing()) {
				BrarovoMetrics.RecordWithTags(
					"GetAllProducts",
					new Dictionary<string, object> {
						{ "ApiVersion", "V7" },
						{ "Plugin.name", plugin.Name },
						{ "Plugin.version", plugin.Version }
					}
				);

				Projector projector = new Projector();

				return GetAllProducts().Select(
					e => projector.CreateFrom(e)
				).ToList();
			}
		}
	}
}
