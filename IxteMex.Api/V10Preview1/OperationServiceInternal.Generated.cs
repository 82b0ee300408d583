/*
 * Exposes the V10Preview1 operation-service interface to plugins. Each interface member is
 * implemented explicitly and forwards to a same-named member of this partial class that works on
 * internal data. Every wrapper records a tagged usage metric and draws a fresh operation id that
 * ties its start and end trace lines together. It then runs the forwarded call inside the scope
 * returned by PreventDisposing. Wrappers that return entities pass internal results through
 * Data.Projector, while wrappers that take entities first resolve them to internal sources.
 * Methods that change a delivery also resolve a user from credentials and refuse to run unless
 * extensionPoint equals ExtensionPoints.None.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
/// <summary>
/// Операции с данными системы (заказы, интеграционные счета, задолженности, журнал операций и т. д.).
/// </summary>
internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject , IOperationServiceInternal
{
	#region Implementation of IxteMexApiV10Preview1::IxteMex.Api.V10Preview1.IOperationServiceInternal

	/// <summary>
	///  Возвращает список бронирований.
	/// </summary>
	System.Collections.Generic.IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve> IOperationServiceInternal.GetReserves()
	{
		// The metric is recorded before any argument check or work, so calls that later throw are
		// still counted. Its tags carry the API version and the calling plugin's name and version,
		// read from the plugin field; every method below follows the same pattern.
		Telemetry.BrarovoMetrics.RecordWithTags("GetReserves", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		// A new id per call lets the start and end trace lines of one invocation be matched when
		// calls interleave. If the forwarded call throws, only the start line is written, so that
		// id stays unmatched in the trace.
		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetReserves from plugin “{plugin.Name}” ({operationId})");
		// The object returned by PreventDisposing is held for the whole forwarded call. The using
		// block disposes it on exit, including when an exception escapes.
		using (var _ = PreventDisposing())
		{
			// One projector is created per call and shared by every element of the list, not one
			// per element.
			var projector = new Data.Projector();
			// Because the interface member is implemented explicitly, this simple-name call cannot
			// reach itself; it binds to the class's own GetReserves. ToList forces the projection
			// to run here, inside the PreventDisposing scope. Returning the lazy Select instead
			// would defer that work until after the scope is disposed. An empty source yields an
			// empty list, which is logged as 0 items.
			var result = GetReserves()
				.Select(e => projector.CreateFrom(e))
				.ToList();
			// Only the count is written to the trace, not the projected items.
			Log.Trace($"End method GetReserves from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Получить информацию об организации по eInvoiceOrganizationId.
	/// </summary>
	/// <param name="eInvoiceOrganizationId">Идентификатор организации в системе электронного документооборота.</param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.OrganizationDetailsInfo IOperationServiceInternal.GetOrganizationDetailsById(System.Guid eInvoiceOrganizationId)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetOrganizationDetailsById", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// The argument is logged but not validated; any Guid value is forwarded as is.
		Log.Trace($"Start method GetOrganizationDetailsById from plugin “{plugin.Name}” with argument(s) eInvoiceOrganizationId=\"{eInvoiceOrganizationId}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// The value is returned with no projector step, so whatever the internal member
			// returns must already be usable as the API OrganizationDetailsInfo type.
			var result = GetOrganizationDetailsById(eInvoiceOrganizationId);
			// The result is interpolated, so the trace shows its ToString output; a null result
			// prints as an empty string.
			Log.Trace($"End method GetOrganizationDetailsById from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Получить измененные заказы.
	/// </summary>
	/// <param name="revisionFrom">Номер версии изменений, с которой необходимо получить изменения.</param>
	/// <param name="excludeDeliveryOrders">исключать выездные заказы.</param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder> IOperationServiceInternal.GetChangedOrders(System.Int32 revisionFrom, System.Boolean excludeDeliveryOrders)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetChangedOrders", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// Both arguments are logged, so a trace shows which revision a plugin asked from and
		// whether delivery orders were excluded.
		Log.Trace($"Start method GetChangedOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" excludeDeliveryOrders=\"{excludeDeliveryOrders}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// revisionFrom is forwarded without a range check, so a negative value reaches the
			// internal member unchanged. The ChangedEntities result is returned as received, with
			// no projection.
			var result = GetChangedOrders(revisionFrom, excludeDeliveryOrders);
			Log.Trace($"End method GetChangedOrders from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает измененные выездные заказы.
	/// </summary>
	/// <param name="revisionFrom">Номер версии изменений, с которой необходимо получить изменения.</param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(System.Int32 revisionFrom)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetChangedDeliveryOrders", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetChangedDeliveryOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// As in GetChangedOrders, the result is handed back directly and revisionFrom is not
			// checked here.
			var result = GetChangedDeliveryOrders(revisionFrom);
			Log.Trace($"End method GetChangedDeliveryOrders from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает измененные кухонные заказы.
	/// </summary>
	/// <param name="revisionFrom">   Номер версии изменений, с которой необходимо получить изменения audit id.
	/// Use with caution as there are audit id's in the db that are not connected the the kitchen orders audit id generator.
	/// </param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(System.Int32 revisionFrom)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetChangedKitchenOrders", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetChangedKitchenOrders from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// The revision is passed through unchecked. The parameter note warns that not every
			// audit id belongs to the kitchen-order sequence, and nothing in this wrapper filters
			// for that.
			var result = GetChangedKitchenOrders(revisionFrom);
			Log.Trace($"End method GetChangedKitchenOrders from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает измененные бронирования.
	/// </summary>
	/// <param name="revisionFrom">Номер версии изменений, с которой необходимо получить изменения.</param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve> IOperationServiceInternal.GetChangedReserves(System.Int32 revisionFrom)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetChangedReserves", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetChangedReserves from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// Forwarded and returned unchanged, like the other change-feed methods.
			var result = GetChangedReserves(revisionFrom);
			Log.Trace($"End method GetChangedReserves from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает измененные стоплист позиции.
	/// </summary>
	/// <param name="revisionFrom">Номер версии изменений, с которой необходимо получить изменения.</param>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ChangedStopListItemsDto IOperationServiceInternal.GetChangedStopListItems(System.Int32 revisionFrom)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetChangedStopListItems", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetChangedStopListItems from plugin “{plugin.Name}” with argument(s) revisionFrom=\"{revisionFrom}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			// The ChangedStopListItemsDto is returned exactly as the internal member produced it.
			var result = GetChangedStopListItems(revisionFrom);
			Log.Trace($"End method GetChangedStopListItems from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает true, если скидка (бонус) действует для выездных заказов или нет.
	/// </summary>
	/// <param name="discountType">Скидка (бонус).</param>
	bool IOperationServiceInternal.IsActiveForDeliveries(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType discountType)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("IsActiveForDeliveries", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// The null-conditional ?.Id lets the start line be written even when discountType is null,
		// before the check below throws.
		Log.Trace($"Start method IsActiveForDeliveries from plugin “{plugin.Name}” with argument(s) discountType=\"{discountType?.Id}\" ({operationId})");
		if (discountType == null)
		{
			// The check comes after the metric and the start trace, so a null argument still
			// leaves a counted call and an unmatched start line.
			throw new ArgumentNullException(nameof(discountType));
		}
		// Maps the plugin-supplied discount type to the internal object the implementation works
		// on. This lookup runs before the PreventDisposing scope is entered, so if it fails, the
		// exception is thrown outside that scope.
		var discountTypeSource = GetDiscountTypeSource(discountType);
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling IsActiveForDeliveries operation", plugin.Name);
			// The implementation receives the resolved internal source, not the interface object
			// the plugin passed in.
			var result = IsActiveForDeliveriesImpl(discountTypeSource);
			Log.Trace($"End method IsActiveForDeliveries from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Рассчитывает рабочую нагрузку для выездного терминала.
	/// </summary>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
	{
		Telemetry.BrarovoMetrics.RecordWithTags("CalculateDeliveryTerminalWorkload", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling CalculateDeliveryTerminalWorkload operation", plugin.Name);
			// The internal workload object is wrapped in a single-use projector to produce the API
			// interface that the caller receives.
			var result = new Data.Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
			Log.Trace($"End method CalculateDeliveryTerminalWorkload from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает секцию выездных заказов.
	/// </summary>
	IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection IOperationServiceInternal.GetDeliverySection()
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetDeliverySection", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetDeliverySection from plugin “{plugin.Name}” ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling GetDeliverySection operation", plugin.Name);
			// The section comes from GetDeliverySectionImpl and is projected the same way as the
			// workload above.
			var result = new Data.Projector().CreateFrom(GetDeliverySectionImpl());
			Log.Trace($"End method GetDeliverySection from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает true, если доставка активна, или false в противном случае.
	/// </summary>
	bool IOperationServiceInternal.IsDeliveryActive()
	{
		Telemetry.BrarovoMetrics.RecordWithTags("IsDeliveryActive", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method IsDeliveryActive from plugin “{plugin.Name}” ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling IsDeliveryActive operation", plugin.Name);
			// The boolean comes straight from the class's own IsDeliveryActive, with no
			// conversion.
			var result = IsDeliveryActive();
			Log.Trace($"End method IsDeliveryActive from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает true, если по заказу создан счет-фактура или false в противном случае. 
	/// </summary>
	/// <param name="orderId">Идентификатор заказа по которому необходимо проверить существование счет-фактуры.</param>
	bool IOperationServiceInternal.IsOrderHasVatInvoice(System.Guid orderId)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("IsOrderHasVatInvoice", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method IsOrderHasVatInvoice from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling IsOrderHasVatInvoice operation", plugin.Name);
			// orderId is not validated; any Guid is forwarded to the internal check.
			var result = IsOrderHasVatInvoice(orderId);
			Log.Trace($"End method IsOrderHasVatInvoice from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Возвращает true, если подтверждение доставки активно, или false в противном случае.
	/// </summary>
	bool IOperationServiceInternal.IsDeliveryConfirmationActive()
	{
		Telemetry.BrarovoMetrics.RecordWithTags("IsDeliveryConfirmationActive", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method IsDeliveryConfirmationActive from plugin “{plugin.Name}” ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling IsDeliveryConfirmationActive operation", plugin.Name);
			// Returned without conversion, as in IsDeliveryActive.
			var result = IsDeliveryConfirmationActive();
			Log.Trace($"End method IsDeliveryConfirmationActive from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	/// <summary>
	///  Отменяет заказ на доставку, идентификатор которого указан в параметре delivery.
	/// </summary>
	/// <param name="delivery">Выездной заказ.</param>
	/// <param name="cancelCause">Причина отказа.</param>
	/// <param name="cancelComment">Комментарий к отказу.</param>
	/// <param name="credentials">Данные допуска для выполнения операции.</param>
	void IOperationServiceInternal.CancelNewDelivery(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause cancelCause, System.String cancelComment, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("CancelNewDelivery", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// Ids are logged through ?. so the start line is still written when an argument is null.
		// Credentials are not written to the trace.
		Log.Trace($"Start method CancelNewDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" cancelCause=\"{cancelCause?.Id}\" cancelComment=\"{cancelComment}\" ({operationId})");
		// The null checks run in a fixed order: credentials, then delivery, then cancelCause. If
		// both credentials and delivery are null, the caller sees ArgumentNullException for
		// credentials. cancelComment has no check and may reach CancelNewDelivery as null.
		if (credentials == null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}
		if (delivery == null)
		{
			throw new ArgumentNullException(nameof(delivery));
		}
		if (cancelCause == null)
		{
			throw new ArgumentNullException(nameof(cancelCause));
		}
		// This check runs after the null checks. A call from a non-default extension point with
		// null credentials therefore fails with ArgumentNullException, not
		// InvalidOperationException. Only a service whose extensionPoint equals
		// ExtensionPoints.None gets past this point.
		if (extensionPoint != ExtensionPoints.None)
		{
			throw new InvalidOperationException("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.");
		}
		// Both plugin-supplied objects are resolved to internal sources before the guarded scope.
		// If either lookup throws, no user is resolved and nothing is cancelled.
		var deliverySource = GetDeliveryOrderSource(delivery);
		var cancelCauseSource = GetDeliveryCancelCauseSource(cancelCause);
		using (var _ = PreventDisposing())
		{
			// The user is resolved from credentials inside the scope, after the sources, and is
			// passed first to the internal call.
			var user = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
			CancelNewDelivery(user, deliverySource, cancelCauseSource, cancelComment);
			// A void method logs no result, and the end line appears only if cancellation returned
			// without throwing.
			Log.Trace($"End method CancelNewDelivery from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Подготавливает выездной заказ к отправке, сохраняет и приводит текущую сессию выездного терминала.
	/// </summary>
	/// <param name="delivery">Выездной заказ.</param>
	/// <param name="credentials">Данные допуска для выполнения операции.</param>
	/// <param name="throwOnChanges">Отправлять исключения при изменении заказа в процессе его подготовки к отправке.</param>
	void IOperationServiceInternal.PrepareDeliveryForSending(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials, System.Boolean throwOnChanges)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("PrepareDeliveryForSending", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// throwOnChanges is logged next to the delivery id and is forwarded unchanged to the
		// internal call.
		Log.Trace($"Start method PrepareDeliveryForSending from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" throwOnChanges=\"{throwOnChanges}\" ({operationId})");
		// The order is credentials first, then delivery. With both null, the reported parameter is
		// credentials.
		if (credentials == null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}
		if (delivery == null)
		{
			throw new ArgumentNullException(nameof(delivery));
		}
		// This is the same gate as in CancelNewDelivery: outside ExtensionPoints.None the method
		// throws before touching the delivery.
		if (extensionPoint != ExtensionPoints.None)
		{
			throw new InvalidOperationException("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.");
		}
		// The delivery is resolved to its internal source before the guarded scope, so a failed
		// lookup throws before any user is resolved.
		var deliverySource = GetDeliveryOrderSource(delivery);
		using (var _ = PreventDisposing())
		{
			var user = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
			// The resolved user, the internal source and the flag are passed in that order.
			PrepareDeliveryForSending(user, deliverySource, throwOnChanges);
			Log.Trace($"End method PrepareDeliveryForSending from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Отправляет выездной заказ.
	/// </summary>
	/// <param name="delivery">Выездной заказ.</param>
	/// <param name="credentials">Данные допуска для выполнения операции.</param>
	void IOperationServiceInternal.SendDelivery(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("SendDelivery", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method SendDelivery from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationId})");
		// As in the methods above, credentials is checked before delivery, so with both null the
		// caller sees credentials reported.
		if (credentials == null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}
		if (delivery == null)
		{
			throw new ArgumentNullException(nameof(delivery));
		}
		// Sending is refused from any service whose extensionPoint is not ExtensionPoints.None.
		if (extensionPoint != ExtensionPoints.None)
		{
			throw new InvalidOperationException("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.");
		}
		// Resolution happens outside the PreventDisposing scope, before the user lookup.
		var deliverySource = GetDeliveryOrderSource(delivery);
		using (var _ = PreventDisposing())
		{
			var user = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
			// Sending gets the user and internal source, and the trace records no outcome beyond
			// the end line.
			SendDelivery(user, deliverySource);
			Log.Trace($"End method SendDelivery from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Отменяет отправку выездного заказа.
	/// </summary>
	/// <param name="delivery">Выездной заказ.</param>
	/// <param name="credentials">Данные допуска для выполнения операции.</param>
	void IOperationServiceInternal.CancelSend(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("CancelSend", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// Only the delivery id is logged; credentials stay out of the trace.
		Log.Trace($"Start method CancelSend from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationId})");
		if (credentials == null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}
		if (delivery == null)
		{
			throw new ArgumentNullException(nameof(delivery));
		}
		// This gate matches SendDelivery's, so a notification event handler can neither send nor
		// cancel sending.
		if (extensionPoint != ExtensionPoints.None)
		{
			throw new InvalidOperationException("Method “CancelSend” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var deliverySource = GetDeliveryOrderSource(delivery);
		using (var _ = PreventDisposing())
		{
			var user = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling CancelSend operation", plugin.Name);
			// Runs with the user resolved inside the scope, in the same order as SendDelivery.
			CancelSend(user, deliverySource);
			Log.Trace($"End method CancelSend from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Печатает счет по выездному заказу.
	/// </summary>
	/// <param name="delivery">Выездной заказ.</param>
	/// <param name="credentials">Данные допуска для выполнения операции.</param>
	void IOperationServiceInternal.PrintDeliveryBill(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder delivery, IxteMexApiV10Preview1::IxteMex.Api.Data.Security.ICredentials credentials)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("PrintDeliveryBill", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		// Printing follows the same sequence of validation, gate, source lookup and then user
		// lookup as the other delivery commands.
		Log.Trace($"Start method PrintDeliveryBill from plugin “{plugin.Name}” with argument(s) delivery=\"{delivery?.Id}\" ({operationId})");
		if (credentials == null)
		{
			throw new ArgumentNullException(nameof(credentials));
		}
		if (delivery == null)
		{
			throw new ArgumentNullException(nameof(delivery));
		}
		if (extensionPoint != ExtensionPoints.None)
		{
			// Printing is refused outside ExtensionPoints.None just like the state-changing
			// delivery methods.
			throw new InvalidOperationException("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.");
		}
		var deliverySource = GetDeliveryOrderSource(delivery);
		using (var _ = PreventDisposing())
		{
			var user = GetUser(credentials);
			Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
			// The internal print call receives the resolved user first and the internal delivery
			// source second.
			PrintDeliveryBill(user, deliverySource);
			Log.Trace($"End method PrintDeliveryBill from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Отправляет отзыв переданный от Гостя и его количественные оценки групп вопросов анкеты о доставке. 
	/// </summary>
	/// <param name="DeliveryId">Идентификатор выездного заказа.</param>
	/// <param name="OpinionComment">Комментарий отзыва.</param>
	/// <param name="Marks">Ключ - идентификатор группы вопросов анкеты о доставке.
	/// Значение – количественная оценки обратной связи по группе вопросов. 
	/// </param>
	void IOperationServiceInternal.ChangeDeliveryOpinion(System.Guid DeliveryId, System.String OpinionComment, System.Collections.Generic.IDictionary<System.Guid, System.Int32> Marks)
	{
		Telemetry.BrarovoMetrics.RecordWithTags("ChangeDeliveryOpinion", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		// Unlike the other delivery methods, this one checks no argument and needs no credentials.
		// It also skips the extensionPoint gate, so a null OpinionComment or Marks is passed
		// straight through. DeliveryId is forwarded as a Guid rather than resolved to an internal
		// source.
		var operationId = Guid.NewGuid();
		// Marks is interpolated as a whole, so the trace shows the dictionary's ToString result
		// rather than each key and mark.
		Log.Trace($"Start method ChangeDeliveryOpinion from plugin “{plugin.Name}” with argument(s) DeliveryId=\"{DeliveryId}\" OpinionComment=\"{OpinionComment}\" Marks=\"{Marks}\" ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
			// The arguments are forwarded in their declared order, with no user and no conversion
			// of the marks dictionary.
			ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
			Log.Trace($"End method ChangeDeliveryOpinion from plugin “{plugin.Name}” ({operationId})");
		}
	}
	/// <summary>
	///  Идентификатор текущего главного агента.
	/// </summary>
	System.Guid IOperationServiceInternal.GetHostAgentId()
	{
		Telemetry.BrarovoMetrics.RecordWithTags("GetHostAgentId", new Dictionary<string, object>
		{
			["ApiVersion"] = "V10Preview1",
			["Plugin.name"] = plugin.Name,
			["Plugin.version"] = plugin.Version
		});

		var operationId = Guid.NewGuid();
		Log.Trace($"Start method GetHostAgentId from plugin “{plugin.Name}” ({operationId})");
		using (var _ = PreventDisposing())
		{
			Log.DebugFormat("Plugin “{0}” is calling GetHostAgentId operation", plugin.Name);
			// The Guid comes from the class's own GetHostAgentId, with no argument and no
			// projection step.
			var result = GetHostAgentId();
			Log.Trace($"End method GetHostAgentId from plugin “{plugin.Name}” with {result} ({operationId})");
			return result;
		}
	}
	#endregion
}
}
