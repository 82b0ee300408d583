/*
 * Disposable view model for a closed order's details: the order, navigation among closed orders,
 * plugin buttons keyed by the order entity paired with a cash register, and flags for storno, VAT
 * invoice, organization details, donations and e-invoicing.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common.MVCFramework.ModelInterfaces.Plugins;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IClosedOrderDetailsViewModel : IDisposable
    {
        IClosedOrderBaseModel Order { get; }
        INavigationModel<IClosedOrderBaseModel> Navigation { get; }
        IPluginButtonsModel<(IBaseOrderEntity, ICashRegister), IScreenToNavigate> PluginButtons { get; }

        bool CanStornoOrder { get; }
        bool CanPrintVatInvoice { get; }
        bool IsOrganizationDetailsVisible { get; }
        bool CanOpenDonations { get; }
        bool IsEInvoiceEnabled { get; }
        /// <summary>
        /// Unlike the other members of this interface, it can be set.
        /// </summary>
        OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
    }
}
