extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Globalization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV6::IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.V6.Extensions;
using IxteMex.Model;
using SmsSendingResultDto = IxteMexApiV6::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

namespace IxteMex.Api.V6
{
  internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService
  {
    public override Object InitializeLifetimeService()
    {
      return null;
    }

    public SmsSendingResultDto SendDeliverySms(String phone, String message, Int32 orderNumber, IxteMexApiV6::IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
    {
      if (phone == null) throw new ArgumentNullException("phone");
      if (message == null) throw new ArgumentNullException("message");

      var soNumber = orderNumber.ToString(CultureInfo.InvariantCulture);

      try
      {
        var result = ServiceClientFactory.SmsSendingService.SendSms(new SmsSendingRequest(message, phone, soNumber, soNumber,
          deliveryOrder.DeliveryId, deliveryOrder.DeliveryStatus.ToCashServerDeliveryStatus().ToServerStatus(), deliveryOrder.FullSum,
          deliveryOrder.Comment, deliveryOrder.OrderType.Name, deliveryOrder.OriginName, false)).CallSync();

        return new SmsSendingResultDto
        {
          IsError = result.IsError,
          ErrorText = result.ErrorText
        };
      }
      catch (BrarovoServiceConnectionException ex)
      {
        throw new ServerConnectionException(ex.Message);
      }
      catch (BrarovoServiceException ex)
      {
        return new SmsSendingResultDto
        {
          IsError = true,
          ErrorText = ex.Message
        };
      }
    }

    public String GetServerUrl()
    {
      return ServiceFactory.Instance.Config.CashServerConfig.ServerUrl.ToString();
    }

    public void RegisterDeliveryTerminal(Guid deliveryTerminalId)
    {
      ServiceFactory.Instance.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
    }

    public IUser GetLastUser()
    {
      return new Data.Projector().CreateFrom(ModelFactoryBase.Instance.ActiveSession.LastUser);
    }
  }
}
