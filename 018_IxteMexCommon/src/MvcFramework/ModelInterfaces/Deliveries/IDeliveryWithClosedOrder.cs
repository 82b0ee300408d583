/*
 * Pairs a delivery edit model with closed-order options: storno permission, organization details
 * visibility and data, and an e-invoice flag.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries {
    public interface IDeliveryWithClosedOrder {
        IDeliveryModel Delivery { get; }
        bool CanStornoOrder { get; }
        bool IsOrganizationDetailsVisible { get; }
        bool IsEInvoiceEnabled { get; }
        OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
    }
}
