/*
 * Exposes internal operations to remote callers: sending a delivery SMS, reading the cash server
 * URL and registering the delivery terminal id. SendDeliverySms builds an SMS request from the
 * phone, the message and optional fields of a delivery order, and turns the service response into
 * a result object. A lost connection to the service is rethrown as ServerConnectionException,
 * while other service errors come back as an error result.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Globalization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Extensions;
using SmsSendingResultDto = IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.SmsSendingResultDto;

using IxteMexApiV5::IxteMex.Api.V5.Exceptions;

namespace IxteMex.Api.V5
{
    internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService
    {
        /// <summary>
        /// Returning null gives the remoted object no lease, so it is not dropped when a lease
        /// would run out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static IServiceFactory Services
        {
            get
            {
                return ServiceFactory.Instance;
            }
        }

        public SmsSendingResultDto SendDeliverySms(string phone, string message, IDeliveryOrder deliveryOrder)
        {
            if (phone == null)
            {
                throw new ArgumentNullException("phone");
            }
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            // The invariant culture keeps the order number text the same whatever the server's
            // locale; with no order it stays null.
            var orderNumber = deliveryOrder != null ? deliveryOrder.Number.ToString(CultureInfo.InvariantCulture) : null;
            try
            {
                // Each order field goes through GetOrDefault, so a null order yields null for all
                // of them; DeliveryId and FullSum are cast to nullable so the default is null
                // rather than an empty Guid or 0.
                var response = ServiceClientFactory.SmsSendingService.SendSms(
                    new SmsSendingRequest(
                        message,
                        phone,
                        orderNumber,
                        orderNumber,
                        GetOrDefault(deliveryOrder, o => (Guid?)o.DeliveryId),
                        GetOrDefault(deliveryOrder, o => o.DeliveryStatus.ToCashServerDeliveryStatus().ToServerStatus()),
                        GetOrDefault(deliveryOrder, o => (decimal?)o.FullSum),
                        GetOrDefault(deliveryOrder, o => o.Comment),
                        GetOrDefault(deliveryOrder, o => o.Type.Name),
                        GetOrDefault(deliveryOrder, o => o.OriginName),
                        false)).CallSync();
                return new SmsSendingResultDto
                {
                    IsError = response.IsError,
                    ErrorText = response.ErrorText
                };
            }
            catch (BrarovoServiceConnectionException connectionException)
            {
                // Only the message of the connection failure is carried over to the caller.
                throw new ServerConnectionException(connectionException.Message);
            }
            catch (BrarovoServiceException ex)
            {
                // Other service failures are reported as a failed result instead of being thrown.
                return new SmsSendingResultDto { IsError = true, ErrorText = ex.Message };
            }
        }

        private static T GetOrDefault<T>(IDeliveryOrder deliveryOrder, Func<IDeliveryOrder, T> selector)
        {
            // The selector runs only when there is an order, so the lambdas never see null.
            return deliveryOrder != null ? selector(deliveryOrder) : default(T);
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
