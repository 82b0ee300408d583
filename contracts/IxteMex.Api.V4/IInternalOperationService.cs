using System;
using IxteMex.Api.V4.Data.DataTransferObjects;

namespace IxteMex.Api.V4
{
    /// <summary>
    /// IInternalOperationService of plug-in API V4 (implemented by InternalOperationService).
    /// </summary>
    public interface IInternalOperationService
    {
        SmsSendingResultDto SendDeliverySms(string phone, string message, int deliveryNumber, int orderNumber);
        string GetServerUrl();
        void RegisterDeliveryTerminal(Guid deliveryTerminalId);
    }
}
