using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ValueConverters;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using IxteMex.Common.Utils.DataAnnotations;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using PersonalDataStatus = Brarovo.CashServer.Services.Data.PersonalDataStatus;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {

    /// <summary>
    /// Customer card model for the view and edit screens. It owns the phone, address and email
    /// collections and releases them on Dispose.
    /// </summary>
    public interface ICustomerModel : IEntity, IWithId<Guid>, IDisposable {

        /// <summary>
        /// Each collection is bound directly by the screen, so changes made here show up without a
        /// reload.
        /// </summary>
        [Output, Observable]
        ObservableCollectionEx<IPhoneModel> Phones { get; }

        [Output, Observable]
        ObservableCollectionEx<IAddressModel> Addresses { get; }

        [Output, Observable]
        ObservableCollectionEx<IEmailModel> Emails { get; }

        /// <summary>
        /// The status is turned into a warning indication by PersonalDataStatusToWarnConverter, not
        /// shown as raw text.
        /// </summary>
        [Output(typeof(PersonalDataStatusToWarnConverter)), Observable]
        PersonalDataStatus PersonalDataStatus { get; }

        //Used without change it
        ICustomerEntity BaseCustomer { get; }

        //Used in UI only
        PersonalDataProcessingSettings Settings { get; }

        /// <summary>
        /// When this is false, the consent fields must stay read-only even though they have
        /// setters.
        /// </summary>
        [Output]
        bool CanEditConsent { get; }

        /// <summary>
        /// The address passed in becomes the one exposed by MainAddress.
        /// </summary>
        void SetMainAddress(IAddressModel address);
        /// <summary>
        /// Saving applies the pending edits, while DiscardUnappliedChanges drops them, so call
        /// exactly one of the two once editing ends.
        /// </summary>
        void SaveChanges();
        void DiscardUnappliedChanges();
        /// <summary>
        /// Reloads the model from a fresh entity, for example after the server returns an updated
        /// customer.
        /// </summary>
        void Update(ICustomerEntity entity);
        /// <summary>
        /// Returns the pending edits as a builder, leaving the model itself unchanged.
        /// </summary>
        ICustomerBuilder GetChanges();
        /// <summary>
        /// Carries the pending changes over from another model, so that edits survive a reload of
        /// the underlying entity.
        /// </summary>
        void RebaseChanges(ICustomerModel source);
        /// <summary>
        /// Called with no argument, this marks the model as changed, which is reflected by IsDirty.
        /// </summary>
        void SetDirty(bool isDirty = true);

        // editing(these props are about EditView only)
        [Observable]
        string Name { get; set; }

        [Observable]
        string Surname { get; set; }

        [Observable]
        string Nick { get; set; }

        [Observable]
        string CardNumber { get; set; }

        [Observable]
        string Comment { get; set; }

        [Input]
        IMarketingSource MarketingSource { get; set; }

        // read only info (these props are about EditView only)
        [Output]
        IPhoneModel MainPhone { get; }

        [Output]
        IAddressModel MainAddress { get; }

        [Output]
        IEmailModel MainEmail { get; }

        [Output]
        string CityPhoneCode { get; }

        [Output]
        bool IsNew { get; }

        [Output]
        bool IsDirty { get; }

        [Output]
        bool IsValidName { get; }

        [Output]
        bool IsValidSurname { get; }

        [Output]
        bool IsValidEmail { get; }

        [Output]
        bool IsValidCardNumber { get; }

        [Output]
        bool IsValidComment { get; }

        /// <summary>
        /// Summary flag for the whole form; the save action should be bound to it rather than to
        /// the separate field checks.
        /// </summary>
        [Output]
        bool IsValidInput { get; }

        /// <summary>
        /// Reported separately from IsValidInput, so text that is too long can get its own message.
        /// </summary>
        [Output]
        bool IsValidFieldsLength { get; }

        // helpers
        [Observable]
        string PhoneEditValue { get; set; }

        [Observable]
        string EmailEditValue { get; set; }

        [Observable]
        string NameWithSurnameStringView { get; }

        // settings
        [Output]
        bool CanEditNotifications { get; }

        //--------------------------------------------------------------------------------------------
        //Properties for the field of the counteragent of the customer
        [Input, Observable]
        string CounteragentName { get; set; }

        [Input, Observable]
        string CounteragentCode { get; set; }

        [Input, Observable]
        string CounteragentAccountingReasonCode { get; set; }

        [Input, Observable]
        string CounteragentAddress { get; set; }

        [Input, Observable]
        string CounteragentRecipientCode { get; set; }

        [Input, Observable]
        string CounteragentPublicOrganizationProjectCode { get; set; }

        [Input, Observable]
        string CounteragentPublicOrganizationTenderCode { get; set; }

        [Input, Observable]
        string CounteragentFullAddressPostCode { get; set; }

        [Input, Observable]
        string CounteragentFullAddressCountry { get; set; }

        [Input, Observable]
        string CounteragentFullAddressRegion { get; set; }

        [Input, Observable]
        string CounteragentFullAddressCity { get; set; }

        [Input, Observable]
        string CounteragentFullAddressStreet { get; set; }

        [Input, Observable]
        string CounteragentFullAddressHouse { get; set; }

        [Input, Observable]
        string CounteragentFinanciallyResponsiblePerson { get; set; }

        /// <summary>
        /// These checks cover only the counteragent fields and are kept apart from the customer's
        /// own field checks.
        /// </summary>
        [Output]
        bool IsValidCounteragentName { get; }

        [Output]
        bool IsValidCounteragentAddress { get; }

        [Output]
        bool IsValidCounteragentCode { get; }

        [Output]
        bool IsValidCounteragentAccountingReasonCode { get; }
        //--------------------------------------------------------------------------------------------

        [Input, Observable]
        IDiscountCardInfo CardInfo { get; set; }

        /// <summary>
        /// <c>true</c>, если гость в черном списке.
        /// </summary>
        [Input, Observable(typeof(BlackListToVisibilityConverter))]
        bool InBlackList { get; set; }

        /// <summary>
        /// Причина попадания в черный список.
        /// </summary>
        [Input, Observable]
        string BlackListReason { get; set; }

        /// <summary>
        /// Дата основания карты.
        /// </summary>
        [Input, Observable]
        DateTime? DateCreated { get; }

        /// <summary>
        /// Дата последнего заказа. Данное поле может и не заполняться в некоторых случаях.
        /// </summary>
        [Input, Observable]
        DateTime? LastOrderDate { get; set; }

        /// <summary>
        /// Дата рождения. Данное поле может и не заполняться в некоторых случаях.
        /// </summary>
        [Input, Observable]
        DateTime? BirthDate { get; set; }

        /// <summary>
        /// Пол
        /// </summary>
        [Input, Observable]
        Gender Gender { get; set; }

        /// <summary>
        /// Получает уведомления об изменении статуса заказа
        /// </summary>
        [Input, Observable]
        bool ReceivesOrderStatusNotifications { get; set; }

        /// <summary>
        /// Получает уведомления о состоянии и о других новостях программы лояльности
        /// </summary>
        [Input, Observable]
        bool ReceivesLoyaltySystemNotifications { get; set; }

        /// <summary>
        /// Получает уведомления с рекламными предложениями
        /// </summary>
        [Input, Observable]
        bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>
        /// Процессинг персональных данных
        /// </summary>
        [Input, Observable]
        bool? PersonalDataConsent { get; set; }

        /// <summary>
        /// Дата начала процессинга персональных данных
        /// </summary>
        [Input, Observable]
        DateTime? ConsentDateFrom { get; set; }

        /// <summary>
        /// Дата окончания процессинга персональных данных
        /// </summary>
        [Input, Observable]
        DateTime? ConsentDateTo { get; set; }

        /// <summary>
        /// Дата начала обработки персональных данных
        /// </summary>
        [Input, Observable]
        DateTime? ProcessingDateFrom { get; set; }

        /// <summary>
        /// Дата окончания обработки персональных данных
        /// </summary>
        [Input, Observable]
        DateTime? ProcessingDateTo { get; set; }

        /// <summary>
        /// Процессинг персональных данных
        /// </summary>
        [Output]
        PersonalDataConsent Status { get; }
    }

    /// <summary>
    /// Dependency properties exposed so that views can bind to CardNumber and IsDirty by property
    /// identity.
    /// </summary>
    public interface ICustomerModelProperties {

        DependencyProperty CardNumber { get; }
        DependencyProperty IsDirty { get; }
    }
}
