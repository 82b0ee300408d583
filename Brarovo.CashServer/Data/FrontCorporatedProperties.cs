/*
 * Keeps the company and department details used on printed documents as one front entity, fills
 * them from a server payload and saves the entity only when a field actually changed.
 * UpdateFromServer finds or creates the instance, snapshots it, copies every payload field onto
 * it, then compares the result with the snapshot through Equals. Equals and GetHashCode rely on
 * the nested comparers, so currency, personal data settings and address display settings compare
 * by content rather than by reference. The same instance also serves as the currency and money
 * precision provider through ICurrencyProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using LegalAddress = Brarovo.CashServer.Data.Entities.CashServerEntities.LegalAddress;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// The constructor is private, so outside this class an instance is reached only through
	/// Instance or the singleton store that UpdateFromServer fills.
	/// </summary>
	[FrontRootEntity]
	public sealed class FrontCorporatedProperties : FrontEntity, IFrontCorporatedProperties, ICurrencyProvider, IEquatable<FrontCorporatedProperties>
	{
		/// <summary>
		/// Reads the singleton with GetSingleton, while IsCorporateSettingsLoaded uses
		/// TryGetSingleton and handles a missing instance by reporting false.
		/// </summary>
		public static FrontCorporatedProperties Instance
		{
			get { return Services.FrontEntities.GetSingleton<FrontCorporatedProperties>(); }
		}

		public static bool IsCorporateSettingsLoaded
		{
			get
			{
				var instance = Services.FrontEntities.TryGetSingleton<FrontCorporatedProperties>();
				// Settings count as loaded only once both currency and personal data settings have
				// arrived; a singleton that exists but lacks either still reports false.
				return instance?.currency != null && instance.PersonalDataProcessingSettings != null;
			}
		}

		/// <summary>
		/// Only UpdateFromServer creates an instance with new, and only when TryGetSingleton finds
		/// none.
		/// </summary>
		private FrontCorporatedProperties() { }

		#region Данные для печати

		public string LegalName { get; private set; }

		public string LegalAddress { get; private set; }

		public string Address { get; private set; }

		/// <summary>
		/// The field's type is the entity class from the using alias, not the string property
		/// LegalAddress, which shares the name within this class.
		/// </summary>
		private LegalAddress detailedAddress;
		public ILegalAddress DetailedAddress
		{
			get { return detailedAddress; }
		}

		public string TaxId { get; private set; }

		public string AccountingReasonCode { get; private set; } //код причины постановки на учёт

		public string RegistrationNumber { get; private set; } //ОГРН

		public DateTime? RegistrationDate { get; private set; } //дата регистрации

		public string CompanyName { get; private set; }

		public string DepartmentCode { get; private set; }

		public string Leader { get; private set; }

		public string Accountant { get; private set; }

		public string BusinessClassificationCode { get; private set; } //ОКПО

		public string EconomicActivityClassificationCode { get; private set; } //ОКВЭД

		public string Bank { get; private set; }

		public string SettlementAccount { get; private set; }

		public string Bik { get; private set; }

		public string CorrespondentAccount { get; private set; }

		public Guid DepartmentId { get; private set; }

		/// <summary>
		/// Set from the server entities by id in UpdateFromServer, and set to null when the payload
		/// carries no VAT accumulator.
		/// </summary>
		private Account ndsAccount;
		public IAccount NdsAccount
		{
			get { return ndsAccount; }
		}

		/// <summary>
		/// This one field backs both the public Currency property and the explicit
		/// ICurrencyProvider.Currency, and IsCorporateSettingsLoaded checks it directly.
		/// </summary>
		private Currency currency;
		public ICurrency Currency
		{
			get { return currency; }
		}

		ICurrency ICurrencyProvider.Currency
		{
			get { return currency; }
		}

		/// <summary>
		/// Readable only through an ICurrencyProvider reference, because the interface member is
		/// implemented explicitly and no public property exposes it.
		/// </summary>
		private int moneyPrecision;
		int ICurrencyProvider.MoneyPrecision
		{
			get { return moneyPrecision; }
		}

		public string Phone { get; private set; }

		public Guid CorporationId { get; private set; }

		public bool RoundCostForGuests { get; private set; }

		public bool RoundPricePerUnitForGuests { get; private set; }

		public PersonalDataProcessingSettings PersonalDataProcessingSettings { get; private set; }

		/// <summary>
		/// Equals compares this dictionary by its key and value pairs, not by reference.
		/// </summary>
		public IReadOnlyDictionary<int, string> CourseCustomNames { get; private set; }

		public AddressShowTypeSettings AddressShowTypeSettings { get; private set; }

		#endregion Данные для печати

		#region Работа с сервером

		/// <summary>
		/// Static entry point for a server push; it returns nothing and changes the stored
		/// singleton in place. All fields except the detailed address are overwritten with whatever
		/// the payload holds, nulls included.
		/// </summary>
		public static void UpdateFromServer(Brarovo.Data.FrontCorporatedProperties props)
		{
			// A null payload changes nothing and saves nothing.
			if(props == null)
			{
				return;
			}

			// The first update creates the singleton; later updates mutate the existing one in
			// place.
			var frontCorporatedProperties = Services.FrontEntities.TryGetSingleton<FrontCorporatedProperties>() ?? new FrontCorporatedProperties();
			// Snapshot taken before any field is overwritten; comparing against it afterwards is
			// what lets an unchanged update skip the save. Moving it below the assignments would
			// make every update look unchanged.
			var oldCorporateSettings = frontCorporatedProperties.DeepClone(frontCorporatedProperties.Id);

			frontCorporatedProperties.LegalName = props.JurPersonName;
			frontCorporatedProperties.LegalAddress = props.JurPersonAddress;

			// A null detailed address from the server leaves the previous value in place rather
			// than clearing it, unlike every other field here.
			if (props.JurPersonDetailedAddress != null)
			{
				// A new address object is built on every push that carries one, so whether an
				// identical address counts as a change depends on how LegalAddress implements
				// Equals.
				frontCorporatedProperties.detailedAddress = new LegalAddress(props.JurPersonDetailedAddress.ZipCode,
				   props.JurPersonDetailedAddress.Country, props.JurPersonDetailedAddress.City, props.JurPersonDetailedAddress.Street,
				   props.JurPersonDetailedAddress.House, props.JurPersonDetailedAddress.Building);
			}

			frontCorporatedProperties.TaxId = props.JurPersonInn;
			frontCorporatedProperties.AccountingReasonCode = props.JurPersonAccountingReasonCode;
			frontCorporatedProperties.RegistrationNumber = props.JurPersonRegistrationNumber;
			frontCorporatedProperties.RegistrationDate = props.JurPersonRegistrationDate;
			frontCorporatedProperties.Leader = props.JurPersonLeader;
			frontCorporatedProperties.Accountant = props.JurPersonAccountant;
			frontCorporatedProperties.BusinessClassificationCode = props.JurPersonBusinessClassificationCode;
			frontCorporatedProperties.EconomicActivityClassificationCode = props.JurPersonEconomicActivityClassificationCode;
			frontCorporatedProperties.Bank = props.JurPersonBank;
			frontCorporatedProperties.SettlementAccount = props.JurPersonSettlementAccount;
			frontCorporatedProperties.Bik = props.JurPersonBik;
			frontCorporatedProperties.CorrespondentAccount = props.JurPersonCorrespondentAccount;
			frontCorporatedProperties.Phone = props.JurPersonPhone;

			frontCorporatedProperties.DepartmentId = props.DepartmentId.GetValueOrFakeDefault();
			frontCorporatedProperties.CompanyName = props.DepartmentName;
			frontCorporatedProperties.DepartmentCode = props.DepartmentCode;
			frontCorporatedProperties.Address = props.DepartmentAddress;
			// A missing VAT accumulator id clears the account to null; otherwise the account is
			// looked up among server entities by id.
			frontCorporatedProperties.ndsAccount = props.DepartmentVatAccumulator != null
				? Services.ServerEntities.Get<Account>(props.DepartmentVatAccumulator.GetValueOrFakeDefault())
				: null;
			// Together with PersonalDataProcessingSettings below, this is what makes
			// IsCorporateSettingsLoaded turn true.
			frontCorporatedProperties.currency = props.Currency;
			frontCorporatedProperties.moneyPrecision = props.MoneyPrecision;

			frontCorporatedProperties.CorporationId = props.CorporationId.GetValueOrFakeDefault();
			
			frontCorporatedProperties.RoundCostForGuests = props.RoundCostForGuests;
			frontCorporatedProperties.RoundPricePerUnitForGuests = props.RoundPricePerUnitForGuests;
			frontCorporatedProperties.PersonalDataProcessingSettings = props.PersonalDataProcessingSettings;
			// The payload's dictionary object is stored as it is, not copied.
			frontCorporatedProperties.CourseCustomNames = props.CourseCustomNames;
			frontCorporatedProperties.AddressShowTypeSettings = props.AddressShowTypeSettings;

			// Save runs only when some compared field differs, so a server push with identical
			// data writes nothing. A field added to this class but left out of Equals would never
			// trigger a save on its own.
			if(!frontCorporatedProperties.Equals(oldCorporateSettings))
			{
				// Save is inherited; it runs after all fields are assigned, so it persists the
				// complete new state.
				frontCorporatedProperties.Save();
			}
		}

		/// <summary>
		/// Null gives false and the same reference gives true before any field is read. Strings
		/// compare by value with ==, and RegistrationDate compares through Nullable.Equals, so two
		/// null dates are equal. CourseCustomNames is equal when both are the same reference or
		/// both are non-null and each pair of one is found in the other. For example, {1:"Soup"}
		/// matches another {1:"Soup"}, but {1:"A"} against {1:"A", 2:"B"} fails the second All
		/// check, and one null side fails outright.
		/// </summary>
		public bool Equals(FrontCorporatedProperties other)
		{
			if(other is null)
			{
				return false;
			}

			if(ReferenceEquals(this, other))
			{
				return true;
			}

			// Currency, personal data and address display settings are compared by value through
			// the nested comparers, so fresh objects with equal contents from each server push do
			// not count as a change.
			return base.Equals(other) && Equals(detailedAddress, other.detailedAddress) && Equals(ndsAccount, other.ndsAccount) &&
				   CurrencyEqualityComparer.Instance.Equals(currency, other.currency) && moneyPrecision == other.moneyPrecision &&
				   LegalName == other.LegalName && LegalAddress == other.LegalAddress && Address == other.Address &&
				   TaxId == other.TaxId && AccountingReasonCode == other.AccountingReasonCode &&
				   RegistrationNumber == other.RegistrationNumber && Nullable.Equals(RegistrationDate, other.RegistrationDate) &&
				   CompanyName == other.CompanyName && DepartmentCode == other.DepartmentCode && Leader == other.Leader &&
				   Accountant == other.Accountant && BusinessClassificationCode == other.BusinessClassificationCode &&
				   EconomicActivityClassificationCode == other.EconomicActivityClassificationCode && Bank == other.Bank &&
				   SettlementAccount == other.SettlementAccount && Bik == other.Bik && CorrespondentAccount == other.CorrespondentAccount &&
				   DepartmentId.Equals(other.DepartmentId) && Phone == other.Phone && CorporationId.Equals(other.CorporationId) &&
				   RoundCostForGuests == other.RoundCostForGuests && RoundPricePerUnitForGuests == other.RoundPricePerUnitForGuests &&
				   PersonalDataProcessingSettingsEqualityComparer.Instance.Equals(PersonalDataProcessingSettings, other.PersonalDataProcessingSettings) &&
				   (ReferenceEquals(CourseCustomNames, other.CourseCustomNames) ||
				    CourseCustomNames != null && other.CourseCustomNames != null &&
				    CourseCustomNames.All(item => other.CourseCustomNames.Contains(item)) &&
				    other.CourseCustomNames.All(item => CourseCustomNames.Contains(item))) &&
				   AddressShowTypeSettingsEqualityComparer.Instance.Equals(AddressShowTypeSettings, other.AddressShowTypeSettings);
		}

		/// <summary>
		/// Compares references first so an object is equal to itself without walking the fields.
		/// </summary>
		public override bool Equals(object obj)
		{
			if(ReferenceEquals(this, obj))
			{
				return true;
			}

			// Any object that is not this type, including null, is unequal.
			return obj is FrontCorporatedProperties other && Equals(other);
		}

		/// <summary>
		/// Worked start: with a base hash of 1 and a null detailed address, the first step gives
		/// 1*397 ^ 0 = 397. A null ndsAccount then gives 397*397 ^ 0 = 157609. Each further field
		/// repeats the same step on the running value.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				// Fields are folded in with multiply-by-397 and XOR; unchecked lets the product
				// wrap instead of throwing on overflow.
				var hashCode = base.GetHashCode();
				hashCode = (hashCode * 397) ^ (detailedAddress?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (ndsAccount?.GetHashCode() ?? 0);
				// Null is checked here because the currency comparer's GetHashCode reads
				// properties of its argument without checking for null.
				hashCode = (hashCode * 397) ^ (currency != null ? CurrencyEqualityComparer.Instance.GetHashCode(currency) : 0);
				hashCode = (hashCode * 397) ^ moneyPrecision;
				hashCode = (hashCode * 397) ^ (LegalName?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (LegalAddress?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (Address?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (TaxId?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (AccountingReasonCode?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (RegistrationNumber?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (CompanyName?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (DepartmentCode?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (Leader?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (Accountant?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (BusinessClassificationCode?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (EconomicActivityClassificationCode?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (Bank?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (SettlementAccount?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (Bik?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (CorrespondentAccount?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ DepartmentId.GetHashCode();
				hashCode = (hashCode * 397) ^ (Phone?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ CorporationId.GetHashCode();
				hashCode = (hashCode * 397) ^ RoundCostForGuests.GetHashCode();
				hashCode = (hashCode * 397) ^ RoundPricePerUnitForGuests.GetHashCode();
				hashCode = (hashCode * 397) ^ (PersonalDataProcessingSettings != null
					? PersonalDataProcessingSettingsEqualityComparer.Instance.GetHashCode(PersonalDataProcessingSettings)
					: 0);
				// This uses the dictionary's own hash rather than its contents, unlike the
				// set-style comparison in Equals.
				hashCode = (hashCode * 397) ^ (CourseCustomNames?.GetHashCode() ?? 0);
				hashCode = (hashCode * 397) ^ (AddressShowTypeSettings != null
					? AddressShowTypeSettingsEqualityComparer.Instance.GetHashCode(AddressShowTypeSettings)
					: 0);
				return hashCode;
			}
		}

		/// <summary>
		/// The private constructor and static Instance make one shared comparer. It covers the ISO
		/// name, display names, display flags, denominations, minimum denomination and code.
		/// </summary>
		public sealed class CurrencyEqualityComparer : IEqualityComparer<Currency>
		{
			CurrencyEqualityComparer() { }
			public static IEqualityComparer<Currency> Instance { get; } = new CurrencyEqualityComparer();

			/// <summary>
			/// Two nulls are equal through ReferenceEquals; exactly one null is unequal.
			/// </summary>
			public bool Equals(Currency x, Currency y)
			{
				if(ReferenceEquals(x, y))
				{
					return true;
				}

				if(x is null || y is null)
				{
					return false;
				}

				// Denominations match when counts are equal and every item of x is found in y, so
				// the order of the list does not matter.
				return Equals(x.IsoName, y.IsoName) && Equals(x.ShortNameForGui, y.ShortNameForGui) && Equals(x.ShortName, y.ShortName) &&
					   Equals(x.CentName, y.CentName) && Equals(x.ShowFractionalPart, y.ShowFractionalPart) &&
					   Equals(x.ShowCurrency, y.ShowCurrency) && Equals(x.ShowCurrencyAfterSum, y.ShowCurrencyAfterSum) &&
					   x.Denominations.Count == y.Denominations.Count &&
					   x.Denominations.All(item => y.Denominations.Contains(item)) && Equals(x.MinimumDenomination, y.MinimumDenomination) &&
					   Equals(x.Code, y.Code);
			}

			/// <summary>
			/// There is no null check, so a null argument fails on the first property access; the
			/// caller in this class tests currency for null first.
			/// </summary>
			public int GetHashCode(Currency obj)
			{
				// Denominations add the list's own hash here, not a hash of its items.
				return ((((((((((obj.IsoName != null ? obj.IsoName.GetHashCode() : 0) * 397 ^
					   (obj.ShortNameForGui != null ? obj.ShortNameForGui.GetHashCode() : 0)) * 397 ^
					   (obj.ShortName != null ? obj.ShortName.GetHashCode() : 0)) * 397 ^
					   (obj.CentName != null ? obj.CentName.GetHashCode() : 0)) * 397 ^ obj.ShowFractionalPart.GetHashCode()) * 397 ^
					   obj.ShowCurrency.GetHashCode()) * 397 ^ obj.ShowCurrencyAfterSum.GetHashCode()) * 397 ^
					   (obj.Denominations != null ? obj.Denominations.GetHashCode() : 0)) * 397 ^
					   obj.MinimumDenomination.GetHashCode()) * 397 ^ (obj.Code != null ? obj.Code.GetHashCode() : 0));
			}
		}

		/// <summary>
		/// Compares two flags, the data transfer type and four integer settings of the personal
		/// data settings, using one shared instance built like the other comparers.
		/// </summary>
		public sealed class PersonalDataProcessingSettingsEqualityComparer : IEqualityComparer<PersonalDataProcessingSettings>
		{
			PersonalDataProcessingSettingsEqualityComparer() { }
			public static IEqualityComparer<PersonalDataProcessingSettings> Instance { get; } = new PersonalDataProcessingSettingsEqualityComparer();

			public bool Equals(PersonalDataProcessingSettings x, PersonalDataProcessingSettings y)
			{
				if(ReferenceEquals(x, y))
				{
					return true;
				}

				if(x is null || y is null)
				{
					return false;
				}

				// The transfer type goes through its own comparer, so a freshly built but equal
				// value from a new payload does not count as a change.
				return x.IsPdpConsentRequired == y.IsPdpConsentRequired &&
					   x.NewCustomersConsentToAllByDefault == y.NewCustomersConsentToAllByDefault &&
					   CustomerDataTransferTypeEqualityComparer.Instance.Equals(x.CustomerDataTransferType, y.CustomerDataTransferType) &&
					   x.ConsentPeriodDays == y.ConsentPeriodDays && x.ProcessingPeriodDays == y.ProcessingPeriodDays &&
					   x.AnonymizePeriodDays == y.AnonymizePeriodDays && x.CustomerUpdateBatchSize == y.CustomerUpdateBatchSize;
			}

			/// <summary>
			/// Nulls are rejected here; callers in this class check for null before hashing.
			/// </summary>
			public int GetHashCode(PersonalDataProcessingSettings obj)
			{
				if(obj is null)
				{
					throw new ArgumentNullException(nameof(obj));
				}

				// Integer settings are XORed in directly. For example, with consent required true
				// (hash 1) and new-customer consent false (hash 0), the first step gives 1*397 ^ 0
				// = 397.
				return (((((obj.IsPdpConsentRequired.GetHashCode() * 397 ^
					   obj.NewCustomersConsentToAllByDefault.GetHashCode()) * 397 ^
					   CustomerDataTransferTypeEqualityComparer.Instance.GetHashCode(obj.CustomerDataTransferType)) * 397 ^
					   obj.ConsentPeriodDays) * 397 ^ obj.ProcessingPeriodDays) * 397 ^ obj.AnonymizePeriodDays) * 397 ^
					   obj.CustomerUpdateBatchSize;
			}
		}

		/// <summary>
		/// Used by the personal data settings comparer so that transfer types compare by content
		/// instead of by reference.
		/// </summary>
		public sealed class CustomerDataTransferTypeEqualityComparer : IEqualityComparer<CustomerDataTransferType>
		{
			CustomerDataTransferTypeEqualityComparer() { }
			public static IEqualityComparer<CustomerDataTransferType> Instance { get; } = new CustomerDataTransferTypeEqualityComparer();

			public bool Equals(CustomerDataTransferType x, CustomerDataTransferType y)
			{
				if(ReferenceEquals(x, y))
				{
					return true;
				}

				if(x is null || y is null)
				{
					return false;
				}

				// Values compare on the raw value and the name resource id only.
				return x._Value == y._Value && x.NameResId == y.NameResId;
			}

			public int GetHashCode(CustomerDataTransferType obj)
			{
				if(obj is null)
				{
					throw new ArgumentNullException(nameof(obj));
				}

				// A null _Value or NameResId contributes 0, so hashing works on partly filled
				// values.
				return (obj._Value != null ? obj._Value.GetHashCode() : 0) * 397 ^ (obj.NameResId != null ? obj.NameResId.GetHashCode() : 0);
			}
		}

		/// <summary>
		/// Uses the same value and resource id scheme as the transfer type comparer, and serves the
		/// address display settings comparer.
		/// </summary>
		public sealed class AddressShowTypeEqualityComparer : IEqualityComparer<AddressShowType>
		{
			AddressShowTypeEqualityComparer() { }
			public static IEqualityComparer<AddressShowType> Instance { get; } = new AddressShowTypeEqualityComparer();

			public bool Equals(AddressShowType x, AddressShowType y)
			{
				if(ReferenceEquals(x, y))
				{
					return true;
				}

				if(x is null || y is null)
				{
					return false;
				}

				// As with the transfer type, only the raw value and the name resource id decide
				// equality.
				return x._Value == y._Value && x.NameResId == y.NameResId;
			}

			public int GetHashCode(AddressShowType obj)
			{
				if(obj is null)
				{
					throw new ArgumentNullException(nameof(obj));
				}

				return (obj._Value != null ? obj._Value.GetHashCode() : 0) * 397 ^ (obj.NameResId != null ? obj.NameResId.GetHashCode() : 0);
			}
		}
		
		/// <summary>
		/// Compares the two format flags and the display type, so settings rebuilt from each push
		/// match when their content is the same.
		/// </summary>
		public sealed class AddressShowTypeSettingsEqualityComparer : IEqualityComparer<AddressShowTypeSettings>
		{
			AddressShowTypeSettingsEqualityComparer() { }
			public static IEqualityComparer<AddressShowTypeSettings> Instance { get; } = new AddressShowTypeSettingsEqualityComparer();

			public bool Equals(AddressShowTypeSettings x, AddressShowTypeSettings y)
			{
				if(ReferenceEquals(x, y))
				{
					return true;
				}

				if(x is null || y is null)
				{
					return false;
				}

				// Display type is compared by value through its own comparer; the two flags
				// compare directly.
				return x.UseNewFormat == y.UseNewFormat
						&& AddressShowTypeEqualityComparer.Instance.Equals(x.AddressShowType, y.AddressShowType)
						&& x.UseLiveSearch == y.UseLiveSearch;
			}

			/// <summary>
			/// The display type's hash comes from its own comparer, which throws on a null display
			/// type; the null check here covers only the settings object.
			/// </summary>
			public int GetHashCode(AddressShowTypeSettings obj)
			{
				if(obj is null)
				{
					throw new ArgumentNullException(nameof(obj));
				}

				// Example: with UseNewFormat true (hash 1) the first factor is 397. It is XORed
				// with the display type hash, multiplied by 397 again, and finally XORed with
				// UseLiveSearch, which adds 1 for true and 0 for false.
				return (((obj.UseNewFormat.GetHashCode() * 397)
						^ AddressShowTypeEqualityComparer.Instance.GetHashCode(obj.AddressShowType)) * 397)
						^ obj.UseLiveSearch.GetHashCode();
			}
		}

		#endregion Работа с сервером
	}
}
