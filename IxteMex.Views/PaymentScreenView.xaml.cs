/*
 * Code-behind for the payment screen. Initialize passes the payment-type filter to the
 * paymentTypes control, subscribes to payment-type entity changes and scrolls both lists to the
 * top. Uninitialize removes the subscription, so each Initialize call needs a matching
 * Uninitialize.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    public sealed partial class PaymentScreenView
    {
        public PaymentScreenView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the chosen payment type and currency to the shared Events handler.
        /// </summary>
        private void SetCurrentPaymentTypeEvent(object sender, EventArgs<PaymentTypeAndCurrency> e)
        {
            Events.OnPaymentTypeSelected(sender, e.Value);
        }

        private void UpdatePaymentButtons(EntityChangedEventArgs<IPaymentType> entityChangedEventArgs)
        {
            // Entity change notifications are marshalled onto the UI thread before the buttons are
            // touched.
            UiDispatcher.Execute(paymentTypes.UpdatePaymentButtons);
        }

        public void Initialize(Func<IEnumerable<PaymentTypeAndCurrency>> GetFilter)
        {
            paymentTypes.GetFilter = GetFilter;

            ServiceFactory.Instance.ServerEntities.AddListener<IPaymentType>(UpdatePaymentButtons);
            lstOrderItems.ScrollToTop();
            lstPayments.ScrollToTop();
        }

        public void Uninitialize()
        {
            ServiceFactory.Instance.ServerEntities.RemoveListener<IPaymentType>(UpdatePaymentButtons);
        }
    }
}
