/*
 * Exposes delivery settings for editing: an optional timer mode, a replaceable observable list of
 * service-type items and the selected item. Each item pairs an integer key with a title.
 */
using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    public interface IDeliverySettingsModel :  IDisposable
    {
        DeliveryTimerMode? DeliveryTimerMode { get; set; }

        ObservableCollection<IOrderServiceTypeItem> OrderServiceTypes { get; set; }

        IOrderServiceTypeItem SelectedServiceType { get; set; }
    }

    public interface IOrderServiceTypeItem
    {
        Int32 Key { get; set; }
        String Title { get; set; }
    }
}
