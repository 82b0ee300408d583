/*
 * Source gives the underlying binding entity, and Street, Index, StringView and AdditionalData
 * expose its parts for display. IDeliveryModel exposes this type as its current address zone
 * binding and accepts it in SetAddressZoneBinding.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using DeliveryZoneAddressBinding = Brarovo.CashServer.Data.Entities.CashServerEntities.DeliveryZoneAddressBinding;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    // Вспомогательная обертка над DeliveryZoneAddressBinding для отображения привязок адреса в UI
    public interface IDeliveryZoneAddressBindingModel
    {
        DeliveryZoneAddressBinding Source { get; }
        IStreet Street { get; }
        String Index { get; }
        String StringView { get; }
        String AdditionalData { get; }
    }
}
