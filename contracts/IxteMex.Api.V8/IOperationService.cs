using System.Collections.Generic;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api
{
    public interface IOperationService
    {
        void AddOrUpdateCustomData(string key, string value);
        void CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials);
        void ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials);
        void ClearCustomData();
        PostResult DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials);
        IDictionary<string, string> GetAllCustomData();
        PostResult OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials);
        string TryGetCustomData(string key);
        bool TryRemoveCustomData(string key);
    }
}
