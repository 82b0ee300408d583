/*
 * Runs a string-search popup. It reruns the subclass's SearchImpl on Init, on Update and on each
 * search-string change, and closes the popup with the chosen matches. Selection events are acted
 * on only when the item belongs to this model's matches or, for courier models, to its source
 * items. Picking an external courier first requests an offer under a progress bar, and the result
 * either replaces or clears the selection. An address edit click opens an edit popup, writes the
 * edited address back into the customer and saves it, then refreshes the items, selects the item
 * and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers {
	/// <summary>
	/// Abstract base class with main implementation for string search controllers
	/// </summary>
	internal abstract class StringSearchController<TSource, TResult> : StringSearchControllerBase<TSource, TResult>,
		IStringSearchController where TResult : StringSearchModel<TSource> {
		/// <summary>
		/// Events is shared by all search popups, so the selection and cancel handlers check that
		/// the event's model belongs to this controller before acting.
		/// </summary>
		protected StringSearchController(IStringSearchModel<TSource, TResult> model, IPopup popup)
			: base(model, popup) {
			Events.StringSearchItemSelected += Events_StringSearchItemSelected;
			Events.StringSearchCancel += Events_StringSearchCancel;
			Events.StringSearchEditButtonClick += Events_StringSearchEditButtonClick;
			Events.SearchItemEditButtonClick += Events_SearchItemEditButtonClick;
			Model.SearchStringChanged += Model_SearchStringChanged;
		}

		/// <summary>
		/// Acts only when the clicked item wraps an address. The steps run in order: edit popup,
		/// copy into a clone, recompute Line2, assign back, save, refresh items, rerun search,
		/// select, close.
		/// </summary>
		private void Events_SearchItemEditButtonClick(object sender, ModelEventArgs<IStringSearchItemModel> e) {
			var customerSearch = e.Model as StringSearchModel<IAddressModel>;
			if (customerSearch == null)
				return;

			var address = customerSearch.Matches.Object;
			var title = BrdLocalResources.EditAddress;

			var address2 = Controller.ViewManager.ShowAddressEditPopup(address, title);

			if (address2 == null)
				return;

			// The stored address is found by comparing Line1 with the shown address. First throws
			// if nothing matches, and with duplicate Line1 values only the first is edited.
			var source = Model.Customer.Addresses.First(x => x.Line1 == address.Line1);
			// Edits are applied to a clone and copied back with Assign in one step, so the stored
			// address changes only after every field is set.
			var destination = source.Clone();

			destination.Line1     = address2.Line1;
			destination.Line2     = String.Empty;
			destination.House     = address2.House;
			destination.Building  = address2.Building;
			destination.Doorphone = address2.Doorphone;
			destination.Entrance  = address2.Entrance;
			destination.Flat      = address2.Flat;
			destination.Floor     = address2.Floor;
			destination.Index     = address2.Index;

			// Line2 is computed from destination, which already holds the edited values.
			destination.Line2 = destination.ToAddress().CalculateLine2();

			source.Assign(destination);

			Model.Customer.SetDirty(true);
			Model.Customer.SaveChanges();

			// Items are rebuilt from the saved customer's addresses and the search is rerun, so
			// the list holds the edited address before it is selected and returned.
			Model.UpdateItems(Model.Customer.Addresses.Select(x => (TSource)x));

			SearchImpl();

			Model.SelectedItem = (TResult)e.Model;

			ClosePopup(new Maybe<SearchMatches<TSource>>(Model.SelectedItem.Matches));
		}

		/// <summary>
		/// Init and Update do the same thing: both run a fresh search against the current search
		/// string.
		/// </summary>
		public void Init() {
			SearchImpl();
		}

		public void Update() {
			SearchImpl();
		}
		
		/// <summary>
		/// Implementations fill the matches, and can use UpdateMatchesIfSearchStringEmpty and
		/// UpdateModelBySearchResults to do so.
		/// </summary>
		protected abstract void SearchImpl();

		protected override void DisposeCore() {
			Model.SearchStringChanged -= Model_SearchStringChanged;
			base.DisposeCore();
		}

		private void Events_StringSearchItemSelected(object sender, ModelEventArgs<object> e) {
			if (!NeedHandleEventOnStringSearchItemSelected(e.Model)) return;

			var courier = e.Model as StringSearchModel<ICourier>;

			// An external courier goes through the offer request, which itself sets or clears
			// SelectedItem. Any other item becomes the selection directly.
			if (courier != null && courier.Matches.Object.IsExternalCourier)
				ExternalCourierSelected(courier);
			else
				Model.SelectedItem = (TResult)e.Model;

			// The popup closes only when ImmediateClose is set and a selection exists, so a
			// cancelled or unchosen offer leaves it open.
			if (Model.ImmediateClose && Model.SelectedItem != null)
				ClosePopup(new Maybe<SearchMatches<TSource>>(Model.SelectedItem.Matches));
		}

		private void ExternalCourierSelected(StringSearchModel<ICourier> courier) {
			var externalCourier = courier.Matches.Object.ExternalCourier;

			// Returns without changing the selection unless the item is a CourierSearchModel
			// carrying an external courier.
			CourierSearchModel courierSearchModel = courier as CourierSearchModel;
			if (courierSearchModel?.Matches.Object.ExternalCourier == null)
				return;

			var deliveryModel = Model.AdditionalData as IDeliveryModel;
			// An offer is requested only when AdditionalData is a delivery model whose RideStatus
			// is still null.
			if (deliveryModel == null || deliveryModel.RideStatus != null)
				return;

			var address = deliveryModel.Address;
			// Coordinates are formatted with the current culture and are null when the delivery
			// has no Location.
			var deliveryPoint = new DeliveryPoint(
				address.Line1,
				deliveryModel.Location?.Latitude.ToString(System.Globalization.CultureInfo.CurrentCulture),
				deliveryModel.Location?.Longitude.ToString(System.Globalization.CultureInfo.CurrentCulture),
				address.Flat,
				address.Entrance,
				address.Floor,
				address.Doorphone);

			// The offer request runs under a progress bar and is handed the bar's message
			// callback.
			var externalCourierOfferResult = Controller.ViewManager.ExecuteWithProgressBar(
				changeMessage => Controller.Services
					.ApiExtensions
					.GetExternalCourierOffer(
						deliveryPoint,
						courierSearchModel.Matches.Object.ExternalCourier.Service.Id,
						courierSearchModel.Matches.Object.ExternalCourier.Service.ProviderId,
						changeMessage),
				BrdLocalResources.GettingExternalCourierOfferMessage);

			switch (externalCourierOfferResult.DialogResult) {
				case ChooserDialogResult.Ok:
					// On Ok, a new courier model copies the existing service fields but takes
					// OfferId from the offer result.
					CourierSearchModel externalCourierModel =
						new CourierSearchModel(
							new SearchMatches<ICourier>(
								new Courier(
									new ExternalCourierServiceData(
										new ExternalCourierService(
											externalCourier.Service.Id,
											externalCourier.Service.Name,
											externalCourierOfferResult.OfferId,
											externalCourier.Service.ProviderId,
											externalCourier.Service.IsActive,
											externalCourier.Service.Image,
											externalCourier.Service.AdditionalInfo)))), _ => 0);

					// The cast goes through object because CourierSearchModel is not statically a
					// TResult. It throws InvalidCastException when TResult is another model type.
					Model.SelectedItem = (TResult)(object)externalCourierModel;
					break;
				case ChooserDialogResult.Cancel:
				// A cancelled dialog and one left without a choice both clear the selection; any
				// other result throws.
				case ChooserDialogResult.NotChosen:
					Model.SelectedItem = null;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Cancel closes the popup with a Maybe that wraps null rather than any matches.
		/// </summary>
		private void Events_StringSearchCancel(object sender, ModelEventArgs<object> e) {
			if (!NeedHandleEvent(e.Model)) return;
			ClosePopup(new Maybe<SearchMatches<TSource>>(null));
		}

		/// <summary>
		/// Toggles edit mode for every edit click, without checking which model raised it.
		/// </summary>
		private void Events_StringSearchEditButtonClick(object sender, ModelEventArgs<object> e) {
			Model.ToggleEditMode();
		}

		private void Model_SearchStringChanged(object sender, EventArgs e) {
			SearchImpl();
		}

		protected void UpdateModelBySearchResults(IReadOnlyCollection<SearchMatches<TSource>> searchResult, Func<TResult, bool> whereFunc) {
			Model.UpdateMatches(searchResult, whereFunc);
		}

		/// <summary>
		/// Throws on null and returns false for items that are not TResult. Courier models are also
		/// accepted when their object is among the source items, even if the current matches
		/// filtered it out.
		/// </summary>
		private bool NeedHandleEventOnStringSearchItemSelected(object model) {
			if (model == null) throw new ArgumentNullException(nameof(model));
			var matchedSearchItemModel = model as TResult;
			if (matchedSearchItemModel == null)
				return false;

			return Model.Matches.Contains(matchedSearchItemModel) ||
				(model is CourierSearchModel && Model.SourceItems.Contains(
					matchedSearchItemModel.Matches.Object));
		}

		/// <summary>
		/// When the search string is blank, fills the matches with source items in their original
		/// order, each marked as best match and capped at MaxSearchResultsCount, and returns true
		/// so the caller can skip searching. For example, 50 items with a cap of 20 shows the first
		/// 20. Otherwise it returns false and changes nothing.
		/// </summary>
		protected bool UpdateMatchesIfSearchStringEmpty() {
			if (!Model.SearchString.IsNullOrWhiteSpace()) {
				return false;
			}

			UpdateModelBySearchResults(
				Model.SourceItems.Select(i => new SearchMatches<TSource>(i, bestMatch: true))
					.Take(MaxSearchResultsCount)
					.ToList(),
				Model.WhereFunc);
			return true;
		}
	}

}
