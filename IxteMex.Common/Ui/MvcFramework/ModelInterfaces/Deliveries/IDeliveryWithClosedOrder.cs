/*
 * Pairs a delivery model with flags for storno, organization-details visibility and e-invoicing,
 * plus settable organization details for the closed order.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    public interface IDeliveryWithClosedOrder : IDisposable
    {
        IDeliveryModel Delivery { get; }

        Boolean CanStornoOrder { get; }

        Boolean IsOrganizationDetailsVisible { get; }

        Boolean IsEInvoiceEnabled { get; }

        OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
    }
}
