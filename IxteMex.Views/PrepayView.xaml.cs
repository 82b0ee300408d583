/*
 * Connects a payment-type button panel to the prepay model and to the shared Events hub. The panel
 * builds its options from GetFilter, which reads the DataContext model. A button choice is passed
 * on through OnPrepayPaymentTypeSelected, and outside code can set the current choice or ask for a
 * refresh. Handlers are attached in the constructor and detached in DisposeCore.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using Brarovo.Framework.Common;

namespace IxteMex.Views
{
    public sealed partial class PrepayView
    {
        public PrepayView()
        {
            InitializeComponent();
            // The panel calls this delegate to learn which payment options to show.
            paymentTypes.GetFilter = GetFilter;
            paymentTypes.SetCurrentPaymentTypeEvent += paymentTypes_SetCurrentPaymentTypeEvent;

            Events.SetPrepayPaymentTypeInView += Events_SetPrepayPaymentTypeInView;

            // Обновление перечня отображаемых способов оплаты
            Events.UpdatePrepayViewPaymentTypes += Events_UpdatePrepayViewPaymentTypes;
        }

        private void Events_UpdatePrepayViewPaymentTypes(object sender, RoutedEventArgs e)
        {
            paymentTypes.UpdatePaymentButtons();
        }

        private void Events_SetPrepayPaymentTypeInView(object sender, ModelEventArgs<PaymentTypeAndCurrency> e)
        {
            paymentTypes.CurrentPaymentTypeAndCurrency = e.Model;
        }

        private void paymentTypes_SetCurrentPaymentTypeEvent(object sender, EventArgs<PaymentTypeAndCurrency> e)
        {
            Events.OnPrepayPaymentTypeSelected(this, e.Value);
        }

        private IEnumerable<PaymentTypeAndCurrency> GetFilter()
        {
            // Hard cast: a DataContext that does not implement IPrepayModelBase throws here.
            var model = (IPrepayModelBase) DataContext;
            // Prepay and donation models get a currency-less entry for each type, then one entry
            // per non-deleted currency for cash types only; e.g. cash and card with two live
            // currencies give cash, cash+A, cash+B, card.
            return model is IPrepayModel || model is IDonationModel
                       ? model.PaymentTypes.SelectMany(type =>

                                                           model.CurrencyRates.Keys.Where(x => !x.Deleted).Where(_ => type is ICashPaymentType).Select(
                                                               currency =>
                                                               new PaymentTypeAndCurrency(type, currency)).StartWith(new PaymentTypeAndCurrency(type, null)))
                       : model.PaymentTypes.Select(type => new PaymentTypeAndCurrency(type, null));
        }

        /// <summary>
        /// Detaches all three handlers the constructor attached, before base disposal.
        /// </summary>
        protected override void DisposeCore()
        {
            paymentTypes.SetCurrentPaymentTypeEvent -= paymentTypes_SetCurrentPaymentTypeEvent;

            Events.SetPrepayPaymentTypeInView -= Events_SetPrepayPaymentTypeInView;
            Events.UpdatePrepayViewPaymentTypes -= Events_UpdatePrepayViewPaymentTypes;
            base.DisposeCore();
        }
    }
}
