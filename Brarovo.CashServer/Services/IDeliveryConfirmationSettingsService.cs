/*
 * Contract with one parameterless method that returns the delivery confirmation settings object.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    public interface IDeliveryConfirmationSettingsService
    {
        IDeliveryConfirmationSettings GetSingleton();
    }
}
