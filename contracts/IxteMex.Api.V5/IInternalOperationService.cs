using System;
using IxteMex.Api.V5.Data.DataTransferObjects;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5
{
    /// <summary>
    /// IInternalOperationService of plug-in API V5 (implemented by InternalOperationService).
    /// </summary>
    public interface IInternalOperationService
    {
        SmsSendingResultDto SendDeliverySms(string phone, string message, IDeliveryOrder deliveryOrder);
        string GetServerUrl();
        void RegisterDeliveryTerminal(Guid deliveryTerminalId);
    }
}
