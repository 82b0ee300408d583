/*
 * Sends a delivery-related SMS through the cash server's SMS service and passes two small server
 * settings through to plugins. SendDeliverySms packs the order number and the delivery order's
 * details into one request, takes the reply through CallSync, and turns either the reply or a
 * service failure into the plugin API's result or exception. GetServerUrl and
 * RegisterDeliveryTerminal pass straight through to the shared ServiceFactory.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Globalization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.V6.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using SmsSendingResultDto = IxteMex.Api.V6.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V6
{
	/// <summary>
	/// Сервис выполнения отдельных серверных операций.
	/// </summary>
	internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService
	{
		public override object InitializeLifetimeService()
		{
			return null; // означает "жить вечно"
		}

		private static IServiceFactory Services
		{
			get { return ServiceFactory.Instance; }
		}

		/// <summary>
		/// Отправляет СМС-сообщение в рамках операции по доставке.
		/// </summary>
		public SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
		{
			if (phone == null) throw new ArgumentNullException("phone");
			if (message == null) throw new ArgumentNullException("message");

			// Invariant culture keeps the number free of culture-specific formatting, so 12345
			// becomes "12345"; the same string fills two fields of the request.
			var stringOrderNumber = orderNumber.ToString(CultureInfo.InvariantCulture);

			try
			{
				var response = ServiceClientFactory.SmsSendingService.SendSms(new Brarovo.Data.SmsSendingRequest(
					message,
					phone,
					stringOrderNumber,
					stringOrderNumber,
					deliveryOrder.DeliveryId,
					deliveryOrder.DeliveryStatus.ToCashServerDeliveryStatus().ToServerStatus(),
					deliveryOrder.FullSum,
					deliveryOrder.Comment,
					deliveryOrder.OrderType.Name,
					deliveryOrder.OriginName,
					false
				)).CallSync();

				return new SmsSendingResultDto {IsError = response.IsError, ErrorText = response.ErrorText};
			}
			catch (BrarovoServiceConnectionException e)
			{
				// A lost connection reaches the caller as an exception, while an internal service
				// error below comes back as an IsError result with the service's message.
				throw new ServerConnectionException(e.Message);
			}
			catch (BrarovoServiceInternalException e)
			{
				return new SmsSendingResultDto {IsError = true, ErrorText = e.Message};
			}
		}

		public string GetServerUrl()
		{
			return Services.Config.CashServerConfig.ServerUrl.ToString();
		}

		public void RegisterDeliveryTerminal(Guid deliveryTerminalId)
		{
			Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
		}
	}
}
