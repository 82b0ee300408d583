/*
 * Backs a donation prepay screen: it holds the donation types on offer, rebuilds its items from
 * the order's donations on each Update, and tracks the chosen donation type as a bindable
 * dependency property. The constructor selects the first entry of Items, or null when there is
 * none.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;

namespace IxteMex.Model.Prepay {

	internal sealed class DonationModel : PrepayModelBase, IDonationModel {

		private readonly ObservableCollectionEx<IDonationType> donationTypesInternal;

		public ReadOnlyObservableCollection<IDonationType> DonationTypes { get; }

		public DonationModel(IBaseOrderBuilder order) : base(order, false) {
            donationTypesInternal = new ObservableCollectionEx<IDonationType>();
			// Consumers get a read-only view of the internal collection, so they see every Set but
			// cannot change it.
			DonationTypes = new ReadOnlyObservableCollection<IDonationType>(donationTypesInternal);
			SelectedItem = Items.FirstOrDefault();
		}

		/// <param name="donationTypes">Доступные типы пожертвований</param>
		public void UpdateDonationTypes(IEnumerable<IDonationType> donationTypes) {
			donationTypesInternal.Set(donationTypes);
			// After the types change, a current payment type no longer found in PaymentTypes is
			// cleared together with the numpad's additional currency.
			if (CurrentPaymentTypeAndCurrency != null && !PaymentTypes.Contains(CurrentPaymentTypeAndCurrency.PaymentType)) {
				CurrentPaymentTypeAndCurrency = null;
				Numpad.SetAdditionalCurrency(null);
			}
		}

		public override void Update(bool resetCurrentSum = true) {
			base.Update(resetCurrentSum);

			var payments = Order.Donations.Select(item => PrepayItemModel.Create(item, item.CashRegister));
			ItemsInternal.Set(payments);

			// Passing false keeps the sum already typed on the numpad.
			if (resetCurrentSum) {
				Numpad.SetValue(0m);
			}
		}

		public IDonationType CurrentDonationType {
			get => (IDonationType)GetValue(CurrentDonationTypeProperty);
			set => SetValue(CurrentDonationTypeProperty, value);
		}

		public static readonly DependencyProperty CurrentDonationTypeProperty =
			DependencyPropertyHelper<DonationModel>.Register(o => o.CurrentDonationType, (IDonationType)null);
	}
}
