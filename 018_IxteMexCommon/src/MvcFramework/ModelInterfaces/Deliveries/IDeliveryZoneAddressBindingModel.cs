/*
 * Wraps a DeliveryZoneAddressBinding as Source and exposes its street, index, string view and
 * additional data, all read-only.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryZoneAddressBindingModel {
        DeliveryZoneAddressBinding Source { get; }

        IStreet Street { get; }
        string Index { get; }
        string StringView { get; }
        string AdditionalData { get; }
    }
}
