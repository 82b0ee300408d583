/*
 * Exposes the logistics settings for the local terminal and forwards courier-assignment and
 * courier come-back-time requests to the delivery logistics server. Each of the two request kinds
 * keeps its pending call in a field, and the field is cleared in that call's result or error
 * callback. The come-back-time request takes priority: it cancels any pending call of either kind,
 * while an assignment request is dropped if a come-back-time call is still pending. Estimated
 * come-back times are stored as one front entity per courier.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.Data;
using Brarovo.Data.V3;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис логистки доставки.
	/// </summary>
	internal sealed class DeliveryLogisticsService : ServiceBase, IDeliveryLogisticsService
	{
		/// <summary>
		/// Управляет загрузкой сущностей
		/// </summary>
		private readonly IEntitiesManager entitiesManager;

		/// <summary>
		/// Вернуть конфигурацию сервиса
		/// </summary>
		private readonly IConfigService configService;

		/// <summary>
		/// Управляет информацией о локально-загружаемых объектах
		/// </summary>
		private readonly ILocalDevicesService localDevicesService;

		/// <summary>
		/// Текущий актив вызов к серверу доставки для расчета графика
		/// </summary>
		private IAsyncCallResult currentAsyncCallToAssignCouriersToOrders;

		/// <summary>
		/// Текущий актив вызов к серверу доставки для расчета времени возвращения курьера
		/// </summary>
		private IAsyncCallResult currentAsyncCallToCalculateCourierComeBackTime;

		/// <inheritdoc />
		public bool IsEnabled
		{
			// Both the global switch and the item for the local terminal must be enabled; if no
			// item matches the terminal, the null-conditional makes the comparison false.
			get { return configService.LogisticsSettings.IsEnabled && GetLogisticsSettingsItemForLocalTerminal()?.IsEnabled == true; }
		}

		/// <inheritdoc />
		public string DeliveryTerminalAddress
		{
			// Null when the local terminal has no logistics settings item.
			get { return GetLogisticsSettingsItemForLocalTerminal()?.Address; }
		}

		public DeliveryLogisticsService(IEntitiesManager entitiesManager, IConfigService configService, ILocalDevicesService localDevicesService, IServiceProvider serviceProvider)
			: base(serviceProvider, null)
		{
			this.entitiesManager = entitiesManager;
			this.configService = configService;
			this.localDevicesService = localDevicesService;
		}

		public void SendAssignCouriersToOrdersRequest(
			AssignCouriersToOrdersRequestDto request,
			AsyncResultHandler<AssignCouriersToOrdersResponseDto> resultHandler,
			AsyncErrorHandler errorCancelAsyncCallHandler)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			// A come-back-time calculation is pending, so the request is dropped without calling
			// either handler.
			if (currentAsyncCallToCalculateCourierComeBackTime != null)
				return;

			// Only one assignment call is kept at a time: the earlier one is cancelled, and its
			// cancellation is reported through the new caller's error handler.
			if (currentAsyncCallToAssignCouriersToOrders != null)
				currentAsyncCallToAssignCouriersToOrders.CancelAsync(errorCancelAsyncCallHandler);

			IServiceMethodCall<AssignCouriersToOrdersResponseDto> assignCouriersToOrdersAsync = ServiceClientFactory.DeliveryLogisticsService.AssignCouriersToOrders(request);
			currentAsyncCallToAssignCouriersToOrders = assignCouriersToOrdersAsync.CallAsync(result =>
			{
				resultHandler(result);
				// The field is reset after the handler runs, so a later request sees no pending
				// call.
				currentAsyncCallToAssignCouriersToOrders = null;
			}, (error, exception) =>
			{
				errorCancelAsyncCallHandler(error, exception);
				currentAsyncCallToAssignCouriersToOrders = null;
			});
		}

		public void SendCalculateCourierComeBackTime(
			CourierComeBackTimeRequestDto request,
			AsyncResultHandler<CourierComeBackTimeResponseDto> resultHandler,
			AsyncErrorHandler errorCancelAsyncCallHandler)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			// Cancels pending calls of both kinds, so a come-back-time request always replaces
			// whatever is in flight.
			if (currentAsyncCallToAssignCouriersToOrders != null)
				currentAsyncCallToAssignCouriersToOrders.CancelAsync(errorCancelAsyncCallHandler);

			if (currentAsyncCallToCalculateCourierComeBackTime != null)
				currentAsyncCallToCalculateCourierComeBackTime.CancelAsync(errorCancelAsyncCallHandler);

			IServiceMethodCall<CourierComeBackTimeResponseDto> calculateCourierComeBackTimeAsync = ServiceClientFactory.DeliveryLogisticsService.CalculateCourierComeBackTime(request);
			currentAsyncCallToCalculateCourierComeBackTime = calculateCourierComeBackTimeAsync.CallAsync(result =>
			{
				resultHandler(result);
				currentAsyncCallToCalculateCourierComeBackTime = null;
			}, (error, exception) =>
			{
				errorCancelAsyncCallHandler(error, exception);
				currentAsyncCallToCalculateCourierComeBackTime = null;
			});
		}

		/// <inheritdoc />
		public void SaveCourierComeBackTime(Guid deliveryId, Guid courierId, DateTime comeBackTime)
		{
			// Keeps at most one record per courier: an existing record is updated in place,
			// otherwise a new one is created. SingleOrDefault throws if the courier already has
			// more than one record.
			var estimatedCourierComeBackTime = entitiesManager.FrontEntities.GetAll<IEstimatedCourierComeBackTime>()
				.SingleOrDefault(t => t.CourierId == courierId);
			if (estimatedCourierComeBackTime != null)
			{
				estimatedCourierComeBackTime.DeliveryId = deliveryId;
				estimatedCourierComeBackTime.ComeBackTime = comeBackTime;
				estimatedCourierComeBackTime.Save();
				return;
			}

			new EstimatedCourierComeBackTime(courierId, deliveryId, comeBackTime).Save();
		}

		private ILogisticsSettingsItem GetLogisticsSettingsItemForLocalTerminal()
		{
			var terminal = localDevicesService.LocalTerminal;
			// Returns null when no item matches the local terminal and throws when several do.
			return configService.LogisticsSettings.LogisticsSettingsItems.SingleOrDefault(i => i.DeliveryTerminal.Equals(terminal));
		}
	}
}
