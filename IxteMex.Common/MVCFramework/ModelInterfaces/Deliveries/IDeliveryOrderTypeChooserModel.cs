/*
 * Backs the order-type chooser with two read-only sets of selectable items, one for courier and
 * one for self-service delivery. Each set has a read-only show-all flag and a matching Change
 * call. RecalculateButtons and ResetAll act on the whole chooser, and IsButtonOkEnabled reports
 * whether confirmation is allowed.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryOrderTypeChooserModel {
        IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> CourierDeliveryItemChooserModels { get; }
        IReadOnlyCollection<IDeliveryOrderTypeItemChooserModel> SelfServiceDeliveryItemChooserModels { get; }

        bool ShowAllCourierDeliveries { get; }
        bool ShowAllSelfServiceDeliveries { get; }

        bool IsButtonOkEnabled { get; }

        void ChangeShowAllCourierDeliveries();
        void ChangeShowAllSelfServiceDeliveries();
        void RecalculateButtons();
        void ResetAll();
    }

    /// <summary>
    /// Each item pairs an order type with a display name and a settable Selected flag.
    /// </summary>
    public interface IDeliveryOrderTypeItemChooserModel {
        IOrderType OrderType { get; }
        string Name { get; }
        bool Selected { get; set; }
    }


}
