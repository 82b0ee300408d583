using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using PersonalDataStatus = Brarovo.CashServer.Services.Data.PersonalDataStatus;

namespace IxteMex.Model
{
    /// <summary>
    /// The customer card: the fields of the cash server's customer, edited here and written back
    /// through the customer's builder. Every edit of a stored field marks the model dirty.
    /// </summary>
    internal sealed class CustomerModel : DisposableModelBase<CustomerModel>, ICustomerModel
    {
        // Column lengths of the cash server's customer table.
        private const int MaxFieldLength = 255;
        private const int MaxLongFieldLength = 500;
        // The length the e-mail editor allows (CustomerEditHelper.EditEmails).
        private const int MaxEmailLength = 60;

        #region Dependency properties

        public static readonly DependencyProperty NameProperty = RegisterEdited(o => o.Name);
        public static readonly DependencyProperty SurnameProperty = RegisterEdited(o => o.Surname);
        public static readonly DependencyProperty NickProperty = RegisterEdited(o => o.Nick);
        public static readonly DependencyProperty CardNumberProperty = RegisterEdited(o => o.CardNumber);
        public static readonly DependencyProperty CommentProperty = RegisterEdited(o => o.Comment);
        public static readonly DependencyProperty PhoneEditValueProperty = RegisterEdited(o => o.PhoneEditValue);
        public static readonly DependencyProperty EmailEditValueProperty = RegisterEdited(o => o.EmailEditValue);
        public static readonly DependencyProperty BlackListReasonProperty = RegisterEdited(o => o.BlackListReason);

        public static readonly DependencyProperty CounteragentNameProperty = RegisterEdited(o => o.CounteragentName);
        public static readonly DependencyProperty CounteragentCodeProperty = RegisterEdited(o => o.CounteragentCode);
        public static readonly DependencyProperty CounteragentAccountingReasonCodeProperty = RegisterEdited(o => o.CounteragentAccountingReasonCode);
        public static readonly DependencyProperty CounteragentAddressProperty = RegisterEdited(o => o.CounteragentAddress);
        public static readonly DependencyProperty CounteragentRecipientCodeProperty = RegisterEdited(o => o.CounteragentRecipientCode);
        public static readonly DependencyProperty CounteragentPublicOrganizationProjectCodeProperty = RegisterEdited(o => o.CounteragentPublicOrganizationProjectCode);
        public static readonly DependencyProperty CounteragentPublicOrganizationTenderCodeProperty = RegisterEdited(o => o.CounteragentPublicOrganizationTenderCode);
        public static readonly DependencyProperty CounteragentFullAddressPostCodeProperty = RegisterEdited(o => o.CounteragentFullAddressPostCode);
        public static readonly DependencyProperty CounteragentFullAddressCountryProperty = RegisterEdited(o => o.CounteragentFullAddressCountry);
        public static readonly DependencyProperty CounteragentFullAddressRegionProperty = RegisterEdited(o => o.CounteragentFullAddressRegion);
        public static readonly DependencyProperty CounteragentFullAddressCityProperty = RegisterEdited(o => o.CounteragentFullAddressCity);
        public static readonly DependencyProperty CounteragentFullAddressStreetProperty = RegisterEdited(o => o.CounteragentFullAddressStreet);
        public static readonly DependencyProperty CounteragentFullAddressHouseProperty = RegisterEdited(o => o.CounteragentFullAddressHouse);
        public static readonly DependencyProperty CounteragentFinanciallyResponsiblePersonProperty = RegisterEdited(o => o.CounteragentFinanciallyResponsiblePerson);

        public static readonly DependencyProperty MarketingSourceProperty = Register<IMarketingSource>(o => o.MarketingSource, (o, e) => o.OnEdited());
        public static readonly DependencyProperty InBlackListProperty = Register<bool>(o => o.InBlackList, (o, e) => o.OnEdited());
        public static readonly DependencyProperty LastOrderDateProperty = Register<DateTime?>(o => o.LastOrderDate, (o, e) => o.OnEdited());
        public static readonly DependencyProperty BirthDateProperty = Register<DateTime?>(o => o.BirthDate, (o, e) => o.OnEdited());
        public static readonly DependencyProperty GenderProperty = Register<Gender>(o => o.Gender, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ReceivesOrderStatusNotificationsProperty = Register<bool>(o => o.ReceivesOrderStatusNotifications, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ReceivesLoyaltySystemNotificationsProperty = Register<bool>(o => o.ReceivesLoyaltySystemNotifications, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ReceivesPromotionalNotificationsProperty = Register<bool>(o => o.ReceivesPromotionalNotifications, (o, e) => o.OnEdited());
        public static readonly DependencyProperty PersonalDataConsentProperty = Register<bool?>(o => o.PersonalDataConsent, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ConsentDateFromProperty = Register<DateTime?>(o => o.ConsentDateFrom, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ConsentDateToProperty = Register<DateTime?>(o => o.ConsentDateTo, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ProcessingDateFromProperty = Register<DateTime?>(o => o.ProcessingDateFrom, (o, e) => o.OnEdited());
        public static readonly DependencyProperty ProcessingDateToProperty = Register<DateTime?>(o => o.ProcessingDateTo, (o, e) => o.OnEdited());

        /// <summary>
        /// Found by the controllers from the card number; not a field of the stored customer.
        /// </summary>
        public static readonly DependencyProperty CardInfoProperty = Register<IDiscountCardInfo>(o => o.CardInfo);

        private static readonly DependencyPropertyKey IsDirtyPropertyKey = RegisterReadOnly<bool>(o => o.IsDirty);
        public static readonly DependencyProperty IsDirtyProperty = IsDirtyPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PersonalDataStatusPropertyKey = RegisterReadOnly<PersonalDataStatus>(o => o.PersonalDataStatus);
        public static readonly DependencyProperty PersonalDataStatusProperty = PersonalDataStatusPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey DateCreatedPropertyKey = RegisterReadOnly<DateTime?>(o => o.DateCreated);
        public static readonly DependencyProperty DateCreatedProperty = DateCreatedPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey NameWithSurnameStringViewPropertyKey = RegisterReadOnly<string>(o => o.NameWithSurnameStringView);
        public static readonly DependencyProperty NameWithSurnameStringViewProperty = NameWithSurnameStringViewPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidName);
        public static readonly DependencyProperty IsValidNameProperty = IsValidNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidSurnamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidSurname);
        public static readonly DependencyProperty IsValidSurnameProperty = IsValidSurnamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidEmailPropertyKey = RegisterReadOnly<bool>(o => o.IsValidEmail);
        public static readonly DependencyProperty IsValidEmailProperty = IsValidEmailPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCardNumberPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCardNumber);
        public static readonly DependencyProperty IsValidCardNumberProperty = IsValidCardNumberPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCommentPropertyKey = RegisterReadOnly<bool>(o => o.IsValidComment);
        public static readonly DependencyProperty IsValidCommentProperty = IsValidCommentPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidInputPropertyKey = RegisterReadOnly<bool>(o => o.IsValidInput);
        public static readonly DependencyProperty IsValidInputProperty = IsValidInputPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidFieldsLengthPropertyKey = RegisterReadOnly<bool>(o => o.IsValidFieldsLength);
        public static readonly DependencyProperty IsValidFieldsLengthProperty = IsValidFieldsLengthPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCounteragentNamePropertyKey = RegisterReadOnly<bool>(o => o.IsValidCounteragentName);
        public static readonly DependencyProperty IsValidCounteragentNameProperty = IsValidCounteragentNamePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCounteragentAddressPropertyKey = RegisterReadOnly<bool>(o => o.IsValidCounteragentAddress);
        public static readonly DependencyProperty IsValidCounteragentAddressProperty = IsValidCounteragentAddressPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCounteragentCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidCounteragentCode);
        public static readonly DependencyProperty IsValidCounteragentCodeProperty = IsValidCounteragentCodePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey IsValidCounteragentAccountingReasonCodePropertyKey = RegisterReadOnly<bool>(o => o.IsValidCounteragentAccountingReasonCode);
        public static readonly DependencyProperty IsValidCounteragentAccountingReasonCodeProperty = IsValidCounteragentAccountingReasonCodePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanEditNotificationsPropertyKey = RegisterReadOnly<bool>(o => o.CanEditNotifications);
        public static readonly DependencyProperty CanEditNotificationsProperty = CanEditNotificationsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey StatusPropertyKey = RegisterReadOnly<PersonalDataConsent>(o => o.Status);
        public static readonly DependencyProperty StatusProperty = StatusPropertyKey.DependencyProperty;

        #endregion

        private static readonly DependenciesTracker<CustomerModel> Tracker = new DependenciesTracker<CustomerModel>()
            .AddDependency(NameWithSurnameStringViewPropertyKey, c => CustomerExtensions.NameSurname(c.Name, c.Surname), NameProperty, SurnameProperty)
            .AddDependency(IsValidNamePropertyKey, c => !c.Name.IsNullOrWhiteSpace(), NameProperty)
            .AddDependency(IsValidSurnamePropertyKey, c => !c.Surname.IsNullOrWhiteSpace(), SurnameProperty)
            .AddDependency(IsValidEmailPropertyKey, c => c.EmailEditValue.NullSafeLength() <= MaxEmailLength, EmailEditValueProperty)
            .AddDependency(IsValidCardNumberPropertyKey,
                           c => c.CardNumber.IsNullOrWhiteSpace() || CardUtils.AnySymbolsRegex.IsMatch(c.CardNumber), CardNumberProperty)
            .AddDependency(IsValidCommentPropertyKey, c => c.Comment.NullSafeLength() <= MaxLongFieldLength, CommentProperty)
            .AddDependency(IsValidInputPropertyKey, c => c.IsValidEmail && c.IsValidCardNumber && c.IsValidComment,
                           IsValidEmailProperty, IsValidCardNumberProperty, IsValidCommentProperty)
            .AddDependency(IsValidFieldsLengthPropertyKey, c => c.CalculateIsValidFieldsLength(),
                           NameProperty, SurnameProperty, NickProperty, CardNumberProperty, CommentProperty, BlackListReasonProperty)
            .AddDependency(IsValidCounteragentNamePropertyKey, c => !c.CounteragentName.IsNullOrWhiteSpace(), CounteragentNameProperty)
            .AddDependency(IsValidCounteragentAddressPropertyKey, c => !c.CounteragentAddress.IsNullOrWhiteSpace(), CounteragentAddressProperty)
            .AddDependency(IsValidCounteragentCodePropertyKey, c => !c.CounteragentCode.IsNullOrWhiteSpace(), CounteragentCodeProperty)
            .AddDependency(IsValidCounteragentAccountingReasonCodePropertyKey,
                           c => c.CounteragentAccountingReasonCode.IsNullOrWhiteSpace() || !c.CounteragentCode.IsNullOrWhiteSpace(),
                           CounteragentAccountingReasonCodeProperty, CounteragentCodeProperty)
            .AddDependency(CanEditNotificationsPropertyKey, c => c.CalculateCanEditNotifications(), PersonalDataConsentProperty)
            .AddDependency(StatusPropertyKey, c => c.CalculateStatus(),
                           PersonalDataStatusProperty, PersonalDataConsentProperty, ConsentDateFromProperty, ConsentDateToProperty,
                           ProcessingDateFromProperty, ProcessingDateToProperty);

        private bool isUpdating;

        public CustomerModel(ICustomerEntity customer, PersonalDataProcessingSettings settings)
        {
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            Settings = settings;
            Phones = new ObservableCollectionEx<IPhoneModel>();
            Addresses = new ObservableCollectionEx<IAddressModel>();
            Emails = new ObservableCollectionEx<IEmailModel>();
            Update(customer);

            // Adding, removing or replacing a phone, address or e-mail is an edit of the customer.
            Phones.CollectionChanged += OnCollectionChanged;
            Addresses.CollectionChanged += OnCollectionChanged;
            Emails.CollectionChanged += OnCollectionChanged;
            StartTracking(Tracker);
        }

        public Guid Id => BaseCustomer.Id;

        public ICustomerEntity BaseCustomer { get; private set; }

        public PersonalDataProcessingSettings Settings { get; }

        public ObservableCollectionEx<IPhoneModel> Phones { get; }

        public ObservableCollectionEx<IAddressModel> Addresses { get; }

        public ObservableCollectionEx<IEmailModel> Emails { get; }

        /// <summary>
        /// A customer the cash server has not stored yet: the server stamps every saved customer.
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// Consent is edited only where the settings require it and the customer's personal data
        /// are not anonymized.
        /// </summary>
        public bool CanEditConsent => Settings.IsPdpConsentRequired && PersonalDataStatus != PersonalDataStatus.Anonymized;

        public IPhoneModel MainPhone => Phones.FirstOrDefault(p => p.IsMain);

        public IAddressModel MainAddress => Addresses.FirstOrDefault(a => a.IsMain);

        public IEmailModel MainEmail => Emails.FirstOrDefault(e => e.IsMain);

        /// <summary>
        /// The phone code of the main address's city; with no street, the code of the only city
        /// when exactly one city with exactly one code exists, otherwise null.
        /// </summary>
        public string CityPhoneCode
        {
            get
            {
                var street = MainAddress?.Street;
                if (street != null)
                {
                    return street.City.PhoneCodes;
                }

                var cities = Services.ServerEntities.GetAllNotDeleted<ICity>().ToList();
                if (cities.Count != 1 || cities[0].PhoneCodes.IsNullOrWhiteSpace() || cities[0].PhoneCodes.Split(';').Length != 1)
                {
                    return null;
                }
                return cities[0].PhoneCodes;
            }
        }

        #region Editing

        public void SetMainAddress(IAddressModel address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            foreach (var item in Addresses)
            {
                item.IsMain = ReferenceEquals(item, address);
            }
            address.IsMain = true;
            SetDirty();
        }

        public void SetDirty(bool isDirty = true)
        {
            SetValue(IsDirtyPropertyKey, isDirty);
        }

        /// <summary>
        /// Writes the edits to the cash server (a new customer is stored even unedited, so that
        /// whatever refers to its id finds it) and reloads the model from the saved customer.
        /// </summary>
        public void SaveChanges()
        {
            if (!IsNew && !IsDirty)
            {
                return;
            }

            var customer = GetChanges().ToCustomer();
            customer.Save();
            Update(customer);
            IsNew = false;
        }

        public void DiscardUnappliedChanges()
        {
            Update(BaseCustomer);
        }

        /// <summary>
        /// Copies every field of the entity into the model; the model is then unchanged.
        /// </summary>
        public void Update(ICustomerEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            isUpdating = true;
            try
            {
                BaseCustomer = entity;
                IsNew = entity.Timestamp == 0;

                Name = entity.Name;
                Surname = entity.Surname;
                Nick = entity.Nick;
                Comment = entity.Comment;
                CardNumber = entity.CardNumber;
                MarketingSource = entity.MarketingSource;
                InBlackList = entity.InBlackList;
                BlackListReason = entity.BlackListReason;
                SetValue(DateCreatedPropertyKey, entity.DateCreated);
                LastOrderDate = entity.LastOrderDate;
                BirthDate = entity.BirthDate;
                Gender = entity.Gender;
                ReceivesOrderStatusNotifications = entity.ReceivesOrderStatusNotifications;
                ReceivesLoyaltySystemNotifications = entity.ReceivesLoyaltySystemNotifications;
                ReceivesPromotionalNotifications = entity.ReceivesPromotionalNotifications;
                PersonalDataConsent = entity.PersonalDataConsent;
                SetValue(PersonalDataStatusPropertyKey, entity.PersonalDataStatus);
                ConsentDateFrom = entity.ConsentDateFrom;
                ConsentDateTo = entity.ConsentDateTo;
                ProcessingDateFrom = entity.ProcessingDateFrom;
                ProcessingDateTo = entity.ProcessingDateTo;

                var counteragent = entity.Counteragent;
                CounteragentName = counteragent?.Name;
                CounteragentCode = counteragent?.Code;
                CounteragentAccountingReasonCode = counteragent?.AccountingReasonCode;
                CounteragentAddress = counteragent?.Address;
                CounteragentRecipientCode = counteragent?.RecipientCode;
                CounteragentPublicOrganizationProjectCode = counteragent?.PublicOrganizationProjectCode;
                CounteragentPublicOrganizationTenderCode = counteragent?.PublicOrganizationTenderCode;
                CounteragentFullAddressPostCode = counteragent?.FullAddressPostCode;
                CounteragentFullAddressCountry = counteragent?.FullAddressCountry;
                CounteragentFullAddressRegion = counteragent?.FullAddressRegion;
                CounteragentFullAddressCity = counteragent?.FullAddressCity;
                CounteragentFullAddressStreet = counteragent?.FullAddressStreet;
                CounteragentFullAddressHouse = counteragent?.FullAddressHouse;
                CounteragentFinanciallyResponsiblePerson = counteragent?.FinanciallyResponsiblePerson;

                Phones.Set(entity.Phones.Select(p => (IPhoneModel)new PhoneModel(p)));
                Emails.Set(entity.Emails.Select(e => (IEmailModel)new EmailModel(e)));
                Addresses.DisposeItemsAndClear();
                Addresses.AddRange(entity.Addresses.Select(a => ModelFactory.GetAddress().Update(a)));

                PhoneEditValue = entity.GetMainPhone()?.Number;
                EmailEditValue = entity.GetMainEmail()?.Value;

                SetDirty(false);
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// The customer's builder with the edits applied. The phone and e-mail being typed
        /// (PhoneEditValue, EmailEditValue) become the main ones, added when not in the lists.
        /// </summary>
        public ICustomerBuilder GetChanges()
        {
            var builder = BaseCustomer.CreateBuilder();
            builder.Name = Name.TrimSafe();
            builder.Surname = Surname.TrimSafe();
            builder.Nick = Nick.TrimSafe();
            builder.Comment = Comment.TrimSafe();
            builder.CardNumber = CardNumber.TrimSafe();
            builder.MarketingSource = MarketingSource;
            builder.InBlackList = InBlackList;
            builder.BlackListReason = BlackListReason.TrimSafe();
            builder.LastOrderDate = LastOrderDate;
            builder.BirthDate = BirthDate;
            builder.Gender = Gender;
            builder.ReceivesOrderStatusNotifications = ReceivesOrderStatusNotifications;
            builder.ReceivesLoyaltySystemNotifications = ReceivesLoyaltySystemNotifications;
            builder.ReceivesPromotionalNotifications = ReceivesPromotionalNotifications;
            builder.PersonalDataConsent = PersonalDataConsent;
            builder.ConsentDateFrom = ConsentDateFrom;
            builder.ConsentDateTo = ConsentDateTo;
            builder.ProcessingDateFrom = ProcessingDateFrom;
            builder.ProcessingDateTo = ProcessingDateTo;
            builder.Counteragent = CreateCounteragent();

            var phones = Phones.Select(p => p.ToPhone()).ToList();
            var mainPhone = PhoneEditValue.TrimSafe();
            if (!mainPhone.IsNullOrEmpty())
            {
                if (phones.All(p => p.Number != mainPhone))
                {
                    phones.Add(new Phone(mainPhone, true));
                }
                phones = phones.Select(p => new Phone(p.Number, p.Number == mainPhone, p.Comment)).ToList();
            }
            builder.SetPhones(phones);

            var emails = Emails.Select(e => e.ToEmail()).ToList();
            var mainEmail = EmailEditValue.TrimSafe();
            if (!mainEmail.IsNullOrEmpty())
            {
                if (emails.All(e => e.Value != mainEmail))
                {
                    emails.Add(new Email(mainEmail, true, null));
                }
                emails = emails.Select(e => new Email(e.Value, e.Value == mainEmail, e.Comment)).ToList();
            }
            builder.SetEmails(emails);

            builder.SetAddresses(Addresses.Select(a => a.ToAddress()));
            return builder;
        }

        /// <summary>
        /// Applies to this model what the source changed against its own customer: the fields it
        /// edited, and the phones, e-mails and addresses it added.
        /// </summary>
        public void RebaseChanges(ICustomerModel source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            if (!source.IsDirty)
            {
                return;
            }

            var origin = source.BaseCustomer;
            if (source.Name != origin.Name) Name = source.Name;
            if (source.Surname != origin.Surname) Surname = source.Surname;
            if (source.Nick != origin.Nick) Nick = source.Nick;
            if (source.Comment != origin.Comment) Comment = source.Comment;
            if (source.CardNumber != origin.CardNumber) CardNumber = source.CardNumber;
            if (source.MarketingSource != origin.MarketingSource) MarketingSource = source.MarketingSource;
            if (source.InBlackList != origin.InBlackList) InBlackList = source.InBlackList;
            if (source.BlackListReason != origin.BlackListReason) BlackListReason = source.BlackListReason;
            if (source.BirthDate != origin.BirthDate) BirthDate = source.BirthDate;
            if (source.Gender != origin.Gender) Gender = source.Gender;
            if (source.ReceivesOrderStatusNotifications != origin.ReceivesOrderStatusNotifications)
                ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            if (source.ReceivesLoyaltySystemNotifications != origin.ReceivesLoyaltySystemNotifications)
                ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            if (source.ReceivesPromotionalNotifications != origin.ReceivesPromotionalNotifications)
                ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            if (source.PersonalDataConsent != origin.PersonalDataConsent) PersonalDataConsent = source.PersonalDataConsent;
            if (source.ConsentDateFrom != origin.ConsentDateFrom) ConsentDateFrom = source.ConsentDateFrom;
            if (source.ConsentDateTo != origin.ConsentDateTo) ConsentDateTo = source.ConsentDateTo;
            if (source.ProcessingDateFrom != origin.ProcessingDateFrom) ProcessingDateFrom = source.ProcessingDateFrom;
            if (source.ProcessingDateTo != origin.ProcessingDateTo) ProcessingDateTo = source.ProcessingDateTo;
            if (source.PhoneEditValue != (origin.GetMainPhone()?.Number ?? string.Empty)) PhoneEditValue = source.PhoneEditValue;
            if (source.EmailEditValue != (origin.GetMainEmail()?.Value ?? string.Empty)) EmailEditValue = source.EmailEditValue;
            if (source.CounteragentName != (origin.Counteragent?.Name ?? string.Empty))
            {
                CopyCounteragent(source);
            }

            foreach (var phone in source.Phones.Where(p => origin.Phones.All(o => o.Number != p.Number) && Phones.All(o => o.Number != p.Number)).ToList())
            {
                Phones.Add(new PhoneModel(phone.ToPhone()));
            }
            foreach (var email in source.Emails.Where(e => origin.Emails.All(o => o.Value != e.Email) && Emails.All(o => o.Email != e.Email)).ToList())
            {
                Emails.Add(new EmailModel(email.ToEmail()));
            }
            var originAddresses = origin.Addresses.Select(a => a.StringView()).ToList();
            foreach (var address in source.Addresses.Where(a => !originAddresses.Contains(a.StringView) && !Addresses.Any(a.FieldsEqualsTo)).ToList())
            {
                Addresses.Add(address.Clone());
            }
            var mainAddress = source.MainAddress == null ? null : Addresses.FirstOrDefault(source.MainAddress.FieldsEqualsTo);
            if (mainAddress != null)
            {
                SetMainAddress(mainAddress);
            }

            SetDirty();
        }

        private void CopyCounteragent(ICustomerModel source)
        {
            CounteragentName = source.CounteragentName;
            CounteragentCode = source.CounteragentCode;
            CounteragentAccountingReasonCode = source.CounteragentAccountingReasonCode;
            CounteragentAddress = source.CounteragentAddress;
            CounteragentRecipientCode = source.CounteragentRecipientCode;
            CounteragentPublicOrganizationProjectCode = source.CounteragentPublicOrganizationProjectCode;
            CounteragentPublicOrganizationTenderCode = source.CounteragentPublicOrganizationTenderCode;
            CounteragentFullAddressPostCode = source.CounteragentFullAddressPostCode;
            CounteragentFullAddressCountry = source.CounteragentFullAddressCountry;
            CounteragentFullAddressRegion = source.CounteragentFullAddressRegion;
            CounteragentFullAddressCity = source.CounteragentFullAddressCity;
            CounteragentFullAddressStreet = source.CounteragentFullAddressStreet;
            CounteragentFullAddressHouse = source.CounteragentFullAddressHouse;
            CounteragentFinanciallyResponsiblePerson = source.CounteragentFinanciallyResponsiblePerson;
        }

        /// <summary>
        /// No counteragent while every counteragent field is empty; otherwise one with the name
        /// (the one field it requires) and the rest as entered.
        /// </summary>
        private Counteragent CreateCounteragent()
        {
            var fields = new[]
            {
                CounteragentName, CounteragentCode, CounteragentAddress, CounteragentAccountingReasonCode, CounteragentRecipientCode,
                CounteragentPublicOrganizationProjectCode, CounteragentPublicOrganizationTenderCode, CounteragentFullAddressPostCode,
                CounteragentFullAddressCountry, CounteragentFullAddressRegion, CounteragentFullAddressCity, CounteragentFullAddressStreet,
                CounteragentFullAddressHouse, CounteragentFinanciallyResponsiblePerson
            }.Select(f => f.TrimSafe().IsNullOrEmpty() ? null : f.Trim()).ToArray();

            if (fields.All(f => f == null))
            {
                return null;
            }
            return new Counteragent(fields[0] ?? string.Empty, fields[1], fields[2], fields[3], fields[4], fields[5], fields[6],
                                    fields[7], fields[8], fields[9], fields[10], fields[11], fields[12], fields[13]);
        }

        private void OnEdited()
        {
            if (!isUpdating)
            {
                SetDirty();
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnEdited();
        }

        #endregion

        #region Calculations

        private bool CalculateIsValidFieldsLength()
        {
            return new[] { Name, Surname, Nick, CardNumber }.All(f => f.NullSafeLength() <= MaxFieldLength)
                   && Comment.NullSafeLength() <= MaxLongFieldLength
                   && BlackListReason.NullSafeLength() <= MaxLongFieldLength;
        }

        /// <summary>
        /// As CustomerAdditionalInfoModel: notifications are locked only when consent is required
        /// and was refused.
        /// </summary>
        private bool CalculateCanEditNotifications()
        {
            if (Settings.IsPdpConsentRequired && PersonalDataConsent.HasValue)
            {
                return PersonalDataConsent.Value;
            }
            return true;
        }

        private PersonalDataConsent CalculateStatus()
        {
            return PersonalDataConsentExtension.DetermineConsentStatus(Settings.IsPdpConsentRequired,
                                                                      DateTime.Today,
                                                                      PersonalDataStatus.ToServerStatus(),
                                                                      PersonalDataConsent,
                                                                      ConsentDateFrom,
                                                                      ConsentDateTo,
                                                                      ProcessingDateFrom,
                                                                      ProcessingDateTo);
        }

        #endregion

        protected override void DisposeCore()
        {
            Phones.CollectionChanged -= OnCollectionChanged;
            Addresses.CollectionChanged -= OnCollectionChanged;
            Emails.CollectionChanged -= OnCollectionChanged;
            Addresses.DisposeItemsAndClear();
            base.DisposeCore();
        }

        private static DependencyProperty RegisterEdited(System.Linq.Expressions.Expression<Func<CustomerModel, string>> expression)
        {
            return Register(expression, string.Empty, (o, e) => o.OnEdited(), EmptyAndNullStringsAreEqualCoerceValueHelper.CoerceString);
        }

        #region Properties

        public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
        public string Surname { get => (string)GetValue(SurnameProperty); set => SetValue(SurnameProperty, value); }
        public string Nick { get => (string)GetValue(NickProperty); set => SetValue(NickProperty, value); }
        public string CardNumber { get => (string)GetValue(CardNumberProperty); set => SetValue(CardNumberProperty, value); }
        public string Comment { get => (string)GetValue(CommentProperty); set => SetValue(CommentProperty, value); }
        public string PhoneEditValue { get => (string)GetValue(PhoneEditValueProperty); set => SetValue(PhoneEditValueProperty, value); }
        public string EmailEditValue { get => (string)GetValue(EmailEditValueProperty); set => SetValue(EmailEditValueProperty, value); }
        public string BlackListReason { get => (string)GetValue(BlackListReasonProperty); set => SetValue(BlackListReasonProperty, value); }

        public string CounteragentName { get => (string)GetValue(CounteragentNameProperty); set => SetValue(CounteragentNameProperty, value); }
        public string CounteragentCode { get => (string)GetValue(CounteragentCodeProperty); set => SetValue(CounteragentCodeProperty, value); }
        public string CounteragentAccountingReasonCode { get => (string)GetValue(CounteragentAccountingReasonCodeProperty); set => SetValue(CounteragentAccountingReasonCodeProperty, value); }
        public string CounteragentAddress { get => (string)GetValue(CounteragentAddressProperty); set => SetValue(CounteragentAddressProperty, value); }
        public string CounteragentRecipientCode { get => (string)GetValue(CounteragentRecipientCodeProperty); set => SetValue(CounteragentRecipientCodeProperty, value); }
        public string CounteragentPublicOrganizationProjectCode { get => (string)GetValue(CounteragentPublicOrganizationProjectCodeProperty); set => SetValue(CounteragentPublicOrganizationProjectCodeProperty, value); }
        public string CounteragentPublicOrganizationTenderCode { get => (string)GetValue(CounteragentPublicOrganizationTenderCodeProperty); set => SetValue(CounteragentPublicOrganizationTenderCodeProperty, value); }
        public string CounteragentFullAddressPostCode { get => (string)GetValue(CounteragentFullAddressPostCodeProperty); set => SetValue(CounteragentFullAddressPostCodeProperty, value); }
        public string CounteragentFullAddressCountry { get => (string)GetValue(CounteragentFullAddressCountryProperty); set => SetValue(CounteragentFullAddressCountryProperty, value); }
        public string CounteragentFullAddressRegion { get => (string)GetValue(CounteragentFullAddressRegionProperty); set => SetValue(CounteragentFullAddressRegionProperty, value); }
        public string CounteragentFullAddressCity { get => (string)GetValue(CounteragentFullAddressCityProperty); set => SetValue(CounteragentFullAddressCityProperty, value); }
        public string CounteragentFullAddressStreet { get => (string)GetValue(CounteragentFullAddressStreetProperty); set => SetValue(CounteragentFullAddressStreetProperty, value); }
        public string CounteragentFullAddressHouse { get => (string)GetValue(CounteragentFullAddressHouseProperty); set => SetValue(CounteragentFullAddressHouseProperty, value); }
        public string CounteragentFinanciallyResponsiblePerson { get => (string)GetValue(CounteragentFinanciallyResponsiblePersonProperty); set => SetValue(CounteragentFinanciallyResponsiblePersonProperty, value); }

        public IMarketingSource MarketingSource { get => (IMarketingSource)GetValue(MarketingSourceProperty); set => SetValue(MarketingSourceProperty, value); }
        public IDiscountCardInfo CardInfo { get => (IDiscountCardInfo)GetValue(CardInfoProperty); set => SetValue(CardInfoProperty, value); }
        public bool InBlackList { get => (bool)GetValue(InBlackListProperty); set => SetValue(InBlackListProperty, value); }
        public DateTime? LastOrderDate { get => (DateTime?)GetValue(LastOrderDateProperty); set => SetValue(LastOrderDateProperty, value); }
        public DateTime? BirthDate { get => (DateTime?)GetValue(BirthDateProperty); set => SetValue(BirthDateProperty, value); }
        public Gender Gender { get => (Gender)GetValue(GenderProperty); set => SetValue(GenderProperty, value); }
        public bool ReceivesOrderStatusNotifications { get => (bool)GetValue(ReceivesOrderStatusNotificationsProperty); set => SetValue(ReceivesOrderStatusNotificationsProperty, value); }
        public bool ReceivesLoyaltySystemNotifications { get => (bool)GetValue(ReceivesLoyaltySystemNotificationsProperty); set => SetValue(ReceivesLoyaltySystemNotificationsProperty, value); }
        public bool ReceivesPromotionalNotifications { get => (bool)GetValue(ReceivesPromotionalNotificationsProperty); set => SetValue(ReceivesPromotionalNotificationsProperty, value); }
        public bool? PersonalDataConsent { get => (bool?)GetValue(PersonalDataConsentProperty); set => SetValue(PersonalDataConsentProperty, value); }
        public DateTime? ConsentDateFrom { get => (DateTime?)GetValue(ConsentDateFromProperty); set => SetValue(ConsentDateFromProperty, value); }
        public DateTime? ConsentDateTo { get => (DateTime?)GetValue(ConsentDateToProperty); set => SetValue(ConsentDateToProperty, value); }
        public DateTime? ProcessingDateFrom { get => (DateTime?)GetValue(ProcessingDateFromProperty); set => SetValue(ProcessingDateFromProperty, value); }
        public DateTime? ProcessingDateTo { get => (DateTime?)GetValue(ProcessingDateToProperty); set => SetValue(ProcessingDateToProperty, value); }

        public bool IsDirty => (bool)GetValue(IsDirtyProperty);
        public PersonalDataStatus PersonalDataStatus => (PersonalDataStatus)GetValue(PersonalDataStatusProperty);
        public DateTime? DateCreated => (DateTime?)GetValue(DateCreatedProperty);
        public string NameWithSurnameStringView => (string)GetValue(NameWithSurnameStringViewProperty);
        public bool IsValidName => (bool)GetValue(IsValidNameProperty);
        public bool IsValidSurname => (bool)GetValue(IsValidSurnameProperty);
        public bool IsValidEmail => (bool)GetValue(IsValidEmailProperty);
        public bool IsValidCardNumber => (bool)GetValue(IsValidCardNumberProperty);
        public bool IsValidComment => (bool)GetValue(IsValidCommentProperty);
        public bool IsValidInput => (bool)GetValue(IsValidInputProperty);
        public bool IsValidFieldsLength => (bool)GetValue(IsValidFieldsLengthProperty);
        public bool IsValidCounteragentName => (bool)GetValue(IsValidCounteragentNameProperty);
        public bool IsValidCounteragentAddress => (bool)GetValue(IsValidCounteragentAddressProperty);
        public bool IsValidCounteragentCode => (bool)GetValue(IsValidCounteragentCodeProperty);
        public bool IsValidCounteragentAccountingReasonCode => (bool)GetValue(IsValidCounteragentAccountingReasonCodeProperty);
        public bool CanEditNotifications => (bool)GetValue(CanEditNotificationsProperty);
        public PersonalDataConsent Status => (PersonalDataConsent)GetValue(StatusProperty);

        #endregion
    }
}
