/*
 * Lets callers pick an existing customer, organization or discount card from a search popup, or
 * get a new customer when none exist yet. Three search algorithms are built lazily from the
 * group's search mode. A subscription to group changes replaces them whenever that mode changes,
 * so the next search rebuilds them. Every customer and organization search goes through
 * GetCustomerSearchMatches, which chooses the popup from the customer type and edit flag. When the
 * chosen customer is already among the common entities, ChangeCustomerMultiPropertiesMainValues
 * passes the index of the matched phone or address to a builder and saves the result. Dispose must
 * be called to end the group-change subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Search;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Search;
using IStreet = Brarovo.CashServer.Services.Data.IStreet;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер для работы с клиентом.
	/// </summary>
	public sealed class CustomerOperationsController : OperationsController, ICustomerOperationsController, IDisposable
	{
		/// <summary>
		/// Static, so it is read once when the type is first used; it decides which street and
		/// house formats the address search properties below use.
		/// </summary>
		private static readonly bool UseUaeAddressingSystem = DeliveryAddressHelper.IsUaeAddressingSystem();
		private static readonly string ShortAddressCityFormat = BrdLocalResources.ShortAddressCityFormat;
		private static readonly string ShortAddressStreetFormat = 
			UseUaeAddressingSystem ? BrdLocalResources.ShortAddressUaeStreetFormat : BrdLocalResources.ShortAddressStreetFormat;
		private static readonly string ShortAddressHouseFormat = 
			UseUaeAddressingSystem ? BrdLocalResources.ShortUaeAddressDetailsFormat : BrdLocalResources.ShortAddressHouseFormat;
		private static readonly string ShortAddressBuildingFormat = BrdLocalResources.ShortAddressBuildingFormat;
		private static readonly string ShortAddressFlatFormat = BrdLocalResources.ShortAddressFlatFormat;
		private static readonly string ShortAddressEntranceFormat = BrdLocalResources.ShortAddressEntranceFormat;
		/// <summary>
		/// One set shared by every call that highlights nothing, so nothing should add to it.
		/// </summary>
		private static readonly ISet<Guid> EmptyHighlightedCustomers = new HashSet<Guid>();
		/// <summary>
		/// Search keys that group phone and address matches so
		/// ChangeCustomerMultiPropertiesMainValues can find them. All address parts share
		/// AddressesSearchKey, so a match on any part lands in one group.
		/// </summary>
		private const string PhonesSearchKey = "PhonesSearchList";
		private const string AddressesSearchKey = "AddressesSearchList";

		/// <summary>
		/// Built on first use with the current group's search mode. The group-change subscription
		/// swaps in a new lazy object, so a search after a mode change builds a fresh algorithm.
		/// </summary>
		private LazyObject<SearchAlgorithm<ICustomerEntity>> _customersSearchAlgorithm 
			= new LazyObject<SearchAlgorithm<ICustomerEntity>>(() => CreateCustomersSearcherAlgorithm());

		private LazyObject<SearchAlgorithm<ICustomerEntity>> _organizationsSearchAlgorithm 
			= new LazyObject<SearchAlgorithm<ICustomerEntity>>(() => CreateOrganizationsSearcherAlgorithm());

		private LazyObject<SearchAlgorithm<CustomerDiscountCard>> _customerDiscountCardSearchAlgorithm 
			= new LazyObject<SearchAlgorithm<CustomerDiscountCard>>(() => CreateCustomerDiscountCardSearcherAlgorithm());

		private readonly IDisposable _subscribeOnGroupChanged;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public CustomerOperationsController()
		{
			// DistinctUntilChanged on SearchMode means only a change of mode rebuilds the
			// algorithms; other group edits pass through unnoticed. The lambdas capture args, so
			// each rebuild uses the mode from that event, not the config.
			_subscribeOnGroupChanged = UiServerEntityChanged<IGroup>.UiDispatcherObservable
				.DistinctUntilChanged(g => g.Entity.SearchMode)
				.Subscribe(args =>
				{
					_customersSearchAlgorithm = new LazyObject<SearchAlgorithm<ICustomerEntity>>(() => CreateCustomersSearcherAlgorithm(args.Entity.SearchMode));
					_organizationsSearchAlgorithm = new LazyObject<SearchAlgorithm<ICustomerEntity>>(() => CreateOrganizationsSearcherAlgorithm(args.Entity.SearchMode));
					_customerDiscountCardSearchAlgorithm = new LazyObject<SearchAlgorithm<CustomerDiscountCard>>(() => CreateCustomerDiscountCardSearcherAlgorithm(args.Entity.SearchMode));
				});
		}

		#region ICustomerOperationsController

		/// <inheritdoc />
		public ICustomerEntity SearchOrGetNewCustomer(string searchString = null, bool searchWithEdit = false, bool needGetNewCustomer = true,
			SearchCustomersType searchCustomersType = SearchCustomersType.All)
		{
			// Same search with an empty highlight set and isEInvoice left false.
			return SearchOrGetNewCustomer(EmptyHighlightedCustomers, searchString, searchWithEdit, needGetNewCustomer, searchCustomersType);
		}

		/// <inheritdoc />
		public ICustomerEntity SearchOrGetNewOrganization(string searchString = null, bool searchWithEdit = false, bool needGetNewCustomer = true, bool isEInvoice = false)
		{
			// Forces the Counteragents type, so the organization popup and its filter are used.
			return SearchOrGetNewCustomer(EmptyHighlightedCustomers, searchString, searchWithEdit, needGetNewCustomer, SearchCustomersType.Counteragents, isEInvoice);
		}

		/// <inheritdoc />
		public Pair<ICustomerEntity, bool> SearchOrGetNewOrganizationForEInvoiceWithResult()
		{
			// With no customers stored, no popup is shown and a new customer with a fresh id and
			// no search text comes back flagged true.
			if (!Services.Search.HasCustomers())
			{
				return new Pair<ICustomerEntity, bool>(Services.DataFactory.CreateCustomer(Guid.NewGuid(), null).ToCustomer(), true);
			}

			string searchString = null;
			// The popup opens with empty text, no edit mode and no skip button.
			var customerMatch = GetCustomerSearchMatches(EmptyHighlightedCustomers, searchString, false, false, SearchCustomersType.Counteragents, true);

			// A null match means nothing was chosen; the flag is false.
			if (customerMatch == null)
			{
				return new Pair<ICustomerEntity, bool>(null, false);
			}
			// Here the flag tells whether the customer is new: an existing one comes back with
			// false, a search result not yet stored with true.
			if (Services.CommonEntities.TryGet<ICustomerEntity>(customerMatch.Object.Id) != null)
			{
				return new Pair<ICustomerEntity, bool>(ChangeCustomerMultiPropertiesMainValues(customerMatch), false);
			}

			return new Pair<ICustomerEntity, bool>(customerMatch.Object, true);
		}

		/// <inheritdoc />
		public Pair<ICustomerEntity, bool> SearchOrGetNewCustomerWithResult(ref string searchString, bool isVisibleSkipButton, bool isEInvoice = false)
		{
			// With the skip button visible the popup is shown even when no customers exist, so the
			// user can still skip.
			if (!Services.Search.HasCustomers() && !isVisibleSkipButton)
			{
				return new Pair<ICustomerEntity, bool>(Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer(), true);
			}

			var customerMatch = GetCustomerSearchMatches(EmptyHighlightedCustomers, searchString, false, isVisibleSkipButton, SearchCustomersType.All, isEInvoice);

			if (customerMatch == null)
			{
				return new Pair<ICustomerEntity, bool>(null, false);
			}
			// A match with no object means the user skipped; the text typed in the popup is handed
			// back through searchString and the flag is true.
			if (customerMatch.Object == null)
			{
				searchString = customerMatch.SearchString;
				return new Pair<ICustomerEntity, bool>(null, true);
			}
			// Unlike the organization variant, any chosen customer, stored or not, is returned
			// with true; only cancel gives false.
			if (Services.CommonEntities.TryGet<ICustomerEntity>(customerMatch.Object.Id) != null)
			{
				return new Pair<ICustomerEntity, bool>(ChangeCustomerMultiPropertiesMainValues(customerMatch), true);
			}

			return new Pair<ICustomerEntity, bool>(customerMatch.Object, true);
		}

		/// <inheritdoc />
		public ICustomerEntity SearchOrGetNewCustomer(ISet<Guid> highlightedCustomerIds, string searchString = null, bool searchWithEdit = false,
			bool needGetNewCustomer = true, SearchCustomersType searchCustomersType = SearchCustomersType.All, bool isEInvoice = false)
		{
			// The highlight set is passed on to the popup, so null is refused up front.
			if (highlightedCustomerIds == null)
			{
				throw new ArgumentNullException(nameof(highlightedCustomerIds));
			}
			// When needGetNewCustomer is false the popup is shown even with no customers stored.
			if (needGetNewCustomer && !Services.Search.HasCustomers())
			{
				return Services.DataFactory.CreateCustomer(Guid.NewGuid(), searchString).ToCustomer();
			}

			var customerMatch = GetCustomerSearchMatches(highlightedCustomerIds, searchString, searchWithEdit, false, searchCustomersType, isEInvoice);

			if (customerMatch == null)
			{
				return null;
			}
			if (Services.CommonEntities.TryGet<ICustomerEntity>(customerMatch.Object.Id) != null)
			{
				return ChangeCustomerMultiPropertiesMainValues(customerMatch);
			}

			return customerMatch.Object;
		}

		/// <summary>
		/// Counteragents use the organization algorithm and a counteragent filter. Any other type
		/// uses the customer algorithm, and only the non-edit popup receives searchCustomersType.
		/// Edit popups take neither the highlight set nor the skip flag. A null search string
		/// becomes empty text.
		/// </summary>
		private SearchMatches<ICustomerEntity> GetCustomerSearchMatches(ISet<Guid> highlightedCustomerIds, string searchString = null, bool searchWithEdit = false,
			bool isVisibleSkipButton = false,  SearchCustomersType searchCustomersType = SearchCustomersType.All, bool isEInvoice = false)
		{
			if (searchCustomersType == SearchCustomersType.Counteragents)
			{
				var customerMatchesFilter = GetWhereFuncForOrganizationSearch(isEInvoice);

				if (!searchWithEdit)
				{
					return ViewManager.ShowOrganizationSearchPopup(_organizationsSearchAlgorithm.Value,
						c => c.Matches.Object.SearchDetailedInfo(), searchString ?? string.Empty, highlightedCustomerIds, isVisibleSkipButton, customerMatchesFilter);
				}

				return ViewManager.ShowOrganizationSearchWithEditPopup(_organizationsSearchAlgorithm.Value, c => c.Matches.Object.SearchDetailedInfo(),
					searchString ?? string.Empty, customerMatchesFilter);
			}

			if (!searchWithEdit)
			{
				return ViewManager.ShowCustomerSearchPopup(_customersSearchAlgorithm.Value, c => c.Matches.Object.SearchDetailedInfo(),
					searchString ?? string.Empty, highlightedCustomerIds, BrdLocalResources.Customers, BrdLocalResources.NewCustomer, isVisibleSkipButton, null, searchCustomersType);
			}

			return ViewManager.ShowCustomerSearchWithEditPopup(_customersSearchAlgorithm.Value, c => c.Matches.Object.SearchDetailedInfo(),
					searchString ?? string.Empty, BrdLocalResources.Customers, BrdLocalResources.NewCustomer);
		}

		/// <summary>
		/// For e-invoices a result passes only with a counteragent that has no Address but has post
		/// code, country, city and street all set. Example: a counteragent with Address set fails
		/// even when all four are filled. Otherwise any counteragent passes.
		/// </summary>
		private static Func<StringSearchModel<ICustomerEntity>, bool> GetWhereFuncForOrganizationSearch(bool isEInvoice)
		{
			if (isEInvoice)
			{
				return c => c.Matches.Object.Counteragent != null && c.Matches.Object.Counteragent.Address == null &&
					   c.Matches.Object.Counteragent.FullAddressPostCode != null &&
					   c.Matches.Object.Counteragent.FullAddressCountry != null &&
					   c.Matches.Object.Counteragent.FullAddressCity != null &&
					   c.Matches.Object.Counteragent.FullAddressStreet != null;
			}

			return c => c.Matches.Object.Counteragent != null;
		}

		/// <summary>
		/// Groups the matches by search key and keeps, per key, the first non-empty matched string.
		/// Example: phones "111" and "222" with a match on "222" give index 1, so SetPhones gets
		/// the list and 1, and the rebuilt customer is saved and returned. An address is found only
		/// when the matched text equals an address's whole StringView(false). If neither key finds
		/// an index, the original object comes back unsaved.
		/// </summary>
		private static ICustomerEntity ChangeCustomerMultiPropertiesMainValues(SearchMatches<ICustomerEntity> customerMatch)
		{
			string foundValue;
			var matchedDict = customerMatch.Matches.Where(m => m.SearchPropertyKey != null).GroupBy(m => m.SearchPropertyKey)
				.Select(g => new KeyValuePair<string, string>(g.Key, 
					g.Select(v => v.MatchedValue as string).FirstOrDefault(s => !string.IsNullOrEmpty(s))))
				.ToDictionary(kv => kv.Key, kv => kv.Value);
			var isChanged = false;
			var builder = customerMatch.Object.CreateBuilder();

			if (matchedDict.TryGetValue(PhonesSearchKey, out foundValue))
			{
				var ind = builder.Phones.IndexOf(p => foundValue.Equals(p.Number));
				if (ind != -1)
				{
					builder.SetPhones(builder.Phones, ind);
					isChanged = true;
				}
			}
			if (matchedDict.TryGetValue(AddressesSearchKey, out foundValue))
			{
				var ind = builder.Addresses.IndexOf(p => foundValue.Equals(p.StringView(false)));
				if (ind != -1)
				{
					builder.SetAddresses(builder.Addresses, ind);
					isChanged = true;
				}
			}

			if (!isChanged)
			{
				return customerMatch.Object;
			}

			var newCustomer = builder.ToCustomer();
			newCustomer.Save();
			return newCustomer;
		}

		/// <inheritdoc />
		public CustomerDiscountCard SearchCustomerDiscountCard(IList<CustomerDiscountCard> customerDiscountCards, Guid[] excludeCustomerIds)
		{
			if (customerDiscountCards == null)
			{
				throw new ArgumentNullException(nameof(customerDiscountCards));
			}
			if (excludeCustomerIds == null)
			{
				throw new ArgumentNullException(nameof(excludeCustomerIds));
			}

			return ViewManager.ShowCustomerDiscountCardSearchPopup(customerDiscountCards, _customerDiscountCardSearchAlgorithm.Value,
				_ => null, excludeCustomerIds)?.Object;
		}

		#endregion

		#region Implementation

		/// <summary>
		/// A null mode falls back to the current group's mode; the initial lazy fields call it that
		/// way. Name, surname, card number and phones are always added, with phones under
		/// PhonesSearchKey. In ALL mode comment, linked counteragent name and each formatted
		/// address part are added, all parts under AddressesSearchKey. Counteragent fields are
		/// added only when VAT invoices must be printed. Freeze is the last step.
		/// </summary>
		private static SearchAlgorithm<ICustomerEntity> CreateCustomersSearcherAlgorithm(CustomerSearchMode customerSearchMode = null)
		{
			customerSearchMode = customerSearchMode ?? Services.Config.Group.Current.SearchMode;
			var searchAlgorithm = new SearchAlgorithm<ICustomerEntity>()
				.AddProperty(o => o.Name, nameof(ICustomerEntity.Name))
				.AddProperty(o => o.Surname, nameof(ICustomerEntity.Surname))
				.AddProperty(o => o.CardNumber, PropertySearchMode.No, BrdLocalResources.CardNumerSearchResultFormat)
				.AddProperty(o => o.Phones, p => p.Number, PhonesSearchKey, PropertySearchMode.StopAfterFound | PropertySearchMode.Highlight, BrdLocalResources.PhoneSearchResultFormat);

			if (customerSearchMode == CustomerSearchMode.ALL)
			{
				searchAlgorithm
					.AddProperty(o => o.Comment)
					.AddProperty(o => GetLinkedCounteragentSearchString(o.LinkedCounteragent))
					.AddProperty(o => o.Addresses, a => a.Index, AddressesSearchKey, PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressCityFormat, a.GetStreet().City.Name), AddressesSearchKey, 
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressStreetFormat, a.GetStreet().Name), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressHouseFormat, a.House), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressBuildingFormat, a.Building), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressFlatFormat, a.Flat), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressEntranceFormat, a.Entrance), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No);

				// Checked at build time, so the VAT setting in force at that moment decides
				// whether counteragent fields are searched.
				if (Services.VatInvoice.IsNeedPrintVatInvoice)
				{
					searchAlgorithm
						.AddProperty(o => o.Counteragent?.Name, PropertySearchMode.No, BrdLocalResources.CounteragentSearchResultFormat)
						.AddProperty(o => o.Counteragent?.Address, PropertySearchMode.No, BrdLocalResources.CounteragentAddressSearchResultFormat)
						.AddProperty(o => o.Counteragent?.Code, PropertySearchMode.No, BrdLocalResources.CounteragentCodeSearchResultFormat)
						.AddProperty(o => o.Counteragent?.AccountingReasonCode, PropertySearchMode.No, BrdLocalResources.CounteragentAccountingReasonCodeSearchResultFormat);
				}
			}

			return searchAlgorithm.Freeze();
		}

		/// <summary>
		/// Only the name is searched unless the mode is ALL. The IT_EINVOICE regional feature
		/// switches the accounting reason code to the fiscal-code label and adds the full address
		/// parts; without it the single Address field is used.
		/// </summary>
		private static SearchAlgorithm<ICustomerEntity> CreateOrganizationsSearcherAlgorithm(CustomerSearchMode customerSearchMode = null)
		{
			customerSearchMode = customerSearchMode ?? Services.Config.Group.Current.SearchMode;
			var searchAlgorithm = new SearchAlgorithm<ICustomerEntity>()
				.AddProperty(o => o.Name);

			if (customerSearchMode == CustomerSearchMode.ALL)
			{
				searchAlgorithm
					.AddProperty(o => o.Comment)
					.AddProperty(o => GetLinkedCounteragentSearchString(o.LinkedCounteragent))
					.AddProperty(o => o.Counteragent?.Name, PropertySearchMode.No, BrdLocalResources.CounteragentSearchResultFormat)
					.AddProperty(o => o.Counteragent?.Code, PropertySearchMode.No, BrdLocalResources.CounteragentCodeSearchResultFormat);

				if(Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.IT_EINVOICE))
				{
					searchAlgorithm
						.AddProperty(o => o.Counteragent?.AccountingReasonCode, PropertySearchMode.No, BrdLocalResources.CounteragentFiscalCodeSearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressCountry, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressCountrySearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressPostCode, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressPostCodeSearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressCity, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressCitySearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressHouse, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressHouseSearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressRegion, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressRegionSearchResultFormat)
						.AddProperty(o => o.Counteragent?.FullAddressStreet, PropertySearchMode.No, BrdLocalResources.CounteragentFullAddressStreetSearchResultFormat);
				}
				else
				{
					searchAlgorithm
						.AddProperty(o => o.Counteragent?.AccountingReasonCode, PropertySearchMode.No, BrdLocalResources.CounteragentAccountingReasonCodeSearchResultFormat)
						.AddProperty(o => o.Counteragent?.Address, PropertySearchMode.No, BrdLocalResources.CounteragentAddressSearchResultFormat);
				}
			}

			return searchAlgorithm.Freeze();
		}

		/// <summary>
		/// Mirrors the customer algorithm for discount cards, reading the flat counteragent fields
		/// of the card. In ALL mode it also adds price category and discount type.
		/// </summary>
		private static SearchAlgorithm<CustomerDiscountCard> CreateCustomerDiscountCardSearcherAlgorithm(CustomerSearchMode customerSearchMode = null)
		{
			customerSearchMode = customerSearchMode ?? Services.Config.Group.Current.SearchMode;
			var searchAlgorithm = new SearchAlgorithm<CustomerDiscountCard>()
				.AddProperty(o => o.Name, nameof(CustomerDiscountCard.Name))
				.AddProperty(o => o.Surname, nameof(CustomerDiscountCard.Surname))
				.AddProperty(o => o.Phones, p => p.Number, PhonesSearchKey, PropertySearchMode.StopAfterFound | PropertySearchMode.Highlight,
					BrdLocalResources.PhoneSearchResultFormat)
				.AddProperty(o => o.CardNumber, PropertySearchMode.No, BrdLocalResources.CardNumerSearchResultFormat);

			if (customerSearchMode == CustomerSearchMode.ALL)
			{
				searchAlgorithm
					.AddProperty(o => o.Comment)
					.AddProperty(o => GetLinkedCounteragentSearchString(o.LinkedCounteragent))
					.AddProperty(o => o.Addresses, a => a.Index, AddressesSearchKey, PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressCityFormat, a.GetStreet().City.Name), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressStreetFormat, a.GetStreet().Name), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressHouseFormat, a.House), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressBuildingFormat, a.Building), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressFlatFormat, a.Flat), AddressesSearchKey,
						PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.Addresses, a => FormatIfNotNull(ShortAddressEntranceFormat, a.Entrance), AddressesSearchKey, PropertySearchMode.StopAfterFound | PropertySearchMode.No)
					.AddProperty(o => o.PriceCategoryName, PropertySearchMode.No, BrdLocalResources.PriceCategorySearchResultFormat)
					.AddProperty(o => o.DiscountTypeName, PropertySearchMode.No, BrdLocalResources.DiscountTypeSearchResultFormat);

				if (Services.VatInvoice.IsNeedPrintVatInvoice)
				{
					searchAlgorithm
						.AddProperty(o => o.CounteragentName, PropertySearchMode.No, BrdLocalResources.CounteragentSearchResultFormat)
						.AddProperty(o => o.CounteragentAddress, PropertySearchMode.No, BrdLocalResources.CounteragentAddressSearchResultFormat)
						.AddProperty(o => o.CounteragentCode, PropertySearchMode.No, BrdLocalResources.CounteragentCodeSearchResultFormat)
						.AddProperty(o => o.CounteragentAccountingReasonCode, PropertySearchMode.No,
							BrdLocalResources.CounteragentAccountingReasonCodeSearchResultFormat);
				}
			}

			return searchAlgorithm.Freeze();
		}

		/// <summary>
		/// A missing part gives null instead of a formatted string, so an absent value adds no text
		/// to the search. Example: Flat null gives null; Flat "12" gives the flat format filled
		/// with "12".
		/// </summary>
		private static string FormatIfNotNull(string format, string propertyValue)
		{
			if (propertyValue == null)
			{
				return null;
			}

			return string.Format(format, propertyValue);
		}

		/// <summary>
		/// Customers with no linked counteragent give null, so that property adds no search text.
		/// </summary>
		private static string GetLinkedCounteragentSearchString(IUser linkedCounteragent)
		{
			if (linkedCounteragent == null)
			{
				return null;
			}

			return linkedCounteragent.Name;
		}
		 
		#endregion

		#region IDisposable

		/// <inheritdoc />
		public void Dispose()
		{
			// Ends the group-change subscription; without it the observable keeps rebuilding this
			// controller's algorithms after disposal.
			_subscribeOnGroupChanged.Dispose();
		}

		#endregion
	}
}
