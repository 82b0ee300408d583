/*
 * Implements the V10 plugin-facing operations for delivery and payment screen buttons, the status
 * bar, order rounding, print-document formatting, fiscal receipt rows, ride updates, barcode
 * product lookup and waiter teams. Each method follows the same pipeline: it records a tagged
 * metric, writes a Start trace tagged with a fresh correlation Guid, checks for null arguments,
 * enters a PreventDisposing() scope, and calls the same-named member of this class that takes the
 * plain arguments. Returned disposables are passed to plugin.AddResource and then wrapped in
 * RemotableDisposable. Returned entities are converted by a new V10 Projector. An End trace with
 * the same Guid closes each successful call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
	sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Метод добавляет на экран выдачи кнопку с заданным заголовком <paramref name="caption"/> и заданным состоянием <paramref name="isChecked"/>. Кнопка будет отображена,
		/// если <paramref name="isEnabled"/> равно true.
		/// <para/>
		/// <paramref name="callback"/> будет выполнен в момент, когда на кнопку будет нажато пользователем.
		/// <para/>
		/// <paramref name="iconGeometry"/> задает изображение на кнопке. Рекомендуется использовать изображения <a href="http://editor.html5.kz/ico/index.html">http://editor.html5.kz/ico/index.html</a>.
		/// <para/>
		/// Аргументами обратного вызова являются свойства, состояние кнопки и <see cref="IDeliveriesScreenContext"/> контекст.
		/// </summary>
		(Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveriesScreen(String caption, Boolean isChecked, Boolean isEnabled, RemotableAction<(IViewManager viewManager, (Guid buttonId, String caption, Boolean isChecked, String iconGeometry) buttonState)> callback, String iconGeometry) {
			// This Guid exists only to pair this call's Start and End trace lines, for example
			// "(3f2a…)" at both ends. It is not the button id returned to the caller, which comes
			// from the inner call as Item1.
			var id = Guid.NewGuid();

			// Counts each call under the operation name, tagged with API version "V10" and the
			// calling plugin's name and version. This runs before argument validation, so calls
			// rejected for null arguments are counted too.
			BrarovoMetrics.RecordWithTags("AddButtonToDeliveriesScreen", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// The trace is written before the null checks, so a null caption still produces a
			// Start line. In that case the exception leaves no matching End line for the same
			// Guid.
			Log.Trace($"Start method AddButtonToDeliveriesScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
			// caption and callback are both required. iconGeometry is passed on without a check
			// here, and isChecked and isEnabled are value types.
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			// The scope from PreventDisposing() is held for the whole delegated call. The using
			// block releases it even if the inner call throws.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);

				// Item1 of the tuple is the button's Guid, which is the key later given to
				// UpdateDeliveriesScreenButtonState. Item2 is the disposable that removes or
				// releases the button.
				var buttonDisposable = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// The raw disposable is registered with the plugin before wrapping. The plugin
				// object therefore holds the inner instance, while the caller only ever holds the
				// wrapper.
				plugin.AddResource(buttonDisposable.Item2);
				// The tuple sent back keeps the Guid unchanged and replaces Item2 with a
				// RemotableDisposable around the inner disposable. The caller disposes the
				// wrapper, not the inner object.
				var result = (buttonDisposable.Item1, new IxteMex.Api.Extensions.RemotableDisposable(buttonDisposable.Item2));

				// The interpolated ValueTuple is formatted through its ToString, so the trace
				// shows both the Guid and the wrapper's string form.
				Log.Trace($"End method {nameof(AddButtonToDeliveriesScreen)} from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// Меняет состояние кнопки. Параметры заменяют старые значения, если они не равны <see langword="null"/>.
		/// <para/>
		/// Если параметры caption и isChecked равны <see langword="null"/>, поменять состояние кнопки можно только двойным нажатием (сначала выбор, потом обновление).
		/// <para/>
		/// <paramref name="iconGeometry"/> задает изображение на кнопке. Рекомендуется использовать изображения <a href="http://editor.html5.kz/ico/index.html">http://editor.html5.kz/ico/index.html</a>.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) {
			// This method performs no null checks. A null caption, isChecked, isEnabled or
			// iconGeometry is forwarded as is, and the nullable parameters allow a partial update
			// of the button.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("UpdateDeliveriesScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method UpdateDeliveriesScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
			// No resource is created here, so nothing is registered with plugin.AddResource and
			// nothing is returned.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);

				// buttonId should be the Item1 Guid that AddButtonToDeliveriesScreen returned.
				// Which button a given Guid matches is resolved entirely by the inner call.
				UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method {nameof(UpdateDeliveriesScreenButtonState)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Меняет состояние кнопки. Параметры заменяют старые значения, если они не равны <see langword="null"/>.
		/// <para/>
		/// Если параметры caption и isChecked равны <see langword="null"/>, поменять состояние кнопки можно только двойным нажатием (сначала выбор, потом обновление).
		/// <para/>
		/// <paramref name="iconGeometry"/> задает изображение на кнопке. Рекомендуется использовать изображения <a href="http://editor.html5.kz/ico/index.html">http://editor.html5.kz/ico/index.html</a>.
		/// </summary>
		void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) {
			// This mirrors the deliveries-screen update, but targets buttons on the payment
			// screen. There is no matching add method in this part of the class.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);

				// buttonId is passed through unchecked. An unknown Guid is handled by the inner
				// call, not here.
				UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method {nameof(UpdatePaymentScreenButtonState)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Метод добавляет на экран редактирования заказа доставки кнопку с заданным заголовком <paramref name="caption"/> и заданным состоянием <paramref name="isChecked"/>. Кнопка будет отображена,
		/// если <paramref name="isEnabled"/> равно true.
		/// <para/>
		/// <paramref name="callback"/> будет выполнен в момент, когда на кнопку будет нажато пользователем.
		/// <para/>
		/// <paramref name="iconGeometry"/> задает изображение на кнопке. Рекомендуется использовать изображения <a href="http://editor.html5.kz/ico/index.html">http://editor.html5.kz/ico/index.html</a>.
		/// <para/>
		/// Аргументами обратного вызова являются редактируемый заказ доставки, свойства, состояние кнопки и <see cref="IDeliveryOrderEditScreenContext"/> контекст.
		/// </summary>
		(Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(String caption, Boolean isChecked, Boolean isEnabled, RemotableAction<(IDeliveryOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, String caption, Boolean isChecked, String iconGeometry) buttonState)> callback, String iconGeometry) {
			// This is the same flow as AddButtonToDeliveriesScreen. The only difference is that
			// the callback payload also carries the edited IDeliveryOrder and an IOperationService
			// alongside the view manager and button state.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("AddButtonToDeliveryOrderEditScreen", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddButtonToDeliveryOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({id})");
			if (caption == null)
				throw new ArgumentNullException(nameof(caption));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);

				// As with the deliveries screen, Item1 is the button Guid and Item2 is the
				// disposable for the button.
				var buttonDisposable = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);
				// Registered before wrapping, so the plugin object holds the inner disposable, not
				// the remotable wrapper.
				plugin.AddResource(buttonDisposable.Item2);
				var result = (buttonDisposable.Item1, new IxteMex.Api.Extensions.RemotableDisposable(buttonDisposable.Item2));

				Log.Trace($"End method {nameof(AddButtonToDeliveryOrderEditScreen)} from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// Меняет состояние кнопки. Параметры заменяют старые значения, если они не равны <see langword="null"/>.
		/// <para/>
		/// Если параметры caption и isChecked равны <see langword="null"/>, поменять состояние кнопки можно только двойным нажатием (сначала выбор, потом обновление).
		/// <para/>
		/// <paramref name="iconGeometry"/> задает изображение на кнопке. Рекомендуется использовать изображения <a href="http://editor.html5.kz/ico/index.html">http://editor.html5.kz/ico/index.html</a>.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) {
			// Accepts partial updates in the same way as the other update methods. Every state
			// argument is nullable or a reference, and none of them is validated.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("UpdateDeliveryOrderEditScreenButtonState", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({id})");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);

				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

				Log.Trace($"End method {nameof(UpdateDeliveryOrderEditScreenButtonState)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Добавляет текстовую информацию в статусную панель устройства сразу после корзины.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate) {
			// Returns only a disposable, with no id, so the caller has no handle to change this
			// status bar item later. rank is a Byte, which limits it to 0 to 255, and widthRate is
			// passed through without a range check.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({id})");
			// Only text is validated. isError, rank and widthRate are value types and cannot be
			// null.
			if (text == null)
				throw new ArgumentNullException(nameof(text));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);

				// result is the inner disposable for the status bar entry.
				var result = AddStatusBarInfo(text, isError, rank, widthRate);
				// Registering the entry with the plugin happens before the wrapper is built,
				// matching the button methods.
				plugin.AddResource(result);

				// The caller receives this RemotableDisposable rather than result itself.
				var disposable = new IxteMex.Api.Extensions.RemotableDisposable(result);

				Log.Trace($"End method {nameof(AddStatusBarInfo)} from plugin “{plugin.Name}” with {disposable} ({id})");
				return disposable;
			}
		}

		/// <summary>
		/// Регистрирует обработчик кастомного алгоритма округлений суммы заказа.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, Decimal> callback) {
			// The callback maps an IOrder to a Decimal. The returned disposable represents the
			// registration.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RegisterCustomRoundingHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({id})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);

				// The registration disposable from the inner call is registered with the plugin on
				// the next line and then wrapped.
				var result = RegisterCustomRoundingHandler(callback);
				plugin.AddResource(result);

				var disposable = new IxteMex.Api.Extensions.RemotableDisposable(result);

				Log.Trace($"End method {nameof(RegisterCustomRoundingHandler)} from plugin “{plugin.Name}” with {disposable} ({id})");
				return disposable;
			}
		}

		/// <summary>
		/// Регистрирует обработчик, вызываемый перед форматированием документа для печати.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(RemotableFunc<(Guid processId, IxteMex.Api.Data.Print.Document document), IxteMex.Api.Data.Print.Document> callback) {
			// The callback receives a process Guid and a print Document and returns a Document, so
			// a handler can pass the document through or return a different one.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("RegisterBeforeFormatDocumentHandler", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RegisterBeforeFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({id})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);

				// The same registration pattern applies: the inner disposable is added to plugin
				// resources, then handed back wrapped in RemotableDisposable.
				var result = RegisterBeforeFormatDocumentHandler(callback);
				plugin.AddResource(result);

				var disposable = new IxteMex.Api.Extensions.RemotableDisposable(result);

				Log.Trace($"End method {nameof(RegisterBeforeFormatDocumentHandler)} from plugin “{plugin.Name}” with {disposable} ({id})");
				return disposable;
			}
		}

		/// <summary>
		/// Регистрирует обработчик, вызываемый после форматирования документа для печати.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(RemotableFunc<(Guid processId, IxteMex.Api.Data.Print.Document document), IxteMex.Api.Data.Print.Document> callback) {
			// Its signature is identical to RegisterBeforeFormatDocumentHandler, and the two
			// differ only in which inner registration is called.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("RegisterAfterFormatDocumentHandler", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RegisterAfterFormatDocumentHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({id})");
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);

				// Registered and wrapped in the same order as the before-format handler.
				var result = RegisterAfterFormatDocumentHandler(callback);
				plugin.AddResource(result);

				var disposable = new IxteMex.Api.Extensions.RemotableDisposable(result);

				Log.Trace($"End method {nameof(RegisterAfterFormatDocumentHandler)} from plugin “{plugin.Name}” with {disposable} ({id})");
				return disposable;
			}
		}

		/// <summary>
		/// This lookup creates no resource, so nothing is registered with plugin.AddResource. The
		/// inner result is converted with a new V10 Projector before it is returned.
		/// </summary>
		IProduct IOperationServiceInternal.GetProductByBarcode(String barcode, Boolean includeDeleted) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("GetProductByBarcode", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method GetProductByBarcode from plugin “{plugin.Name}” with argument(s) barcode=\"{barcode}\" includeDeleted=\"{includeDeleted}\" ({id})");
			// Only barcode is validated. includeDeleted is passed straight to the inner lookup.
			if (barcode == null)
				throw new ArgumentNullException(nameof(barcode));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);

				// A new Projector is created on every call. What CreateFrom returns when the inner
				// lookup finds nothing is left to that method.
				var result = new IxteMex.Api.V10.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));

				Log.Trace($"End method {nameof(GetProductByBarcode)} from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// The ride change runs on behalf of a user resolved from credentials. Credentials are the
		/// only checked argument, while rideId and the three courier strings pass through
		/// unchecked.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, String courierName, String courierPhone, String courierComment, ICredentials credentials) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("ChangeRideExternalCourier", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// credentials is left out of the trace, while every other argument is written.
			Log.Trace($"Start method ChangeRideExternalCourier from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" courierName=\"{courierName}\" courierPhone=\"{courierPhone}\" courierComment=\"{courierComment}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing()) {
				// The user is resolved inside the PreventDisposing scope and before the Debug log
				// line, so a failure in GetUser ends the call before the inner operation runs.
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);

				// The inner overload takes the resolved user first, followed by the ride arguments
				// in the same order as this method's parameters.
				ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);

				Log.Trace($"End method {nameof(ChangeRideExternalCourier)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// This follows the same credentials-to-user pattern as ChangeRideExternalCourier.
		/// newStatus is an enum value and statusDetails is not validated.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, String statusDetails, ICredentials credentials) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("ChangeRideStatus", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method ChangeRideStatus from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" newStatus=\"{newStatus}\" statusDetails=\"{statusDetails}\" ({id})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			using (PreventDisposing()) {
				// The user is resolved before the status change, so the inner call always receives
				// a user object, never raw credentials.
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);

				ChangeRideStatus(user, rideId, newStatus, statusDetails);

				Log.Trace($"End method {nameof(ChangeRideStatus)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// This method takes no credentials and does no validation, so externalId may be null when
		/// it is forwarded.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, String externalId) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("ChangeRideExternalId", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method ChangeRideExternalId from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" externalId=\"{externalId}\" ({id})");
			// This is a plain delegation with no resource or return value, bracketed by the
			// PreventDisposing scope.
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);

				ChangeRideExternalId(rideId, externalId);

				Log.Trace($"End method {nameof(ChangeRideExternalId)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Both visit-info objects are required. Passing an unchanged value for one side still
		/// means passing a non-null instance.
		/// </summary>
		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("ChangeRideRoutePointVisitInfo", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method ChangeRideRoutePointVisitInfo from plugin “{plugin.Name}” with argument(s) rideId=\"{rideId}\" sourceInfo=\"{sourceInfo}\" destinationInfo=\"{destinationInfo}\" ({id})");
			// sourceInfo is checked before destinationInfo, so if both are null the exception
			// names sourceInfo.
			if (sourceInfo == null)
				throw new ArgumentNullException(nameof(sourceInfo));
			if (destinationInfo == null)
				throw new ArgumentNullException(nameof(destinationInfo));
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);

				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);

				Log.Trace($"End method {nameof(ChangeRideRoutePointVisitInfo)} from plugin “{plugin.Name}” ({id})");
			}
		}

		/// <summary>
		/// Returns the inner Ride directly, with no projection and no null check. The result may be
		/// null when no ride matches, as the Try prefix suggests.
		/// </summary>
		Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("TryGetRideByDeliveryOrderId", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method TryGetRideByDeliveryOrderId from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({id})");
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);

				// Unlike the product and waiter-team lookups, this result is not passed through a
				// Projector.
				var result = TryGetRideByDeliveryOrderId(orderId);

				Log.Trace($"End method {nameof(TryGetRideByDeliveryOrderId)} from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// The plugin-supplied IUser is converted into the user source that the inner lookup
		/// expects, and the found team is projected back into a V10 IWaiterTeam.
		/// </summary>
		IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user) {
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("TryGetWaiterTeamForUser", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			// The null-conditional user?.Id is needed because this trace runs before the null
			// check below. With a null user the line shows an empty id, and the exception follows.
			Log.Trace($"Start method TryGetWaiterTeamForUser from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({id})");
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			// GetUserSource is called before the PreventDisposing scope is entered, so it runs
			// outside that scope.
			var userSource = GetUserSource(user);
			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);

				// The inner lookup receives userSource, not the plugin's IUser. Its result is
				// projected by a new Projector, as in GetProductByBarcode.
				var result = new IxteMex.Api.V10.Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));

				Log.Trace($"End method {nameof(TryGetWaiterTeamForUser)} from plugin “{plugin.Name}” with {result} ({id})");
				return result;
			}
		}

		/// <summary>
		/// Зарегистрировать обработчик для построения списка строк, включаемых в электронный фискальный чек ККМ
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(RemotableFunc<(IOrder order, System.Guid? paymentId, PaymentSplitMode paymentSplitMode, IReadOnlyCollection<(System.Guid? productId, decimal amount, Boolean rounded)> roundingItems, IReadOnlyCollection<VatInvoiceOrderItem> orderItems), IReadOnlyCollection<VatInvoiceOrderItem>> callback) {
			// The callback receives the order, an optional payment id, the split mode, rounding
			// items given as (productId, amount, rounded) tuples, and the current receipt rows. It
			// returns the rows to use instead.
			var id = Guid.NewGuid();

			BrarovoMetrics.RecordWithTags("RegisterBuildEInvoiceOrderItemsHandler", new Dictionary<string, object> { { "ApiVersion", "V10" }, { "Plugin.name", plugin.Name }, { "Plugin.version", plugin.Version } });
			Log.Trace($"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({id})");
			// Only callback is checked. The contents of its arguments are supplied later by
			// whatever invokes the handler.
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			using (PreventDisposing()) {
				Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);

				// The registration disposable from the inner call is added to plugin resources on
				// the next line, as with the other Register methods.
				var result = RegisterBuildEInvoiceOrderItemsHandler(callback);
				plugin.AddResource(result);

				// Disposing this wrapper is how a plugin ends the registration early, instead of
				// waiting for resources held on the plugin object to be released.
				var disposable = new IxteMex.Api.Extensions.RemotableDisposable(result);

				Log.Trace($"End method {nameof(RegisterBuildEInvoiceOrderItemsHandler)} from plugin “{plugin.Name}” with {disposable} ({id})");
				return disposable;
			}
		}
	}
}
