/*
 * Shared base for customer models that carry a discount card. It wraps the entity in a disposable
 * customer model, mirrors the main phone and email into its own Phone and Email, and derives
 * read-only validity and enablement flags. A static dependency tracker recomputes each flag
 * whenever one of its listed sources changes, including properties reached through the Customer
 * path. IsValidInput joins the other validity flags with the customer model's own. A separate path
 * watcher copies the phone being typed into Phone for new customers, and subclasses must supply
 * IsReadOnly.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Phone;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Layout;
using Brarovo.Localization;
using ObjectPath = Brarovo.Framework.Common.ObjectPaths.ObjectPath;

namespace IxteMex.Model
{
	internal abstract class CustomerWithDiscountInfoModel : DisposableModelBase<CustomerWithDiscountInfoModel>, ICustomerWithDiscountInfoModel
	{
		public static readonly DependencyProperty PhoneProperty = Register((CustomerWithDiscountInfoModel o) => o.Phone, string.Empty);
		public static readonly DependencyProperty EmailProperty = Register((CustomerWithDiscountInfoModel o) => o.Email, string.Empty);
		private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsValidInput, false);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsValidPhonePropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsValidPhone);
        public static readonly DependencyProperty IsValidPhoneProperty = IsValidPhonePropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsValidCardNumberPropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsValidCardNumber);
        public static readonly DependencyProperty IsValidCardNumberProperty = IsValidCardNumberPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsValidDiscountOrPriceCategoryPropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsValidDiscountOrPriceCategory);
        public static readonly DependencyProperty IsValidDiscountOrPriceCategoryProperty = IsValidDiscountOrPriceCategoryPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsEnabledDiscountPropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsEnabledDiscount);
        public static readonly DependencyProperty IsEnabledDiscountProperty = IsEnabledDiscountPropertyKey.DependencyProperty;
		private static readonly DependencyPropertyKey IsEnabledPriceCategoryPropertyKey = RegisterReadOnly((CustomerWithDiscountInfoModel o) => o.IsEnabledPriceCategory);
        public static readonly DependencyProperty IsEnabledPriceCategoryProperty = IsEnabledPriceCategoryPropertyKey.DependencyProperty;
		public static readonly DependencyProperty TypeProperty = Register((CustomerWithDiscountInfoModel o) => o.Type);
		public static readonly DependencyProperty PriceCategoryProperty = Register((CustomerWithDiscountInfoModel o) => o.PriceCategory);

		private readonly ICustomerModel customer;

		static CustomerWithDiscountInfoModel()
		{
			// Customer-model properties are reached through this path from the Customer property,
			// so the tracker reacts to changes inside the nested customer model as well as to this
			// model's own properties.
			var customerPath = ObjectPath.Create<CustomerWithDiscountInfoModel>(r => r.Customer);
			// Each AddDependency names the read-only key to write, the function that computes it
			// and the sources that trigger a recompute. IsValidCardNumber and IsValidPhone list
			// each other as sources, and IsValidInput lists three derived flags, so a card or
			// phone change flows through the individual flags into IsValidInput.
			Tracker = new DependenciesTracker<CustomerWithDiscountInfoModel>()
				.AddDependency(IsValidCardNumberPropertyKey, CalculateIsValidCardNumber, customerPath.Combine(CustomerModel.CardNumberProperty),
					customerPath.Combine(CustomerModel.PhoneEditValueProperty), PhoneProperty, IsValidPhoneProperty)
				.AddDependency(IsValidPhonePropertyKey, CalculateIsValidPhone, PhoneProperty,
					customerPath.Combine(CustomerModel.CardNumberProperty), customerPath.Combine(CustomerModel.PhoneEditValueProperty), IsValidCardNumberProperty)
				.AddDependency(IsValidDiscountOrPriceCategoryPropertyKey, CalculateIsValidDiscountOrPriceCategory, customerPath.Combine(CustomerModel.CardNumberProperty),
					TypeProperty, PriceCategoryProperty)
				.AddDependency(IsEnabledDiscountPropertyKey, CalculateIsEnabledDiscount,
					customerPath.Combine(CustomerModel.CardNumberProperty), PriceCategoryProperty)
				.AddDependency(IsEnabledPriceCategoryPropertyKey, CalculateIsEnabledPriceCategory,
					customerPath.Combine(CustomerModel.CardNumberProperty), TypeProperty)
                .AddDependency(IsValidInputPropertyKey,
                    c => c.CalculateIsValidInput(), customerPath.Combine(CustomerModel.IsValidInputProperty),
                    IsValidPhoneProperty, IsValidCardNumberProperty, IsValidDiscountOrPriceCategoryProperty);

			// Watched on its own path instead of through the tracker; its handler writes the
			// writable Phone property rather than computing a read-only flag.
			PathToCustomerPhoneEditValue = customerPath.Combine(CustomerModel.PhoneEditValueProperty);
			PathToCustomerPhoneEditValue.PathDataChanged += OnCustomerPhoneEditValuePropertyChanged;
		}

		/// <summary>
		/// Создаёт модель
		/// </summary>
		/// <param name="customer">Информация о клиенте</param>
        /// <param name="settings">Настройки для работы с ПД</param>
	    /// <exception cref="ArgumentNullException"><paramref name="customer"/> равно <see langword="null"/></exception>
		protected CustomerWithDiscountInfoModel(ICustomerEntity customer, PersonalDataProcessingSettings settings)
		{
			if (customer == null)
			{
				throw new ArgumentNullException("customer");
			}
			// The customer model is built from the entity and the personal-data settings and
			// registered with AddDisposable, so it is released with this model.
			this.customer = AddDisposable(ModelFactory.CreateCustomerModel(customer, settings));

			// If no phone is marked main but phones exist, the first is promoted before Phone is
			// seeded from the main phone; emails get the same treatment.
			if (Customer.MainPhone == null && Customer.Phones.Count > 0)
			{
				Customer.Phones[0].IsMain = true;
			}
			if (Customer.MainEmail == null && Customer.Emails.Count > 0)
			{
				Customer.Emails[0].IsMain = true;
			}

			if (Customer.MainPhone != null)
			{
				Phone = Customer.MainPhone.Number;
			}
			if (Customer.MainEmail != null)
			{
				Email = Customer.MainEmail.Email;
			}

			// Tracking starts only after Phone and Email hold their initial values from the
			// customer.
			StartTracking(Tracker);
			StartTracking(PathToCustomerPhoneEditValue);
		}

		public ICustomerModel Customer
		{
			get { return customer; }
		}

		public string CityPhoneCode
		{
			get { return Customer.CityPhoneCode; }
		}

		/// <summary>
		/// A price category can be picked only when the card number passes CheckCardTrack and no
		/// discount type is chosen. CalculateIsEnabledDiscount mirrors this with PriceCategory, so
		/// choosing one disables the other.
		/// </summary>
		private static bool CalculateIsEnabledPriceCategory(CustomerWithDiscountInfoModel customerEditModel)
		{
			return CheckCardTrack(customerEditModel.Customer.CardNumber) && customerEditModel.Type == null;
		}

		private static bool CalculateIsEnabledDiscount(CustomerWithDiscountInfoModel customerEditModel)
		{
			return CheckCardTrack(customerEditModel.Customer.CardNumber) && customerEditModel.PriceCategory == null;
		}

		/// <summary>
		/// False only when the card number is non-blank, passes CheckCardTrack, GetCardInfo returns
		/// a non-null result, and neither Type nor PriceCategory is set. The blank check comes
		/// first, so GetCardInfo is never called with a blank number.
		/// </summary>
		private static bool CalculateIsValidDiscountOrPriceCategory(CustomerWithDiscountInfoModel customerEditModel)
		{
			return string.IsNullOrWhiteSpace(customerEditModel.Customer.CardNumber) || !CheckCardTrack(customerEditModel.Customer.CardNumber)
				|| Services.Discounts.GetCardInfo(customerEditModel.Customer.CardNumber) == null || customerEditModel.Type != null || customerEditModel.PriceCategory != null;
		}

		/// <summary>
		/// A customer needs a card number or a phone, so with both blank this returns false at
		/// once. Otherwise Phone and the customer model's PhoneEditValue must each be empty or
		/// match PhoneUtils. For example, card "123" with empty Phone and empty edit value gives
		/// true.
		/// </summary>
		private static bool CalculateIsValidPhone(CustomerWithDiscountInfoModel customerEditModel)
		{
			if (string.IsNullOrWhiteSpace(customerEditModel.Customer.CardNumber) && Services.Deliveries.IsEmptyCustomerPhone(customerEditModel.Phone))
			{
				return false;
			}
			return (Services.Deliveries.IsEmptyCustomerPhone(customerEditModel.Phone) || PhoneUtils.IsMatch(customerEditModel.Phone))// Если телефон есть, он должен быть валиден
				&& (Services.Deliveries.IsEmptyCustomerPhone(customerEditModel.Customer.PhoneEditValue) || PhoneUtils.IsMatch(customerEditModel.Customer.PhoneEditValue)); // Если идёт вноль ввод телефона, он мог быть не полностью введён, так исправляем ошибочно проставленную галочку isValidInput
		}

		/// <summary>
		/// True when the card number is blank or passes CheckCardTrack, and either the card or
		/// Phone is filled in. A blank card with an empty Phone fails here too, so this flag and
		/// IsValidPhone both drop to false when the customer has neither.
		/// </summary>
		private static bool CalculateIsValidCardNumber(CustomerWithDiscountInfoModel customerEditModel)
		{
			return (CheckCardTrack(customerEditModel.Customer.CardNumber) || string.IsNullOrWhiteSpace(customerEditModel.Customer.CardNumber))
				&& (!string.IsNullOrWhiteSpace(customerEditModel.Customer.CardNumber) || !Services.Deliveries.IsEmptyCustomerPhone(customerEditModel.Phone));
		}

		private static bool CheckCardTrack(string cardNumber)
		{
			return CardUtils.AnySymbolsRegex.IsMatch(cardNumber);
		}

		/// <summary>
		/// The handler is static and shared by all instances, so the changed object arrives as
		/// dependencyObject and is cast back. Only a new customer gets Phone overwritten with the
		/// edit value; an existing customer keeps the Phone taken from its main phone.
		/// </summary>
		private static void OnCustomerPhoneEditValuePropertyChanged(ObjectPath.Path path, DependencyObject dependencyObject)
		{
			var customer = (CustomerWithDiscountInfoModel)dependencyObject;
			if (customer.Customer.IsNew)
			{
				customer.Phone = customer.Customer.PhoneEditValue;
			}
		}

	    /// <summary>
	    /// Joins the three local validity flags with the customer model's own IsValidInput; the
	    /// tracker calls it whenever any of these four changes.
	    /// </summary>
	    private bool CalculateIsValidInput()
	    {
	        return IsValidPhone && IsValidCardNumber && IsValidDiscountOrPriceCategory && Customer.IsValidInput;
	    }

	    public string Phone
	    {
	        get { return (string) GetValue(PhoneProperty); }
	        set { SetValue(PhoneProperty, value); }
	    }

	    public string Email
	    {
	        get { return (string) GetValue(EmailProperty); }
	        set { SetValue(EmailProperty, value); }
	    }

	    public bool IsValidInput
	    {
	        get { return (bool) GetValue(IsValidInputProperty); }
	    }

	    public bool IsValidPhone
	    {
	        get { return (bool) GetValue(IsValidPhoneProperty); }
	    }

	    public bool IsValidCardNumber
	    {
	        get { return (bool) GetValue(IsValidCardNumberProperty); }
	    }

	    public bool IsValidDiscountOrPriceCategory
	    {
	        get { return (bool) GetValue(IsValidDiscountOrPriceCategoryProperty); }
	    }

	    public bool IsEnabledDiscount
	    {
	        get { return (bool) GetValue(IsEnabledDiscountProperty); }
	    }

	    public bool IsEnabledPriceCategory
	    {
	        get { return (bool) GetValue(IsEnabledPriceCategoryProperty); }
	    }

	    public ICardDiscountType Type
	    {
	        get { return (ICardDiscountType) GetValue(TypeProperty); }
	        set { SetValue(TypeProperty, value); }
	    }

	    public IClientPriceCategory PriceCategory
	    {
	        get { return (IClientPriceCategory) GetValue(PriceCategoryProperty); }
	        set { SetValue(PriceCategoryProperty, value); }
	    }

	    private static readonly DependenciesTracker<CustomerWithDiscountInfoModel> Tracker;
        
		private static readonly ObjectPath.Path PathToCustomerPhoneEditValue;

	    public abstract bool IsReadOnly { get; }
	}
}
