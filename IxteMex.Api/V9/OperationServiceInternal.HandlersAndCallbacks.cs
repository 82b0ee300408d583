extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMexApiV9::IxteMex.Api.UI;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Extensions;
using DeliveryPoint = Brarovo.CashServer.Services.Data.Deliveries.DeliveryPoint;
using OrganizationDetailsInfo = Brarovo.CashServer.Services.Data.OrganizationDetailsInfo;
using PastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderData = Brarovo.Data.PastOrder;
using Permission = Brarovo.Data.Permission;
using PrintDocument = IxteMexApiV9::IxteMex.Api.Data.Print.Document;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	// ReSharper disable once ClassNeverInstantiated.Global
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in V9's contract (its GetKitchenOrders(bool) and TryExecuteUiOperation(IRemotableAction<IViewManager>) are built in other pieces), called by nothing; their types (IIntegrationEventsHandlers, IOperationCallbacks, KitchenLoadOptions, ...) no folder holds
		/// <summary>
		/// Registers everything a plugin exposes in one write-locked step, so no reader sees a
		/// plugin with only part of its services, timers, commands or callbacks in place.
		/// </summary>
		Unit IOperationServiceInternal.RegisterInternalServices(Guid pluginId, string pluginName, IReadOnlyList<(Guid id, string description, bool singleton)> services, IReadOnlyList<(Guid? serviceId, Guid taskId, TimeSpan interval, string sessionId)> timers, IIntegrationEventsHandlers integrationEventsHandlers, IReadOnlyList<(Guid? serviceId, Guid id, string syntax)> commands, IOperationCallbacks operationCallbacks)
		{
			operationsLock.EnterWriteLock();
			try
			{
				details.pluginId = pluginId;
				details.pluginName = pluginName;

				// Singleton services are added before the loop below registers every service by
				// id.
				serviceManager.AddSingletonServices(services, pluginName);

				foreach (var (id, description, singleton) in services)
				{
					serviceManager.RegisterService(id, description, singleton);
				}

				foreach (var timer in timers)
				{
					RegisterTimer(timer.serviceId, timer.taskId, timer.interval, timer.sessionId);
				}

				// Replaced wholesale; a later call from the same plugin overrides earlier event
				// handlers.
				this.integrationEventsHandlers = integrationEventsHandlers;

				foreach (var (serviceId, id, syntax) in commands)
				{
					commandLine.RegisterCommand(serviceId, id, syntax);
				}

				if (operationCallbacks.GetServicesCallback != null)
				{
					// Results are copied to arrays so the core holds a snapshot rather than a lazy
					// sequence that would call back into the plugin on each enumeration.
					setServiceListCallback(() => operationCallbacks.GetServicesCallback().ToArray());
				}
				if (operationCallbacks.GetSummaryServicesInfosCallback != null)
				{
					setSummaryServicesInfosListCallback(() => operationCallbacks.GetSummaryServicesInfosCallback().ToArray());
				}

				// A null plugin callback clears the core handler by passing the delegate's
				// default, which is null.
				setImportMenuTriggerHandler(
					operationCallbacks.ImportMenuTriggerHandler == null
						? default(MethodToHandleImportMenuTrigger)
						: value => operationCallbacks.ImportMenuTriggerHandler(value));

				setCashServerRefreshingCadenceChangedHandler(
					operationCallbacks.CashServerRefreshingCadenceChangedHandler == null
						? default(MethodToHandleCashServerRefreshingCadenceChange)
						: value => operationCallbacks.CashServerRefreshingCadenceChangedHandler(value));

				setOrderCustomerCallback(
					operationCallbacks.OrderCustomerCallback == null
						? default(MethodToReturnCustomerForOrder)
						: (state, callerState) => operationCallbacks.OrderCustomerCallback(state, callerState));

				registerAcceptDeliveryOrderCallback(
					operationCallbacks.AcceptDeliveryOrderCallback == null
						? default(MethodToReturnAcceptDeliveryOrderResult)
						: (deliveryOrder, serviceId, isСourier, needPrint) => operationCallbacks.AcceptDeliveryOrderCallback(deliveryOrder, serviceId, isСourier, needPrint));

				registerGetDeliveryOfferCallback(
					operationCallbacks.GetOfferCallback == null
						? default(MethodToReturnDeliveryOfferChooserDialogResult)
						: (deliveryPoint, serviceId, changeMessage) =>
							{
								// NOTE: Вьюмэнаджер должен существовать в рамках всего жизненного цикла dialogResult
								using (var viewManager = new PluginViewManager(changeMessage, false))
								{
									// The view manager is disposed only after the callback's
									// result has been converted, so the dialog result stays valid
									// for the whole conversion; returning from inside the using
									// block keeps that order.
									return operationCallbacks.GetOfferCallback((deliveryPoint.ConvertToApi(), serviceId, viewManager)).ConvertToCahServer();
								}
							});

				registerGetCompanyInfoCallback(
					operationCallbacks.GetCompanyInfoCallback == null
						? default(MethodToReturnExternalCompanyInfoForOrder)
						: (externalCompanyNumber) =>
							{
								var externalCompanyInfo = operationCallbacks.GetCompanyInfoCallback(externalCompanyNumber);
								return externalCompanyInfo == null ? null : externalCompanyInfo.ConvertToCashServer();
							});
				registerWarningForDeliveryToDishDiscount(
					operationCallbacks.WarningForDeliveryToDishDiscountCallback == null
						? default(MethodToReturnCheckConditionResult)
						: (deliveryOrder) =>
							{
								var projector = new Projector();
								// The delivery order may arrive as a built entity or as a builder;
								// a builder is turned into a base order before projection.
								var baseOrder = deliveryOrder as IDeliveryOrderEntity ?? ((IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder();
								// No customer is projected for this check.
								var deliveryOrderApi = projector.CreateFrom(baseOrder, default(Maybe<ICustomerEntity>));
								return operationCallbacks.WarningForDeliveryToDishDiscountCallback(deliveryOrderApi).ConvertFromApi();
							});
				setGetExternalCompanyCardInfoCallback(operationCallbacks.GetTradeTransmissionContractCallback == null
					? default(MethodToReturnExternalCompanyCardInfo)
					: (cardNumber, cardTrackData) => operationCallbacks.GetTradeTransmissionContractCallback(cardNumber, cardTrackData));

				registerServicesWithRemoteType(operationCallbacks.GetServicesCallback == null
					? default(GetServicesCallback)
					: () => operationCallbacks.GetServicesCallback()
						.Select(service => (service.Item1, service.Item2, true, (byte[])null, (string) null))
						.ToArray());

				registerServicesWithRemoteType2(operationCallbacks.GetServicesCallback2 == null
					? default(GetServicesCallback2)
					: () => operationCallbacks.GetServicesCallback2()
						.Select(service => (service.Item1, service.Item2, service.Item3, service.Item4, service.Item5))
						.ToArray());
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}

			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterCommand(Guid? serviceId, Guid id, string syntax)
		{
			operationsLock.EnterWriteLock();
			try
			{
				commandLine.RegisterCommand(serviceId, id, syntax);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}

			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterTimer(Guid? serviceId, Guid taskId, TimeSpan interval, string sessionId)
		{
			operationsLock.EnterWriteLock();
			try
			{
				RegisterTimer(serviceId, taskId, interval, sessionId);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
			return Unit.Default;
		}

		/// <summary>
		/// Fills one mix group of a grouped kitchen order on first use of its number; later items
		/// with the same number reuse the group.
		/// </summary>
		internal static void AddMixGroup(CookingGroupedOrder groupedOrder, ICookingOrderItem orderItem, IBaseOrderEntity order)
		{
			var projector = new Projector();
			if (groupedOrder.MixGroups == null)
			{
				// The array size is taken from the first item seen; a later item whose
				// MixGroupNumber is at or above that size throws IndexOutOfRangeException.
				groupedOrder.MixGroups = new CookingMixGroup[orderItem.MixGroupsCount];
			}
			if (orderItem.MixGroupNumber == null)
			{
				// Items outside any mix group still cause the array to be created but add nothing.
				return;
			}
			int mixGroupNumber = orderItem.MixGroupNumber.Value;
			if (groupedOrder.MixGroups[mixGroupNumber] == null)
			{
				groupedOrder.MixGroups[mixGroupNumber] = new CookingMixGroup();
				groupedOrder.MixGroups[mixGroupNumber].Order = groupedOrder;
				// The group collects every cooking item in the order with the same number, e.g.
				// items numbered 0, 1, 0 give group 0 two items and group 1 one item.
				groupedOrder.MixGroups[mixGroupNumber].Items =
					(from item in order.ChildItems.OfType<ICookingOrderItem>()
						let groupNumber = item.MixGroupNumber
						where groupNumber != null && groupNumber.Value == mixGroupNumber
						select projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList();
			}
		}

		void IOperationServiceInternal.RegisterTaxesCalculator(ITaxesCalculator taxesCalculator)
		{
			Decimal? TaxesHandler(ScopeType scopeType, Guid cookingPlaceTypeId, Guid? actualOrderTypeId)
			{
				// Single throws if the cooking place type id is unknown or duplicated in
				// RestaurantHelper.CookingPlaceTypes.
				return taxesCalculator?.GetTaxPercentForOrderAndCookingPlace(cookingPlaceTypeToCashRegister[RestaurantHelper.CookingPlaceTypes.Single(cpt => cpt.Id == cookingPlaceTypeId)], scopeType, actualOrderTypeId);
			}

			((IOperationServiceInternal) this).RegisterCustomTaxesHandler(taxesCalculator == null ? default : (MethodForCalculatingTaxesForCookingPlace) TaxesHandler);
		}

		void IOperationServiceInternal.RegisterOnBeforePrintHandler(AccessesType accessesType, [CanBeNull] string presetPrinterAlias, bool allCashRegisters, IList<Guid> cookingPlaceTypeIds, IList<Guid> cashRegisterIds, IList<Guid> printThemeIds, IOperationServiceOnBeforePrintProxy onBeforePrintProxy)
		{
			// An upgradeable read lock allows only one such registration at a time while other
			// readers still run.
			operationsLock.EnterUpgradeableReadLock();
			try
			{
				IEnumerable<Pair<ICashRegister, IDishOrderEntry>> CookingPlaceTypeHandler(IRootOrderItem product) => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister);

				ICollection<Pair<ICashRegister, IDishOrderEntry>> Handler() => localCashRegisters.Select(cashRegister =>
				{
					var dishOrderEntry = new DishOrderEntry { RestaurantSectionId = cashRegister.RestaurantSection.Id };
					return new Pair<ICashRegister, IDishOrderEntry> { First = cashRegister, Second = dishOrderEntry };
				}).ToArray();

				// Only local cash registers that are also listed by id are used; an id missing
				// from cashRegisters throws KeyNotFoundException.
				ICollection<Pair<ICashRegister, IDishOrderEntry>> CashRegisterHandler() => localCashRegisters.Intersect(cashRegisterIds.Select(id => cashRegisters[id].cashRegister)).Select(cashRegister =>
				{
					var dishOrderEntry = new DishOrderEntry { RestaurantSectionId = cashRegister.RestaurantSection.Id };
					return new Pair<ICashRegister, IDishOrderEntry> { First = cashRegister, Second = dishOrderEntry };
				}).ToArray();

				var printCallbacks = onBeforePrintCallbacks.GetOrAdd(details.pluginId, _ => new PrintCallback());
				var registrations = printCallbacks.getRegistrations();

				// A null preset printer alias is stored as an empty string.
				var newRegistration = new PrintCallbackElement(onBeforePrintProxy, cookingPlaceTypeIds.Select(id => RestaurantHelper.CookingPlaceTypes.Single(cpt => cpt.Id == id)), presetPrinterAlias ?? string.Empty, cashRegisterIds.Select(id => cashRegisters[id].cashRegister), allCashRegisters, printThemeIds.Select(id => printThemes[id].printTheme));

				// Registrations are keyed by their print themes; a second registration for the
				// same themes is refused, logged with the existing keys, and the handler is not
				// installed.
				var addResult = registrations.TryAdd(newRegistration.printThemes, newRegistration);

				if (!addResult)
				{
					Log.WarnFormat("Attempt to register printing handler with forbidden KeepsState setting. Possible named scopes are: {0}", string.Join(", ", registrations.Select(r => r.Key.ToLogString())));
					return;
				}

				setOnBeforePrintHandler(CookingPlaceTypeHandler, Handler, CashRegisterHandler, accessesType, printCallbacks.called, printCallbacks.print);
			}
			finally
			{
				operationsLock.ExitUpgradeableReadLock();
			}
		}

		void IOperationServiceInternal.RegisterOnBeforeCookingHandler(AccessesType accessesType, [CanBeNull] string presetPrinterAlias, bool allCashRegisters, IList<Guid> cookingPlaceTypeIds, IList<Guid> cashRegisterIds, IList<Guid> printThemeIds)
		{
			using (operationsLock.GetWriteLock())
			{
				// Cooking handlers receive order entries with an empty id, as no real dish entry
				// exists at this point.
				Pair<ICashRegister, IDishOrderEntry>[] CookingPlaceTypeHandlerWithDummyOrderEntry(IRootOrderItem product) => product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister).Select(p => new Pair<ICashRegister, IDishOrderEntry>{First = p.First, Second = new DishOrderEntry { Id = Guid.Empty }}).ToArray();

				Pair<ICashRegister, IDishOrderEntry>[] HandlerWithDummyOrderEntry() => localCashRegisters.Select(cashRegister => new Pair<ICashRegister, IDishOrderEntry> { First = cashRegister, Second = new DishOrderEntry{Id = Guid.Empty} }).ToArray();

				var printCallbacks = onBeforePrintCallbacks.GetOrAdd(details.pluginId, _ => new PrintCallback());
				var registrations = printCallbacks.getRegistrations();

				var newRegistration = new PrintCallbackElement(null, cookingPlaceTypeIds.Select(id => RestaurantHelper.CookingPlaceTypes.Single(cpt => cpt.Id == id)), presetPrinterAlias ?? string.Empty, cashRegisterIds.Select(id => cashRegisters[id].cashRegister), allCashRegisters, printThemeIds.Select(id => printThemes[id].printTheme));

				// Same rule as for print handlers: a duplicate set of print themes is rejected and
				// the cooking handler is left unchanged.
				var addResult = registrations.TryAdd(newRegistration.printThemes, newRegistration);

				if (!addResult)
				{
					Log.WarnFormat("Attempt to register cooking handler with forbidden KeepsState setting. Possible named scopes are: {0}", string.Join(", ", registrations.Select(r => r.Key.ToLogString())));
					return;
				}

				setOnBeforeCookingHandler(CookingPlaceTypeHandlerWithDummyOrderEntry, HandlerWithDummyOrderEntry, callback: default);
			}
		}

		void IOperationServiceInternal.RegisterCustomTicketTemplateInvalidationBitmask(long invalidationForStyleBitmask, long invalidationForContentBitmask)
		{
			customInvalidationForTemplateBitmask = new InvalidationForTemplateBitmask(invalidationForStyleBitmask, invalidationForContentBitmask);
		}

		void IOperationServiceInternal.RegisterOnPostponedOrderChangedHandler(MethodToHandleOrderEventFromPlugin method)
		{
			// A null method clears the handler rather than installing a wrapper around null.
			if (method == null)
			{
				((IOperationServiceInternal) this).ClearOnPostponedOrderChangedHandler();
				return;
			}

			setOnPostponedOrderChangedHandler((orderId, clientOrder) =>
			{
				// A null client order is passed through as null instead of being projected.
				method(orderId, clientOrder == null ? null : orderManager.projector.CreateFrom(clientOrder, clientOrder.OrigPrices, clientOrder.OrigTaxes, clientOrder.AppliedDiscounts, clientOrder.AppliedPrepayments));
			});
		}

		void IOperationServiceInternal.RegisterOnCurrentOrderChangedHandler(Guid pluginId, MethodToHandleOrderEventFromPlugin method)
		{
			// A null method clears the handler by passing the delegate's default, which is null.
			setOnCurrentOrderChangedHandler(pluginId, method == null
				? default
				: (orderId, clientOrder) => method(orderId, clientOrder == null ? null : orderManager.projector.CreateFrom(clientOrder, clientOrder.OrigPrices, clientOrder.OrigTaxes, clientOrder.AppliedDiscounts, clientOrder.AppliedPrepayments)));
		}

		void IOperationServiceInternal.RegisterExternalServiceAlert(string alert)
		{
			setExternalServiceAlert(alert);
		}

		void IOperationServiceInternal.RegisterCookingPlaceTypeOccupationHandler(MethodToHandleCookingPlaceTypeOccupationByItem method)
		{
			if (method == null)
			{
				((IOperationServiceInternal) this).ClearCookingPlaceTypeOccupationHandler();
				return;
			}

			// The same plugin method serves both overloads: a cooking place type directly, and an
			// order item through its cooking place type.
			setCookingPlaceTypeOccupationHandler(cookingPlaceType => method(cookingPlaceType.Id), item => method(item.CookingPlaceType.Id));
		}

		void IOperationServiceInternal.RegisterOrderItemPausedHandler(MethodToHandleOrderItemPaused method)
		{
			setOrderItemPaused(
				method == null
					? default(MethodToHandleOrderItemPaused)
					: (order, firedItem, section, scenario) => method(order, firedItem, section, scenario));
		}

		void IOperationServiceInternal.RegisterOrderItemResumedHandler(MethodToHandleOrderItemResumed method)
		{
			setOrderItemResumed(
				method == null
					? default(MethodToHandleOrderItemResumed)
					: (order, firedItem, section, scenario) => method(order, firedItem, section, scenario));
		}

		void IOperationServiceInternal.RegisterOrderItemPrintedHandler(MethodToHandleOrderItemPrintEvent method)
		{
			setOrderItemPrinted(
				method == null
					? default(MethodToHandleOrderItemPrintEvent)
					: (order, firedItem) => method(order, firedItem));
		}

		void IOperationServiceInternal.RegisterReportExportHandler(MethodToHandleReportExport method)
		{
			setReportExportHandler(method == null
				? default(MethodForOrganizationReportExport)
				: (report) => method(report));
		}

		void IOperationServiceInternal.RegisterReportReadyForExportHandler(MethodToHandleReportReadyForExport method)
		{
			setReportReadyForExportHandler(method == null
				? default(MethodForOrganizationReportReadyForExport)
				: (report) => method(report));
		}

		void IOperationServiceInternal.RegisterReservesHandler(MethodToHandleReserves method)
		{
			setReservesHandler(method == null
				? default(ReservesHandler)
				: (reserves) => method(reserves));
		}

		void IOperationServiceInternal.RegisterKitchenViewHandler(MethodToHandleKitchenView method)
		{
			setKitchenViewHandler(method == null
				? default(KitchenViewHandler)
				: (kitchenView) => method(kitchenView));
		}

		IBaseOrderEntity IOperationServiceInternal.TryGetOrder(Guid orderId)
		{
			operationsLock.EnterReadLock();
			try
			{
				return orderManager.TryGetOrder(orderId);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		List<IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(int cookingDepartmentNumber, KitchenLoadOptions options)
		{
			operationsLock.EnterReadLock();
			try
			{
				return orderManager.GetKitchenOrders(cookingDepartmentNumber, options);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		IEnumerable<IBaseOrderEntity> IOperationServiceInternal.GetOrdersFromSlip()
		{
			operationsLock.EnterReadLock();
			try
			{
				return orderManager.GetOrdersFromSlip();
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		IEnumerable<IBaseOrderEntity> IOperationServiceInternal.GetOrdersFromServer()
		{
			operationsLock.EnterReadLock();
			try
			{
				return orderManager.GetOrdersFromServer();
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		void IOperationServiceInternal.SetCookingPlaceTypeOccupied(Guid cookingPlaceTypeId)
		{
			operationsLock.EnterReadLock();
			try
			{
				// Single throws InvalidOperationException for an unknown id, before the kitchen
				// display is touched.
				var cookingPlaceType = RestaurantHelper.CookingPlaceTypes.Single(cpt => cpt.Id == cookingPlaceTypeId);
				kitchenDisplayInfo.OccupyCookingPlaceType(cookingPlaceType);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		void IOperationServiceInternal.UnsetCookingPlaceTypeOccupied(Guid cookingPlaceTypeId)
		{
			operationsLock.EnterReadLock();
			try
			{
				var cookingPlaceType = RestaurantHelper.CookingPlaceTypes.Single(cpt => cpt.Id == cookingPlaceTypeId);
				kitchenDisplayInfo.UnoccupyCookingPlaceType(cookingPlaceType);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		KitchenStatusInfo[] IOperationServiceInternal.GetRestaurantSectionKitchenStatuses(Guid restaurantSectionId)
		{
			// This query takes no operationsLock.
			return orderManager.GetRestaurantSectionKitchenStatuses(restaurantSectionId);
		}

		void IOperationServiceInternal.SendMessageToKds(string messageBody)
		{
			operationsLock.EnterReadLock();
			try
			{
				var message = new Brarovo.CashServer.Services.External.Kds.KdsMessage
				{
					Body = messageBody
				};
				loginService.SendMessageToKds(sessionId: null, message);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		public void StartInventory()
		{
			// Inventory is refused on Unix platforms before any lock is taken.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				throw new InventoryNotAllowedOnMacException();
			}

			operationsLock.EnterWriteLock();
			try
			{
				// Runs under the write lock so no other operation sees inventory half started.
				TranslatedException(orderManager.StartInventory);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
		}

		public void FinishInventory()
		{
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				throw new InventoryNotAllowedOnMacException();
			}

			operationsLock.EnterWriteLock();
			try
			{
				TranslatedException(orderManager.FinishInventory);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
		}

		[CanBeNull]
		private IPaymentSystem FindPaymentSystem(string key)
		{
			// Searches only paymentSystems; the concatenation visits the same values twice, which
			// changes no result of FirstOrDefault. Returns null when no name matches.
			return paymentSystems.Values.Concat(paymentSystems.Values).FirstOrDefault(ps => ps.Name == key);
		}

		#region Callbacks

		void IOperationServiceInternal.NotifyAboutDeliveryOrderStateChanged(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
		{
			// Without a plugin handler the core's own fallback handles the event.
			if (onDeliveryOrderStateChangedHandler == null)
			{
				IOperationServiceInternal_NotifyAboutDeliveryOrderStateChanged_WhenEventHandlerNotFound(deliveryOrder);
				return;
			}

			var projector = new Projector();

			var baseOrder = deliveryOrder as IDeliveryOrderEntity ?? ((IDeliveryOrderBuilder) deliveryOrder).ToBaseOrder();
			var deliveryOrderApi = projector.CreateFrom(baseOrder, Maybe<ICustomerEntity>.Empty);
			onDeliveryOrderStateChangedHandler(deliveryOrderApi);
		}

		void IOperationServiceInternal.WarnAboutDeliveryOrderTransferredToServer(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
		{
			if (onDeliveryOrderTransferredToServerHandler == null)
			{
				IOperationServiceInternal_WarnAboutDeliveryOrderTransferredToServer_WhenEventHandlerNotFound(deliveryOrder);
				return;
			}

			var projector = new Projector();

			var baseOrder = deliveryOrder as IDeliveryOrderEntity ?? ((IDeliveryOrderBuilder) deliveryOrder).ToBaseOrder();
			var deliveryOrderApi = projector.CreateFrom(baseOrder, Maybe<ICustomerEntity>.Empty);
			onDeliveryOrderTransferredToServerHandler(deliveryOrderApi);
		}

		void IOperationServiceInternal.NotifyTaskScheduleFinished(Guid? serviceId, Guid id)
		{
			// The check runs under a read lock first so that events for unknown timers, for a
			// timer registered under a different service id, or when the plugin has not asked for
			// schedule events, return without ever taking the write lock.
			var handlerFound = operationsLock.Read(() => (integrationEventsHandlers?.TranslateTaskScheduleEvent ?? false) && timerThreads.TryGetValue(id, out var timerThread) && timerThread.key == serviceId);
			if (!handlerFound)
				return;

			operationsLock.EnterWriteLock();
			try
			{
				// Completion is pushed to subscribers while the write lock is held, so no
				// registration can change the timer table or handlers while the notification is
				// delivered.
				scheduleCompletionNotifier.OnNext((serviceId, id));
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
		}

		void IOperationServiceInternal.WarnAboutStateOfCompaniesCardsForOrderChanged(Brarovo.CashServer.Services.Data.Orders.IBaseOrder baseOrder, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IAppliedDiscountItem> appliedDiscounts, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IAppliedDiscountItem> appliedPrepayments)
		{
			if (onStateOfCompaniesCardsForOrderChanged == null)
			{
				// если обработчик не зарегистрирован плагином, то вызывается хэндлер внутри ядра
				IOperationServiceInternal_WarnAboutStateOfCompaniesCardsForOrderChanged_WhenEventHandlerNotFound(baseOrder, orderPrices, orderTaxes, appliedDiscounts, appliedPrepayments);
				return;
			}

			var projector = new Projector();
			var order = baseOrder as IBaseOrderEntity ?? ((IBaseOrderBuilder)baseOrder).ToBaseOrder();
			onStateOfCompaniesCardsForOrderChanged(projector.CreateFrom(order, orderPrices, orderTaxes, appliedDiscounts, appliedPrepayments));
		}

		void IOperationServiceInternal.WarnAboutDeliveryToDishDiscountReady(Brarovo.CashServer.Services.Data.Orders.IBaseOrder baseOrder, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IAppliedDiscountItem> appliedDiscounts, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.Data.Orders.IAppliedDiscountItem> appliedPrepayments)
		{
			if (onDeliveryToDishDiscountForOrderReady == null)
			{
				// если обработчик не зарегистрирован плагином, то вызывается хэндлер внутри ядра
				IOperationServiceInternal_WarnAboutDeliveryToDishDiscountReady_WhenEventHandlerNotFound(baseOrder, orderPrices, orderTaxes, appliedDiscounts, appliedPrepayments);
				return;
			}

			var projector = new Projector();
			var order = baseOrder as IBaseOrderEntity ?? ((IBaseOrderBuilder)baseOrder).ToBaseOrder();
			onDeliveryToDishDiscountForOrderReady(projector.CreateFrom(order, orderPrices, orderTaxes, appliedDiscounts, appliedPrepayments));
		}

		#endregion

		#region Order

		static class OrderUtils
		{
			public static List<IOrderProductItem> GetOrderProductItems(Guid orderId, IBaseOrderEntity order)
			{
				var projector = new Projector();

				// Product items are projected first; discounts for modifiers and components are
				// attached afterwards.
				var productItems = order.ChildItems
					.OfType<IProductOrderItem>()
					.Select(item => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order]))
					.ToList();

				// One set of discount items is built for each distinct customer that has a dish
				// discount; discounts without a customer id are skipped here.
				var discountItems = order.ChildItems
					.OfType<IDishDiscountItem>()
					.Select(di => di.CustomerId)
					.Where(ci => ci != null)
					.Select(ci => ci.Value)
					.Distinct()
					.SelectMany(ci => projector.CreateForDiscount(order.ChildItems.OfType<IDishDiscountItem>(), order, ci))
					.ToList();

				foreach (var productItem in productItems)
				{
					foreach (var modifierItem in productItem.Modifiers)
					{
						// Only item discounts of the RMS item discount type that name this
						// modifier's id among their applicable entries are applied.
						var modifiersDiscountItems = discountItems.OfType<IDishDiscountItem>().Where(di => di.Type.Id == ((IEntity) DiscountType.RMSItemDiscount).Id).Where(di => di.ApplicableEntryIds.ContainsKey(((IEntity) modifierItem).Id));
						modifierItem.SetDiscounts(modifiersDiscountItems);
					}

					foreach (var compoundItemComponent in productItem.Components)
					{
						var componentsDiscountItems = discountItems.OfType<IDishDiscountItem>().Where(di => di.Type.Id == ((IEntity) DiscountType.RMSItemDiscount).Id).Where(di => di.ApplicableEntryIds.ContainsKey(((IEntity) compoundItemComponent).Id));
						compoundItemComponent.SetDiscounts(componentsDiscountItems);
					}
				}

				return productItems;
			}

			public static List<IOrderOpenCompoundItem> GetOrderModifierCompoundItems(Guid orderId, IProductOrderEntity parentItemEntity, IBaseOrderEntity order)
			{
				var projector = new Projector();

				var productItems = parentItemEntity.ChildItems.OfType<IProductOrderItem>().Select(item => projector.CreateFrom(item, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList();

				// Compound items are built in the order of product item numbers.
				var compoundItems = productItems.OrderBy(productItem => productItem.Number).Select(compound => projector.CreateFrom(parentItemEntity, order, compound)).ToList();
				var discountItems = order.ChildItems.OfType<IDishDiscountItem>().Select(di => di.CustomerId).Where(ci => ci != null).Select(ci => ci.Value).Distinct().SelectMany(ci => projector.CreateForDiscount(order.ChildItems.OfType<IDishDiscountItem>(), order, ci)).ToList();

				foreach (var compoundItem in compoundItems)
				{
					foreach (var compoundItemComponent in compoundItem.ComponentItems)
					{
						var componentsDiscountItems = discountItems.OfType<IDishDiscountItem>().Where(di => di.Type.Id == ((IEntity)DiscountType.RMSItemDiscount).Id).Where(di => di.ApplicableEntryIds.ContainsKey(((IEntity)compoundItemComponent).Id));
						compoundItemComponent.SetDiscounts(componentsDiscountItems);
					}
				}

				return compoundItems;
			}

			public static List<IOrderModifierItem> GetOrderModifierItems(Guid orderId, IRootOrderItem parentItemEntity, IBaseOrderEntity order)
			{
				var projector = new Projector();

				var productItems = new List<IOrderModifierItem>();
				foreach (var modifierItem in parentItemEntity.WithIncludedChildren().OfType<IChoiceBindingEntry>().Select(modifier => projector.CreateFrom(modifier, parentItemEntity.TryGetOrderItemSize(), order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				{
					productItems.Add(modifierItem);
				}

				// This query is lazy, so it is evaluated again for every modifier in the loop
				// below.
				var discountItems = order.ChildItems.OfType<IDishDiscountItem>().Select(di => di.CustomerId).Where(ci => ci != null).Select(ci => ci.Value).Distinct().SelectMany(ci => projector.CreateForDiscount(order.ChildItems.OfType<IDishDiscountItem>(), order, ci)).OfType<IDishDiscountItem>().Where(di => di.Type.Id == ((IEntity)DiscountType.RMSItemDiscount).Id);

				foreach (var modifierItem in productItems)
				{
					var modifiersDiscountItems = discountItems.Where(di => di.ApplicableEntryIds.ContainsKey(((IEntity)modifierItem).Id));
					modifierItem.SetDiscounts(modifiersDiscountItems);
				}

				return productItems;
			}

			public static List<IOrderCompoundItemComponent> GetOrderModifierItemComponents(Guid orderId, IRootOrderItem parentItemEntity, IBaseOrderEntity order)
			{
				var projector = new Projector();

				var productItems = new List<IOrderCompoundItemComponent>();
				foreach (var compound in parentItemEntity.WithIncludedChildren().OfType<ICompoundItemComponent>().Select(component => projector.CreateFrom(component, parentItemEntity.TryGetOrderItemSize(), order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])))
				{
					productItems.Add(compound);
				}

				// Materialized once so the loop below does not rebuild the discounts for every
				// component.
				var discountItems = order.ChildItems.OfType<IDishDiscountItem>().Select(di => di.CustomerId).Where(ci => ci != null).Select(ci => ci.Value).Distinct().SelectMany(ci => projector.CreateForDiscount(order.ChildItems.OfType<IDishDiscountItem>(), order, ci)).OfType<IDishDiscountItem>().Where(di => di.Type.Id == ((IEntity)DiscountType.RMSItemDiscount).Id).ToArray();

				foreach (var compoundItem in productItems)
				{
					var compoundsDiscountItems = discountItems.Where(di => di.ApplicableEntryIds.ContainsKey(((IEntity) compoundItem).Id));
					compoundItem.SetDiscounts(compoundsDiscountItems);
				}

				return productItems;
			}

			public static IOrderPaymentItem GetOrderPaymentItem(Guid orderId, IPaymentItem paymentItem, IBaseOrderEntity orderEntity)
			{
				var p = new Projector();

				return p.CreateFrom(paymentItem, orderEntity);
			}
		}

		bool IOperationServiceInternal.HasNonptefpPermission
		{
			get
			{
				operationsLock.EnterReadLock();
				try
				{
					return _HasNonptefpPermission;
				}
				finally
				{
					operationsLock.ExitReadLock();
				}
			}
		}

		bool IOperationServiceInternal.HasPermission(IEnumerable<string> permissionCodes)
		{
			operationsLock.EnterReadLock();
			try
			{
				return HasPermission(permissionCodes);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		bool IOperationServiceInternal.HasPermissions(IEnumerable<IEnumerable<string>> permissionCodesList)
		{
			operationsLock.EnterReadLock();
			try
			{
				// True when any one group of codes is satisfied; an empty outer list gives false.
				return permissionCodesList.Any(HasPermission);
			}
			finally
			{
				operationsLock.ExitReadLock();
			}
		}

		private bool HasPermission(IEnumerable<string> permissionCodes)
		{
			// True when the restaurant has a permission for every code in the list; an empty list
			// gives false.
			return permissionCodes.Any() && permissionCodes.All(code => localRestaurant.Permissions.Any(p => p.Code == code));
		}

		void IOperationServiceInternal.RegisterPersistentData(Guid pluginId, byte[] data)
		{
			operationsLock.EnterWriteLock();
			try
			{
				registerPersistentDataForPlugin(pluginId, data);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
		}

		bool IOperationServiceInternal.RemovePersistentData(Guid pluginId)
		{
			operationsLock.EnterWriteLock();
			try
			{
				return removePersistentDataForPlugin(pluginId);
			}
			finally
			{
				operationsLock.ExitWriteLock();
			}
		}

		IScreenToNavigate IOperationServiceInternal.TryExecuteUiOperation(Action<IViewManager> callback, Action<string> changeMessage)
		{
			ExceptionDispatchInfo exceptionFromCallback = null;

			var screenToNavigate = operationsLock.Read(() =>
			{
				// The second constructor argument is true for screen operations, whose view
				// manager may set a screen to navigate to afterwards.
				using (var viewManager = new PluginViewManager(changeMessage, true))
				{
					try
					{
						Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");

						callback(viewManager);

						if (viewManager.ScreenToNavigateAfterOperation != null)
						{
							Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
						}

						Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
						return viewManager.ScreenToNavigateAfterOperation;
					}
					catch (Exception e)
					{
						Log.WarnFormat("Exception in “{0}” plugin's callback for {1} operation: {2}", plugin.Name, nameof(IOperationServiceInternal.TryExecuteUiOperation), e);
						// The exception is captured rather than rethrown here so the read lock and
						// the view manager are released first; it is rethrown with its original
						// stack trace after the lock is exited.
						exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
						return null;
					}
				}
			});

			// Rethrowing after the lock keeps a faulting plugin callback from leaving
			// operationsLock held.
			exceptionFromCallback?.Throw();
			return screenToNavigate;
		}

		IScreenToNavigate IOperationServiceInternal.ShowOrder(Guid orderId, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order, [NotNull]ICashRegister cashRegister, Action<(IViewManager, IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder, ICashRegisterInfo)> callback, Action<string> changeMessage)
		{
			var screenToNavigate = operationsLock.Read(() =>
			{
				var projector = new Projector();

				using (var viewManager = new PluginViewManager(changeMessage, true))
				{
					callback((viewManager, projector.CreateFrom(order), projector.CreateFrom(cashRegister)));

					if (viewManager.ScreenToNavigateAfterOperation != null)
					{
						Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
					}

					return viewManager.ScreenToNavigateAfterOperation;
				}
			});

			return screenToNavigate;
		}

		IScreenToNavigate IOperationServiceInternal.ShowPastOrder(PastOrderData pastOrder, OrganizationDetailsInfo organizationDetailsInfo, Action<(IViewManager, PastOrder, IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo)> callback, Action<string> changeMessage)
		{
			var screenToNavigate = operationsLock.Read(() =>
			{
				using (var viewManager = new PluginViewManager(changeMessage, true))
				{
					callback((viewManager, pastOrder.ToApiPastOrder(), organizationDetailsInfo.ConvertToApi()));

					if (viewManager.ScreenToNavigateAfterOperation != null)
					{
						Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
					}

					return viewManager.ScreenToNavigateAfterOperation;
				}
			});

			return screenToNavigate;
		}

		IScreenToNavigate IOperationServiceInternal.ShowKitchenView(Guid cookingDepartmentId, [NotNull]ICashRegister cashRegister, Action<(IViewManager, Guid, ICashRegisterInfo)> callback, Action<string> changeMessage)
		{
			var screenToNavigate = operationsLock.Read(() =>
			{
				var projector = new Projector();
				using (var viewManager = new PluginViewManager(changeMessage, true))
				{
					callback((viewManager, cookingDepartmentId, projector.CreateFrom(cashRegister)));

					if (viewManager.ScreenToNavigateAfterOperation != null)
					{
						Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
					}

					return viewManager.ScreenToNavigateAfterOperation;
				}
			});

			return screenToNavigate;
		}

		IScreenToNavigate IOperationServiceInternal.TryPrintReceipt(Action<(IViewManager, IReceiptPrinter)> callback, Action<string> changeMessage)
		{
			var screenToNavigate = operationsLock.Read(() =>
			{
				// The printer is disposed after the view manager, as the nested usings unwind in
				// reverse order.
				using (var printer = new PluginPrinter(null))
				{
					using (var viewManager = new PluginViewManager(changeMessage, true))
					{
						callback((viewManager, printer));

						if (viewManager.ScreenToNavigateAfterOperation != null)
						{
							Log.Debug("Trying to navigate to " + viewManager.ScreenToNavigateAfterOperation.ToLogString());
						}

						return viewManager.ScreenToNavigateAfterOperation;
					}
				}
			});

			return screenToNavigate;
		}

		void IOperationServiceInternal.TryInvokeDocumentCallback(Action<(IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument, IViewManager)> callback, Brarovo.CashServer.Services.Data.Documents.IDocumentEntity document, Action<string> changeMessage)
		{
			operationsLock.Read(() =>
			{
				using (var viewManager = new PluginViewManager(changeMessage, false))
				{
					callback((new Projector().CreateFrom(document), viewManager));
				}
			});
		}

		void IOperationServiceInternal.OpenWindowsServices(Action<IViewManager> callback, Action<string> changeMessage)
		{
			operationsLock.Read(() =>
			{
				using (var viewManager = new WindowsServiceViewManager())
				{
					callback(viewManager);
				}
			});
		}

		void IOperationServiceInternal.UpdateCustomServiceState(Guid serviceId, (Guid key, string description, bool singleton, string state) state, Action<(IViewManager, (Guid key, string description, bool singleton, string state))> callback, Action<string> changeMessage)
		{
			operationsLock.Read(() =>
			{
				using (var viewManager = new PluginViewManager(changeMessage, false))
				{
					callback((viewManager, state));
				}
			});
		}

		void IOperationServiceInternal.UpdateIntegrationState(Action<IIntegrationManager> callback)
		{
			operationsLock.Read(() =>
			{
				callback(new IntegrationManager(details, onBeforePrintCallbacks));
			});
		}

		Unit IOperationServiceInternal.RemoveCustomServiceService(Guid serviceId, Guid service)
		{
			// Runs without operationsLock.
			serviceManager.RemoveService(service);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.SubscribeForExternalStateChanged(Guid serviceId, Action callback)
		{
			serviceManager.SubscribeForExternalStateChange(serviceId, callback);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.UnsubscribeForExternalStateChanged(Guid serviceId)
		{
			serviceManager.UnsubscribeForExternalStateChange(serviceId);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.OpenUri(string uri)
		{
			Log.Debug($"Open uri with plugin {plugin.Id}.");
			// Marks the call as a task of this plugin while the URI is opened.
			using (pluginRegistration.NewTask(() => plugin.Id.ToString()))
			{
				uiInteractionService.OpenUri(sessionId: null, uri);
			}

			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterDeliveryOrderStateChangedHandler(Action<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder> handler)
		{
			// The field is stored before the core handler is set, so the notify methods above see
			// it even if setting the core handler is delayed.
			onDeliveryOrderStateChangedHandler = handler;
			Log.Debug("Timeout for the DeliveryOrder state changed handler is: " + RegistrationDelay);

			TryToSetHanlder(handler, setDeliveryOrderStateChangedHandler);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterDeliveryOrderTransferredToServerHandler(Action<IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder> handler)
		{
			onDeliveryOrderTransferredToServerHandler = handler;
			Log.Debug("Timeout for the DeliveryOrder transferred to server handler is: " + RegistrationDelay);

			TryToSetHanlder(handler, setDeliveryOrderTransferredToServerHandler);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterStateOfCompaniesCardsForOrderChangedHandler(Action<IOrder> handler)
		{
			onStateOfCompaniesCardsForOrderChanged = handler;
			Log.Debug("Timeout for the StateOfCompaniesCardsForOrder changed with the kitchen order delayed handler is: " + RegistrationDelay);

			TryToSetHanlder(handler, setStateOfCompaniesCardsForOrderChanged);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterDeliveryToDishForOrderReadyHandler(Action<IOrder> handler)
		{
			onDeliveryToDishDiscountForOrderReady = handler;
			Log.Debug("Timeout for the DeliveryToDishDiscountForOrder ready handler is: " + RegistrationDelay);

			TryToSetHanlder(handler, setDeliveryToDishDiscountForOrderReady);
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterCheckConditionForServicesModeHandler(Func<IOrder, CheckConditionResult, CheckConditionResult> handler)
		{
			if (handler is null)
			{
				((IOperationServiceInternal) this).ClearCheckConditionForServicesModeHandler();
				return Unit.Default;
			}

			// The order is projected with its original prices, taxes, discounts and prepayments
			// before the plugin sees it.
			setOnCheckConditionForServicesMode((order, condition) => handler(orderManager.projector.CreateFrom(order, order.OrigPrices, order.OrigTaxes, order.AppliedDiscounts, order.AppliedPrepayments), condition));
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterOrderSellingPauseConditionHandler(Func<IOrder, CheckConditionResult> handler)
		{
			setOrderSellingPauseCondition(handler == null ? default(MethodForOrderSellingPauseCondition) : order => handler(orderManager.projector.CreateFrom(order, order.OrigPrices, order.OrigTaxes, order.AppliedDiscounts, order.AppliedPrepayments)));
			return Unit.Default;
		}

		Unit IOperationServiceInternal.RegisterNewOrderCheckConditionHandler(Func<IOrder, CheckConditionResult> handler)
		{
			setNewOrderCheckCondition(handler == null ? default(MethodForNewOrderCheckCondition) : (order => handler(orderManager.projector.CreateFrom(order, order.OrigPrices, order.OrigTaxes, order.AppliedDiscounts, order.AppliedPrepayments))));
			return Unit.Default;
		}

		bool TryGetCustomRoundingRule(IBaseOrderEntity order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> appliedDiscounts, IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> appliedPrepayments, out decimal result) =>
			getCustomRoundingRuleForOrder(order, orderPrices, orderTaxes, appliedDiscounts, appliedPrepayments, out result);

		Unit IOperationServiceInternal.RegisterCustomRoundingRuleForOrderHandler(Func<IOrder, Maybe<decimal>> handler)
		{
			// A null handler clears the rule; otherwise the plugin result is projected per order.
			setCustomRoundingRuleForOrder(handler is null
				? default
				: x => {
						var projector = new Projector();
						var order = x.Item1 as IBaseOrderEntity ?? ((IBaseOrderBuilder) x.Item1).ToBaseOrder();
						var apiOrder = projector.CreateFrom(order, x.Item2, x.Item3, x.Item4, x.Item5);
						try
						{
							return handler(apiOrder);
						}
						catch (Exception exception)
						{
							// A throwing plugin handler is logged and treated as no custom
							// rounding, so order calculation goes on.
							Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{order.Number} ({order.Id}): {exception}");
							return Maybe<decimal>.Empty;
						}
					});
			return Unit.Default;
		}

		/// <summary>
		/// Kept out of inlining so the method stays a separate frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void handleFormatDocumentParamCallbacks(Func<(Guid printingDeviceId, PrintDocument document), PrintDocument> handler)
		{
			XElement CookingPlaceTypeHandler(Guid printingDeviceId, XElement documentMarkup)
			{
				try
				{
					var document = new PrintDocument { Markup = documentMarkup };
					var result = handler((printingDeviceId, document));
					Log.Info(string.Format("BeforeFormatDocumentHandler of the “{0}” plugin modified the document for printing on the device with id {1}", plugin.Name, printingDeviceId));
					// A null result or null markup keeps the original markup.
					return result?.Markup ?? documentMarkup;
				}
				catch (Exception e)
				{
					Log.Warn(string.Format("BeforeFormatDocumentHandler of the “{0}” plugin has thrown an exception for the device with id {1}", plugin.Name, printingDeviceId), e);
					// On a plugin exception the unmodified markup is printed.
					return documentMarkup;
				}
			}

			setBeforeFormatDocumentHandlerByPrintingDeviceId(handler == null ? default : CookingPlaceTypeHandler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void handleFormatDocumentCallbacks(Func<(Guid printingDeviceId, PrintDocument document), PrintDocument> handler)
		{
			XElement CookingPlaceTypeHandler(Guid printingDeviceId, XElement documentMarkup)
			{
				try
				{
					var document = new PrintDocument { Markup = documentMarkup };
					var result = handler((printingDeviceId, document));
					Log.Info(string.Format("AfterFormatDocumentHandler of the “{0}” plugin modified the document for printing on device with id {1}", plugin.Name, printingDeviceId));
					// A null result or null markup keeps the original markup, as in the
					// before-format handler.
					return result?.Markup ?? documentMarkup;
				}
				catch (Exception e)
				{
					Log.Warn(string.Format("AfterFormatDocumentHandler of the “{0}” plugin has thrown an exception on device with id {1}", plugin.Name, printingDeviceId), e);
					// On a plugin exception the unmodified markup is printed.
					return documentMarkup;
				}
			}

			setAfterFormatDocumentHandlerByPrintingDeviceId(handler == null ? default : CookingPlaceTypeHandler);
		}
		#endregion
#endif
	}
}
