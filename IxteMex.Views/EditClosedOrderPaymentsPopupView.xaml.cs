/*
 * Connects the payment type buttons to server data: Initialize gives the buttons their filter and
 * subscribes to payment type changes, each change refreshes the buttons through UiDispatcher, and
 * a chosen payment type is passed on to Events. Uninitialize removes that subscription, so each
 * Initialize call should be paired with one.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using System;
using System.Collections.Generic;

namespace IxteMex.Views
{
  //Файл дизайна - EditClosedOrderPaymentsPopupView.xaml
  public sealed partial class EditClosedOrderPaymentsPopupView
  {
    public EditClosedOrderPaymentsPopupView()
    {
      InitializeComponent();
    }

    private void SetCurrentPaymentTypeEvent( object sender, EventArgs<PaymentTypeAndCurrency> e )
    {
      Events.OnPaymentTypeSelected( sender, e.Value );
    }

    private void UpdatePaymentButtons( EntityChangedEventArgs<IPaymentType> entityChangedEventArgs )
    {
      // The change details are ignored, so any payment type change triggers a full refresh of the
      // buttons.
      UiDispatcher.Execute( paymentTypes.UpdatePaymentButtons );
    }

    public void Initialize( Func<IEnumerable<PaymentTypeAndCurrency>> getFilter )
    {
      paymentTypes.GetFilter = getFilter;
      ServiceFactory.Instance.ServerEntities.AddListener<IPaymentType>( UpdatePaymentButtons );
      lstPayments.ScrollToTop();
    }

    public void Uninitialize()
    {
      ServiceFactory.Instance.ServerEntities.RemoveListener<IPaymentType>( UpdatePaymentButtons );
    }
  }
}
