using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Common.Core;
using IxteMex.Common.Ui.Core.Collections;
using Brarovo.Framework.Data;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using PersonalDataStatus = Brarovo.CashServer.Services.Data.PersonalDataStatus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Guest with edit tracking: changes stay local until SaveChanges, and IsDirty marks unsaved
    /// edits.
    /// </summary>
    public interface ICustomerModel : IEntity, IWithId<Guid>, IDisposable
    {
        string Name { get; set; }
        string Surname { get; set; }
        string Nick { get; set; }

        ObservableCollectionEx<IPhoneModel> Phones { get; }
        ObservableCollectionEx<IAddressModel> Addresses { get; }
        ObservableCollectionEx<IEmailModel> Emails { get; }

        PersonalDataStatus PersonalDataStatus { get; }

        /// <summary>
        /// The main phone, address and email are chosen from their collections.
        /// </summary>
        IPhoneModel MainPhone { get; }
        IAddressModel MainAddress { get; }
        IEmailModel MainEmail { get; }

        void SetMainAddress(IAddressModel address);

        string CityPhoneCode { get; }

        string CardNumber { get; set; }
        ICustomerEntity BaseCustomer { get; }

        bool IsNew { get; }

        bool IsDirty { get; }

        void SaveChanges();
        void DiscardUnappliedChanges();
        /// <summary>
        /// Replaces the model's data with the given entity.
        /// </summary>
        void Update(ICustomerEntity entity);
        /// <summary>
        /// Returns the pending changes as a builder.
        /// </summary>
        ICustomerBuilder GetChanges();
        /// <summary>
        /// Moves the pending changes onto the data of the source model.
        /// </summary>
        void RebaseChanges(ICustomerModel source);
        void SetDirty(bool isDirty = true);

        bool IsValidName { get; }
        bool IsValidSurname { get; }
        bool IsValidEmail { get; }
        bool IsValidCardNumber { get; }
        bool IsValidComment { get; }
        /// <summary>
        /// IsValidInput combines the field checks.
        /// </summary>
        bool IsValidInput { get; }
        bool IsValidFieldsLength { get; }
        /// <summary>
        /// Text being typed before it becomes a phone or email entry.
        /// </summary>
        string PhoneEditValue { get; set; }
        string EmailEditValue { get; set; }

        string NameWithSurnameStringView { get; }

        /// <summary>
        /// Counterparty fields used when the guest is an organization.
        /// </summary>
        string CounteragentName { get; set; }
        string CounteragentCode { get; set; }
        string CounteragentAccountingReasonCode { get; set; }
        string CounteragentAddress { get; set; }
        string CounteragentRecipientCode { get; set; }
        string CounteragentPublicOrganizationProjectCode { get; set; }
        string CounteragentPublicOrganizationTenderCode { get; set; }
        string CounteragentFullAddressPostCode { get; set; }
        string CounteragentFullAddressCountry { get; set; }
        string CounteragentFullAddressRegion { get; set; }
        string CounteragentFullAddressCity { get; set; }
        string CounteragentFullAddressStreet { get; set; }
        string CounteragentFullAddressHouse { get; set; }

        bool IsValidCounteragentName { get; }
        bool IsValidCounteragentAddress { get; }
        bool IsValidCounteragentCode { get; }
        bool IsValidCounteragentAccountingReasonCode { get; }

        string Comment { get; set; }

        IMarketingSource MarketingSource { get; set; }

        IDiscountCardInfo CardInfo { get; set; }

        bool InBlackList { get; set; }
        string BlackListReason { get; set; }
        DateTime? DateCreated { get; }

        DateTime? LastOrderDate { get; set; }

        /// <summary>Дата рождения.</summary>
        DateTime? BirthDate { get; set; }

        /// <summary>Пол.</summary>
        Gender Gender { get; set; }

        /// <summary>Получает или задает информацию о разрешении на отправку уведомлений по состоянию заказа.</summary>
        bool ReceivesOrderStatusNotifications { get; set; }

        /// <summary>Получает или задает информацию о разрешении на отправку уведомлений по программе лояльности.</summary>
        bool ReceivesLoyaltySystemNotifications { get; set; }

        /// <summary>Получает или задает информацию о разрешении на отправку рекламных уведомлений.</summary>
        bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>Получает или задает информацию о согласии на обработку и хранение тех или иных персональных данных клиента.</summary>
        bool? PersonalDataConsent { get; set; }

        /// <summary>Дата начала действия согласия на обработку персональных данных клиента.</summary>
        DateTime? ConsentDateFrom { get; set; }

        /// <summary>Дата окончания действия согласия на обработку персональных данных клиента.</summary>
        DateTime? ConsentDateTo { get; set; }

        /// <summary>Дата, с которой организация имеет право обрабатывать персональные данные клиента.</summary>
        DateTime? ProcessingDateFrom { get; set; }

        /// <summary>Дата, по которую организация имеет право обрабатывать персональные данные клиента.</summary>
        DateTime? ProcessingDateTo { get; set; }

        /// <summary>Получает статус персональных данных.</summary>
        PersonalDataConsent Status { get; }

        /// <summary>
        /// Consent and notification edits depend on these settings.
        /// </summary>
        PersonalDataProcessingSettings Settings { get; }
        bool CanEditConsent { get; }
        bool CanEditNotifications { get; }
    }

    /// <summary>
    /// WPF dependency properties used to bind CardNumber and IsDirty.
    /// </summary>
    public interface ICustomerModelProperties
    {
        DependencyProperty CardNumber { get; }
        DependencyProperty IsDirty { get; }
    }
}
