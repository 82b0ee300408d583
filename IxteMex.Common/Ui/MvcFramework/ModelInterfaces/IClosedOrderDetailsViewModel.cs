/*
 * Disposable contract for the view model of one closed order's details screen, exposing navigation
 * over closed orders and the current Order. Two plugin button sets each yield a screen to navigate
 * to: one is keyed by the order entity with an optional cash register, the other by a past order
 * with optional organization details. Read-only flags tell the view which actions and sections to
 * offer.
 */
using System;
using System.Windows;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IClosedOrderDetailsViewModel : IDisposable
    {
        INavigationModel<IClosedOrderBaseModel> Navigation { get; }

        IPluginButtonsModel<(IBaseOrderEntity order, ICashRegister? cashRegister), IScreenToNavigate> PluginButtons
        {
            get;
        }

        IPluginButtonsModel<(PastOrder order, OrganizationDetailsInfo? organizationDetails), IScreenToNavigate>
            PastOrderPluginButtons
        {
            get;
        }

        bool CanStornoOrder { get; }

        bool CanPrintVatInvoice { get; }

        bool CanPrintMemo { get; }

        bool CanPrintClosedSessionOrderVatInvoice { get; }

        bool IsOrganizationDetailsVisible { get; }

        bool CanOpenDonations { get; }

        bool ShowPluginButtons { get; }

        bool ShowPastOrderPluginButtons { get; }

        bool IsEInvoiceEnabled { get; }

        bool IsAllCafeSessionsOpen { get; }

        string? ExternalNumber { get; }

        string? SourceKey { get; }

        Visibility ChangePaymentTypeVisibility { get; }

        /// <summary>
        /// The only settable member here, so organization details can be supplied after the model
        /// is created.
        /// </summary>
        OrganizationDetailsInfo? OrganizationDetailsInfo { get; set; }

        IClosedOrderBaseModel Order { get; }

        bool CanChangePaymentType { get; }
    }
}
