using System;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.V6
{
    /// <summary>
    /// IInternalOperationService of plug-in API V6 (implemented by InternalOperationService).
    /// </summary>
    public interface IInternalOperationService
    {
        SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder);
        string GetServerUrl();
        void RegisterDeliveryTerminal(Guid deliveryTerminalId);
        IUser GetLastUser();
    }
}
