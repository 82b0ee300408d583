/*
 * Describes an order-type chooser split into courier-delivery and self-service item lists, where
 * each item carries an order type, a name and a settable Selected flag. The chooser reports
 * whether OK is enabled and offers operations that toggle each show-all flag, recalculate the
 * buttons and reset everything.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    public interface IDeliveryOrderTypeChooserModel : IDisposable
    {
        IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> CourierDeliveryItemChooserModels { get; }

        IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> SelfServiceDeliveryItemChooserModels { get; }

        Boolean ShowAllCourierDeliveries { get; }

        Boolean ShowAllSelfServiceDeliveries { get; }

        Boolean IsButtonOkEnabled { get; }

        void ChangeShowAllCourierDeliveries();

        void ChangeShowAllSelfServiceDeliveries();

        void RecalculateButtons();

        void ResetAll();
    }

    public interface IDeliveryOrderTypeItemChooserModel
    {
        IOrderType OrderType { get; }
        String Name { get; }
        Boolean Selected { get; set; }
    }
}
