/*
 * Delivery journal record that adds one free-text comment to the delivery fields.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IDeliverySettings : IBraratroDelivery
    {
        string Comment { get; }
    }
}
