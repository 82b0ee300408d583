/*
 * Wraps a delivery whose order is closed, together with flags that control what its view offers.
 * The storno permission is passed in. The e-invoice flag and the visibility of organization
 * details are read from the VAT invoice service once, at construction, and do not change
 * afterwards.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.Deliveries
{
    internal class DeliveryWithClosedOrder : DisposableModelBase<DeliveryWithClosedOrder>, IDeliveryWithClosedOrder
    {
	    public static readonly DependencyProperty OrganizationDetailsInfoProperty =
		    Register( ( DeliveryWithClosedOrder o ) => o.OrganizationDetailsInfo );

	    /// <summary>
	    /// This initializer runs before the constructor body, so the value is already set when the
	    /// constructor computes the visibility of organization details.
	    /// </summary>
	    public bool IsEInvoiceEnabled { get; } = Services.VatInvoice.IsEInvoiceEnabled;

	    public DeliveryWithClosedOrder( [NotNull] IDeliveryModel delivery, bool canStornoOrder )
        {
            if ( delivery == null )
                throw new ArgumentNullException( "delivery" );

	        Delivery = delivery;
			CanStornoOrder = canStornoOrder;

		    // Visible only when the service asks for organization details only and e-invoicing is
		    // off. If both service flags are true, the result is false.
		    IsOrganizationDetailsVisible = Services.VatInvoice.IsNeedShowOrganizationDetailsOnly && !IsEInvoiceEnabled;
        }

        public IDeliveryModel Delivery { get; }

        public bool CanStornoOrder { get; }

        public bool IsOrganizationDetailsVisible { get; }

        /// <summary>
        /// The only value here stored in a dependency property, so it is the only one that can
        /// change and notify bindings after construction.
        /// </summary>
        public OrganizationDetailsInfo OrganizationDetailsInfo
        {
            get { return (OrganizationDetailsInfo) GetValue(OrganizationDetailsInfoProperty); }
            set { SetValue(OrganizationDetailsInfoProperty, value); }
        }
    }
}
