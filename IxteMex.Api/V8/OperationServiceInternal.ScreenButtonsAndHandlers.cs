extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using IxteMexApiV8::IxteMex.Api.UI;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;
using IProduct = IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct;

using IxteMex.Api.V8.Helpers;
namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	/// <summary>
	/// Реализация серверного класса, предоставляющего доступ к запуску различных операций.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Add button to closed orders screen.
		/// </summary>
		/// <param name="caption">The caption.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="iconGeometry">The icon geometry.</param>
		IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(
			string caption,
			RemotableAction<(IViewManager ViewManager, IOrder Order, ICashRegisterInfo CashRegisterInfo)> callback,
			string iconGeometry)
		{
			// The guid only ties this call's Start and End trace entries together. Every method in
			// this class opens with the same pattern.
			var guid = Guid.NewGuid();
			// The trace runs before the argument checks, so a rejected call leaves a Start entry
			// with no matching End entry.
			Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({guid})");
			// The argument checks run before PreventDisposing and before the metric, so rejected
			// calls are never counted. iconGeometry is not checked and may be null.
			if ( caption == null )
				throw new ArgumentNullException( "caption" );
			if ( callback == null )
				throw new ArgumentNullException( "callback" );

			// The using block disposes the PreventDisposing scope on every exit path, including an
			// exception from the metric or the inner call.
			using (PreventDisposing())
			{
				// The metric tags match in every method (API version, plugin name, plugin
				// version). Only the first argument, the operation name, changes.
				BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// This goes to the non-interface overload of the same name in this partial class.
				// The explicit interface method adds only tracing, checks and metrics.
				IDisposable resource = AddButtonToClosedOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
				// The resource is handed to the plugin before it is wrapped. If AddResource
				// throws, no wrapper reaches the caller.
				plugin.AddResource( resource );
				// The caller gets the RemotableDisposable wrapper, not the resource itself.
				var remotableDisposable = new RemotableDisposable( resource );
				Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Add button to return products screen.
		/// </summary>
		/// <param name="caption">The caption.</param>
		/// <param name="callback">The callback.</param>
		IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(
			string caption,
			RemotableAction<(IViewManager ViewManager, Guid OrderId, ICashRegisterInfo CashRegisterInfo)> callback)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({guid})");
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");

			// Same order as the closed-order button: checks, scope, metric, inner call,
			// AddResource, then the wrapper.
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The callback receives only the order id, not an IOrder as the closed-order
				// button does.
				IDisposable resource = AddButtonToProductsReturnScreen(caption, callback.InvokeRemotable());
				plugin.AddResource(resource);
				var remotableDisposable = new RemotableDisposable(resource);
				Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Add button to order edit screen.
		/// </summary>
		/// <param name="caption">The caption.</param>
		/// <param name="callback">The callback.</param>
		/// <param name="iconGeometry">The icon geometry.</param>
		IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(
			string caption,
			RemotableAction<(IOrder order, IOperationService opService, IViewManager viewManager)> callback,
			string iconGeometry)
		{
			var guid = Guid.NewGuid();
			Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({guid})");
			if (caption == null)
				throw new ArgumentNullException("caption");
			if ( callback == null )
				throw new ArgumentNullException( "callback" );

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The callback tuple here carries the order, this operation service and the view
				// manager.
				IDisposable resource = AddButtonToOrderEditScreen(caption, callback.InvokeRemotable(), iconGeometry);
				plugin.AddResource(resource);
				var remotableDisposable = new RemotableDisposable( resource );
				Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Add button to payment screen.
		/// </summary>
		/// <param name="caption">The button caption.</param>
		/// <param name="isChecked">Value indicating whether the button is checked.</param>
		/// <param name="isEnabled">Value indicating whether the button is enabled.</param>
		/// <param name="callback">The callback to be invoked after the button clicked.</param>
		/// <param name="iconGeometry">The button's geometry path.</param>
		/// <returns>The button id and the remotable disposable.</returns>
		(Guid buttonId, IDisposable resource) IOperationServiceInternal.AddButtonToPaymentScreen(
			string caption,
			bool isChecked,
			bool isEnabled,
			RemotableAction<(
				IOrder order,
				IOperationService opService,
				IViewManager viewManager,
				(Guid buttonId, string buttonCaption, bool isButtonChecked, string buttonCommand) buttonCommandData
				)>
				callback,
			string iconGeometry)
		{
			// Besides the disposable, this method returns the button id.
			// UpdatePaymentScreenButtonState needs that id to change this button later.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({guid})");
			if (caption == null)
				throw new ArgumentNullException("caption");
			if (callback == null)
				throw new ArgumentNullException("callback");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The inner call returns the id and the resource together. Only the resource is
				// registered with the plugin and wrapped.
				var (buttonId, resource) = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				plugin.AddResource(resource);
				// The tuple holds the raw buttonId and the wrapped resource. The End trace prints
				// both through the tuple's ToString.
				var result = (buttonId, new RemotableDisposable(resource));
				Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

#if REPEAT_OF_OperationServiceInternal_UpdatePaymentScreenButtonState // a repeat: OperationServiceInternal.UpdatePaymentScreenButtonState is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Update payment screen button state.
		/// </summary>
		/// <param name="buttonId">The button id.</param>
		/// <param name="caption">The button caption.</param>
		/// <param name="isChecked">Value indicating whether the button is checked.</param>
		/// <param name="isEnabled">Value indicating whether the button is enabled.</param>
		/// <param name="iconGeometry">The button's geometry path.</param>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
		{
			// No argument here is null-checked. caption, isChecked, isEnabled and iconGeometry all
			// go to the inner call as received, null included.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// This debug entry is written inside the scope after the metric, so the metric is
				// recorded even when the update fails.
				Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
				// An unknown buttonId is not checked here. Whatever happens then depends on the
				// inner overload.
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({guid})");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_AddStatusBarInfo // a repeat: OperationServiceInternal.AddStatusBarInfo is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Добавить информацию в область StatusBar
		/// </summary>
		/// <param name="text">Информация</param>
		/// <param name="isError">Считается ошибкой или нет</param>
		/// <param name="rank">Порядок сортировки для отображения</param>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
		{
			// rank is a byte, so it can only be 0 to 255. widthRate is passed through without a
			// range check.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({guid})");
			// Only text is checked. isError, rank and widthRate are accepted as given.
			if ( text == null )
				throw new ArgumentNullException( "text" );
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name );
				// The entry stays registered until the returned disposable or the plugin's
				// resource list releases it.
				IDisposable resource = AddStatusBarInfo(text, isError, rank, widthRate );
				plugin.AddResource(resource);
				var remotableDisposable = new RemotableDisposable(resource);
				Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}
#endif

		/// <summary>
		/// Registers the custom rounding handler.
		/// </summary>
		/// <param name="callback">The callback.</param>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler( RemotableFunc<IOrder, decimal> callback )
		{
			// This method follows the same register-and-wrap pattern as the button methods.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({guid})");
			if ( callback == null )
				throw new ArgumentNullException( "callback" );

			using (PreventDisposing())
			{
#pragma warning disable 612
				BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name );
				// The callback returns a decimal computed from the order.
				var resource = RegisterCustomRoundingHandler(callback.InvokeRemotable());
#pragma warning restore 612
				plugin.AddResource( resource );
				var remotableDisposable = new RemotableDisposable( resource );
			    Log.Trace($"End method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
                return remotableDisposable;
			}
		}

		/// <summary>
		/// Регистрирует необходимость модификации чека перед предпечатью.
		/// </summary>
		/// <param name="callback">Метод, отдающий модифицированный документ</param>
		/// <returns>Удаляемый объект</returns>
		IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(RemotableFunc<(Guid deviceId, Document document), TextDocumentExtensions> callback)
		{
			// The callback gets the device id and the document, and returns text document
			// extensions.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method RegisterBeforePrintDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({guid})");
			if (callback == null)
				throw new ArgumentNullException("callback");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterBeforePrintDocumentHandler", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforePrintDocumentHandler operation", plugin.Name);
				var resource = RegisterBeforePrintDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(resource);
				var remotableDisposable = new RemotableDisposable(resource);
				Log.Trace($"End method RegisterBeforePrintDocumentHandler from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}

#if REPEAT_OF_OperationServiceInternal_GetProductByBarcode // a repeat: OperationServiceInternal.GetProductByBarcode is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		///     Gets product by barcode.
		/// </summary>
		/// <param name="barcode">Product barcode.</param>
		/// <param name="includeDeleted">Если <b>true</b>, то удаленные товары включаются в результат, если <b>false</b> - нет.</param>
		/// <returns>
		///     Product that using the barcode.
		/// </returns>
		IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
		{
			// The barcode is traced in full before the check. An empty string passes the null
			// check.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({guid})");
			if (barcode == null)
				throw new ArgumentNullException(nameof(barcode));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetProductByBarcode", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
			    // The inner result goes through a fresh Projector before it is returned. The End
			    // trace logs the projected object, not the inner one.
			    var result = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
			    Log.Trace($"End method GetProductByBarcode from plugin “{plugin.Name}” with {result} ({guid})");
                return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalCourier // a repeat: OperationServiceInternal.ChangeRideExternalCourier is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Set external courier data for ride.
		/// </summary>
		/// <param name="rideId">Ride identifier.</param>
		/// <param name="courierName">Courier name.</param>
		/// <param name="courierPhone">Courier phone.</param>
		/// <param name="courierComment">Courier comment.</param>
		/// <param name="credentials">User credentials.</param>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, ICredentials credentials)
		{
			// The trace lists the ride and courier fields but leaves out credentials. Keep it that
			// way if more arguments are added.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({guid})");
			// Only credentials is checked. The courier name, phone and comment may be null.
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("ChangeRideExternalCourier", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// GetUser runs after the metric, so calls with credentials that do not resolve are
				// still counted.
				var user = GetUser(credentials);
				// The resolved user comes first here, ahead of the ride id and courier fields.
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
			    Log.Trace($"End method ChangeRideExternalCourier from plugin “{plugin.Name}” ({guid})");
			}
		}
#endif

		/// <summary>
		/// Change ride status.
		/// </summary>
		/// <param name="rideId">Ride id.</param>
		/// <param name="newStatus">New ride status.</param>
		/// <param name="statusDetails">Status details.</param>
		/// <param name="credentials">User credentials.</param>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, string statusDetails, ICredentials credentials)
		{
			// Like the courier change, this logs everything except credentials.
			var guid = Guid.NewGuid();
            Log.Trace($"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({guid})");
            if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("ChangeRideStatus", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The user is resolved inside the scope, unlike the user and kitchen order lookups
				// in the methods below.
				var user = GetUser(credentials);
				ChangeRideStatus(user, rideId, newStatus, statusDetails);
			    Log.Trace($"End method ChangeRideStatus from plugin “{plugin.Name}” ({guid})");
			}
		}

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalId // a repeat: OperationServiceInternal.ChangeRideExternalId is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Change ride external id.
		/// </summary>
		/// <param name="rideId">Ride id.</param>
		/// <param name="externalId">External ride id.</param>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
		{
			// No checks here and no credentials. The external id may be null.
			var guid = Guid.NewGuid();
		    Log.Trace($"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({guid})");
            using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("ChangeRideExternalId", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				ChangeRideExternalId(rideId, externalId);
			    Log.Trace($"End method ChangeRideExternalId from plugin “{plugin.Name}” ({guid})");
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRideByDeliveryOrderId // a repeat: OperationServiceInternal.TryGetRideByDeliveryOrderId is built in OperationServiceInternal.RidesAndCustomData.cs
		/// <summary>
		/// Получить информацию о поездке по ID доставки
		/// </summary>
		/// <param name="orderId">ID заказа доставки</param>
		/// <returns>Информация о поездке</returns>
		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
		{
			// This is a verbatim string, so each doubled quote prints as one quote in the log.
			var guid = Guid.NewGuid();
			Log.Trace($@"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=""{orderId}"" ({guid})");
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("TryGetRideByDeliveryOrderId", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The result is returned as-is, without a Projector, unlike the product and waiter
				// team lookups.
				var result = TryGetRideByDeliveryOrderId(orderId);
				Log.Trace($"End method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}
#endif

		/// <summary>
		/// Получить бригаду официантов для пользователя.
		/// </summary>
		/// <param name="user">Пользователь.</param>
		/// <returns>Бригада официантов.</returns>
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user)
		{
			// The trace uses user?.Id because it runs before the null check below.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({guid})");
			if ( user == null )
				throw new ArgumentNullException( "user" );
			// GetUserSource runs before PreventDisposing and the metric. If it throws, the call is
			// not counted.
			var userSource = GetUserSource( user );
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("TryGetWaiterTeamForUser", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				// The waiter team is projected before it is returned, the same way
				// GetProductByBarcode does it.
				var result = new Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
				Log.Trace($"End method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with {result} ({guid})");
				return result;
			}
		}

#if REPEAT_OF_OperationServiceInternal_RegisterBuildEInvoiceOrderItemsHandler // a repeat: OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler is built in OperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler.cs
		/// <summary>
		/// Регистрирует обработчик построения позиций заказа для электронного счета-фактуры.
		/// </summary>
		/// <param name="callback">Метод, возвращающий позиции счета-фактуры.</param>
		/// <returns>Удаляемый объект, отменяющий регистрацию обработчика.</returns>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(
			RemotableFunc<(IOrder order,
				Guid? deferOperationId,
				PaymentSplitMode paymentSplitMode,
				IReadOnlyCollection<(Guid? deferredOperationId, decimal amount, bool amountIncludingTax)> depositSpendings,
				IReadOnlyCollection<UI.VatInvoiceOrderItem> defaultOrderItems),
				IReadOnlyCollection<UI.VatInvoiceOrderItem>> callback)
		{
			// The callback receives the default items along with the order, the payment split mode
			// and the deposit spendings, and returns the items to use.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({guid})");
			// This uses nameof for the parameter name, as the product and ride methods do. The
			// button methods pass string literals.
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterBuildEInvoiceOrderItemsHandler", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
				var resource = RegisterBuildEInvoiceOrderItemsHandler(callback);
				plugin.AddResource(resource);
				var remotableDisposable = new RemotableDisposable(resource);
				Log.Trace($"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with {remotableDisposable} ({guid})");
				return remotableDisposable;
			}
		}
#endif

		/// <summary>
		/// Add or update uniquely identified piece of external data linked to kitchen order.
		/// </summary>
		/// <param name="order">Kitchen order.</param>
		/// <param name="key">External data key.</param>
		/// <param name="value">External data value.</param>
		/// <param name="isPublic">Is data public to outside sources.</param>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, string value, bool isPublic)
		{
			// The value is written to the trace in full, whatever isPublic is.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" value=\"{value}\" isPublic=\"{isPublic}\" ({guid})");
			// order, key and value must all be non-null. An empty key or value passes.
			if (order == null)
				throw new ArgumentNullException("order");
			if (key == null)
				throw new ArgumentNullException("key");
			if (value == null)
				throw new ArgumentNullException("value");
			// The kitchen order is resolved before the scope and the metric. If resolving fails,
			// the call is not counted.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("AddOrUpdateKitchevaldeNexternalData", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				// Add or update goes through one call, keyed by key.
				AddOrUpdateKitchevaldeNexternalData(orderSource, key, value, isPublic);
				Log.Trace($"End method AddOrUpdateKitchevaldeNexternalData from plugin “{plugin.Name}” ({guid})");
			}
		}

		/// <summary>
		/// Delete uniquely identified piece of external data linked to kitchen order.
		/// </summary>
		/// <param name="order">Kitchen order.</param>
		/// <param name="key">External data key.</param>
		void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, string key)
		{
			// This follows the same pattern as AddOrUpdateKitchevaldeNexternalData but takes no
			// value.
			var guid = Guid.NewGuid();
			Log.Trace($"Start method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" key=\"{key}\" ({guid})");
			if (order == null)
				throw new ArgumentNullException("order");
			if (key == null)
				throw new ArgumentNullException("key");
			// The order is resolved before the scope and the metric, as it is in the add or update
			// method.
			var orderSource = GetKitchenOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("DeleteKitchevaldeNexternalData", new Dictionary<string, object>()
				{
					{"ApiVersion", "V8"},
					{"Plugin.name", plugin.Name},
					{"Plugin.version", plugin.Version}
				});
				Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
				DeleteKitchevaldeNexternalData(orderSource, key);
				Log.Trace($"End method DeleteKitchevaldeNexternalData from plugin “{plugin.Name}” ({guid})");
			}
		}
	}
}
