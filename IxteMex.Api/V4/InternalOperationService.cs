/*
 * Serves internal operations to remote callers: it sends a delivery SMS through the SMS sending
 * service, returns the cash server URL from configuration, and registers the delivery terminal id.
 * Deriving from MarshalByRefObject makes it callable through .NET remoting.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Globalization;

using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using SmsSendingResultDto = IxteMexApiV4::IxteMex.Api.V4.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V4
{
    internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService
    {
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime never expires, so the object is not
            // disconnected while idle.
            return null;
        }

        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        public SmsSendingResultDto SendDeliverySms(string phone, string message, int deliveryNumber, int orderNumber)
        {
            if (phone == null) throw new ArgumentNullException("phone");
            if (message == null) throw new ArgumentNullException("message");

            try
            {
                // Both numbers are formatted with the invariant culture, so 12345 becomes "12345"
                // with no group separators; CallSync blocks until the service answers.
                var result = ServiceClientFactory.SmsSendingService
                                          .SendSms(new SmsSendingRequest(message, phone, deliveryNumber.ToString(CultureInfo.InvariantCulture),
                                                                         orderNumber.ToString(CultureInfo.InvariantCulture), default(Guid?), null, null, null, null, null, false))
                                          .CallSync();

                return new SmsSendingResultDto { IsError = result.IsError, ErrorText = result.ErrorText };
            }
            catch (BrarovoServiceConnectionException ex)
            {
                // A lost connection is rethrown as an exception for the caller.
                throw new ServerConnectionException(ex.Message);
            }
            catch (BrarovoServiceInternalException ex)
            {
                // An internal service error is instead reported in the result, with IsError set
                // and the exception message as ErrorText.
                return new SmsSendingResultDto { IsError = true, ErrorText = ex.Message };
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
