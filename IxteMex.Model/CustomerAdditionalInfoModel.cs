/*
 * Holds a customer's extra details as dependency properties for UI binding: contact emails,
 * birthdate, gender, notification opt-ins, and personal-data consent with its dates. A static
 * dependency tracker recomputes two read-only values. Status comes from the consent flag, the four
 * consent and processing dates, the server-side status and the settings. CanEditNotifications
 * comes from the consent flag alone. Changing the consent flag also runs a change callback that
 * rewrites the dates and switches off some notifications, and those writes feed back into the
 * tracker. The constructor fills the email list, server status and settings before tracking
 * starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.CashServer.Services.Data;
using Gender = Brarovo.CashServer.Services.Data.Gender;
using PersonalDataStatus = Brarovo.CashServer.Services.Data.PersonalDataStatus;

namespace IxteMex.Model
{
    [UsedImplicitly]
    internal sealed class CustomerAdditionalInfoModel
        : DisposableModelBase<CustomerAdditionalInfoModel>, ICustomerAdditionalInfoModel
    {
        /// <summary>
        /// One tracker is shared by all instances. It is built once in the static constructor and
        /// attached to each instance by StartTracking.
        /// </summary>
        private static readonly DependenciesTracker<CustomerAdditionalInfoModel> Tracker;

        /// <summary>
        /// Контактный адрес электронной почты посетителя.
        /// </summary>
        public static readonly DependencyProperty EmailEditValueProperty = Register<string>(o => o.EmailEditValue);

        /// <summary>
        /// Контактный адрес электронной почты посетителя.
        /// </summary>
        public static readonly DependencyProperty EmailProperty = Register<string>(o => o.Email);

        public static readonly DependencyProperty EmailsProperty = Register<ObservableCollectionEx<IEmailModel>>(o => o.Emails);

        public static readonly DependencyProperty BirthdateProperty = Register<DateTime?>(o => o.Birthdate);

        public static readonly DependencyProperty GenderProperty = Register<Gender>(o => o.Gender);

        public static readonly DependencyProperty CreationDateProperty = Register<DateTime?>(o => o.CreationDate);

        public static readonly DependencyProperty LastOrderDateProperty = Register<DateTime?>(o => o.LastOrderDate);

        public static readonly DependencyProperty ReceivesOrderStatusNotificationsProperty
            = Register<bool>(o => o.ReceivesOrderStatusNotifications);

        public static readonly DependencyProperty ReceivesLoyaltySystemNotificationsProperty
            = Register<bool>(o => o.ReceivesLoyaltySystemNotifications);

        public static readonly DependencyProperty ReceivesPromotionalNotificationsProperty
            = Register<bool>(o => o.ReceivesPromotionalNotifications);

        /// <summary>
        /// This is the only property here registered with a change callback.
        /// PersonalDataConsentChanged_UpdateCache forwards each change to
        /// PersonalDataConsentPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PersonalDataConsentProperty = Register<bool?>(o => o.PersonalDataConsent, PersonalDataConsentChanged_UpdateCache);

        public static readonly DependencyProperty ConsentDateFromProperty = Register<DateTime?>(o => o.ConsentDateFrom);

        public static readonly DependencyProperty ConsentDateToProperty = Register<DateTime?>(o => o.ConsentDateTo);

        public static readonly DependencyProperty ProcessingDateFromProperty = Register<DateTime?>(o => o.ProcessingDateFrom);

        public static readonly DependencyProperty ProcessingDateToProperty = Register<DateTime?>(o => o.ProcessingDateTo);

        /// <summary>
        /// Only the holder of this key, here the tracker, can write Status.
        /// </summary>
        private static readonly DependencyPropertyKey StatusPropertyKey = RegisterReadOnly<PersonalDataConsent>(o => o.Status);

        public static readonly DependencyProperty StatusProperty = StatusPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CanEditNotificationsPropertyKey = RegisterReadOnly<bool>(o => o.CanEditNotifications);

        public static readonly DependencyProperty CanEditNotificationsProperty = CanEditNotificationsPropertyKey.DependencyProperty;

        static CustomerAdditionalInfoModel()
        {
            // Status is recalculated when the consent flag or any of the four date properties
            // changes. CanEditNotifications is recalculated only when the consent flag changes. No
            // other property feeds either value.
            Tracker = new DependenciesTracker<CustomerAdditionalInfoModel>()
                .AddDependency(StatusPropertyKey, c => c.CalcPersonalDataConsent(),
                               PersonalDataConsentProperty, ConsentDateFromProperty, ConsentDateToProperty, ProcessingDateFromProperty, ProcessingDateToProperty)
                .AddDependency(CanEditNotificationsPropertyKey, c => c.CalcCanEditNotifications(),
                               PersonalDataConsentProperty);
        }

        /// <summary>
        /// This is the status received at construction. CalcPersonalDataConsent converts it with
        /// ToServerStatus on every recalculation.
        /// </summary>
        private PersonalDataStatus PersonalDataStatus { get; }

        public PersonalDataProcessingSettings Settings { get; }

        public bool CanEditConsent { get; }

        public CustomerAdditionalInfoModel(ICollection<IEmailModel> emails,
                                           PersonalDataStatus personalDataStatus,
                                           bool canEditConsent,
                                           PersonalDataProcessingSettings settings)
        {
            Emails = new ObservableCollectionEx<IEmailModel>(emails);
            // The first email flagged IsMain becomes Email. If no email is flagged, Email is left
            // unset.
            var mainEmail = emails.FirstOrDefault(e => e.IsMain);
            if (mainEmail != null)
            {
                Email = mainEmail.Email;
            }
            // Both values are assigned before StartTracking, so they are in place for the
            // calculations the tracker runs, which read Settings and PersonalDataStatus.
            PersonalDataStatus = personalDataStatus;
            Settings = settings;
            StartTracking(Tracker);
            CanEditConsent = canEditConsent;
        }

        /// <summary>
        /// Обновление зависимых полей при ручном изменении состояния согласия
        /// </summary>
        private void PersonalDataConsentPropertyChanged(DpChangedEventArgs<bool?> e)
        {
            // An assignment that repeats the same value must never restamp the consent window or
            // clear the notifications.
            if (e.OldValue == e.NewValue)
            {
                return;
            }

            var dtNow = DateTime.Today;

            // The switch reads the property's current value, which is the new one. A null value
            // matches neither case, so every field stays as it was.
            switch (PersonalDataConsent)
            {
                case true:
                    // Granting consent opens a window starting today. With ConsentPeriodDays of
                    // 365, consent given today lasts until the same date 365 days later. The
                    // processing dates are cleared.
                    ConsentDateFrom = dtNow;
                    ConsentDateTo = dtNow.AddDays(Settings.ConsentPeriodDays);
                    ProcessingDateFrom = null;
                    ProcessingDateTo = null;
                    break;

                case false:
                    // Withdrawing consent turns off loyalty and promotional notifications and
                    // clears the consent window. Order-status notifications and the processing
                    // dates are left as they were.
                    ReceivesLoyaltySystemNotifications = false;
                    ReceivesPromotionalNotifications = false;
                    ConsentDateFrom = null;
                    ConsentDateTo = null;
                    break;
            }
        }

        /// <summary>
        /// Вычисление состояния согласия на обработку ПД
        /// </summary>
        [Pure]
        private PersonalDataConsent CalcPersonalDataConsent()
        {
            // Passes the requirement flag, today's date, the converted server status and the five
            // consent fields to DetermineConsentStatus. DateTime.Today is not among the tracked
            // inputs, so the result is refreshed only when one of the listed properties changes.
            return PersonalDataConsentExtension.DetermineConsentStatus(Settings.IsPdpConsentRequired,
                                                                      DateTime.Today,
                                                                      PersonalDataStatus.ToServerStatus(),
                                                                      PersonalDataConsent,
                                                                      ConsentDateFrom,
                                                                      ConsentDateTo,
                                                                      ProcessingDateFrom,
                                                                      ProcessingDateTo);
        }

        /// <summary>
        /// Возможность редактирования уведомлений
        /// </summary>
        private bool CalcCanEditNotifications()
        {
            // Consent decides the result only when it is required and has an answer. Required with
            // false gives false, required with null gives true, and not required gives true.
            if (Settings.IsPdpConsentRequired &&
                PersonalDataConsent.HasValue)
            {
                return PersonalDataConsent.Value;
            }

            return true;
        }

        /// <summary>
        /// This static method has the signature the Register callback expects. It receives the
        /// instance and delegates to its handler.
        /// </summary>
        private static void PersonalDataConsentChanged_UpdateCache(
            CustomerAdditionalInfoModel self,
            DpChangedEventArgs<bool?> e)
        {
            self.PersonalDataConsentPropertyChanged(e);
        }

        #region ICustomerAdditionalInfoModel Members

        public string EmailEditValue
        {
            get { return (string)GetValue(EmailEditValueProperty); }
            set { SetValue(EmailEditValueProperty, value); }
        }

        public string Email
        {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        public ObservableCollectionEx<IEmailModel> Emails
        {
            get { return (ObservableCollectionEx<IEmailModel>)GetValue(EmailsProperty); }
            set { SetValue(EmailsProperty, value); }
        }

        public DateTime? Birthdate
        {
            get => (DateTime?)GetValue(BirthdateProperty);
            set => SetValue(BirthdateProperty, value);
        }

        public Gender Gender
        {
            get => (Gender)GetValue(GenderProperty);
            set => SetValue(GenderProperty, value);
        }

        public DateTime? CreationDate
        {
            get => (DateTime?)GetValue(CreationDateProperty);
            set => SetValue(CreationDateProperty, value);
        }

        public DateTime? LastOrderDate
        {
            get => (DateTime?)GetValue(LastOrderDateProperty);
            set => SetValue(LastOrderDateProperty, value);
        }

        public bool ReceivesOrderStatusNotifications
        {
            get => (bool)GetValue(ReceivesOrderStatusNotificationsProperty);
            set => SetValue(ReceivesOrderStatusNotificationsProperty, value);
        }

        public bool ReceivesLoyaltySystemNotifications
        {
            get => (bool)GetValue(ReceivesLoyaltySystemNotificationsProperty);
            set => SetValue(ReceivesLoyaltySystemNotificationsProperty, value);
        }

        public bool ReceivesPromotionalNotifications
        {
            get => (bool)GetValue(ReceivesPromotionalNotificationsProperty);
            set => SetValue(ReceivesPromotionalNotificationsProperty, value);
        }

        public bool? PersonalDataConsent
        {
            get => (bool?)GetValue(PersonalDataConsentProperty);
            set => SetValue(PersonalDataConsentProperty, value);
        }

        public DateTime? ConsentDateFrom
        {
            get => (DateTime?)GetValue(ConsentDateFromProperty);
            set => SetValue(ConsentDateFromProperty, value);
        }

        public DateTime? ConsentDateTo
        {
            get => (DateTime?)GetValue(ConsentDateToProperty);
            set => SetValue(ConsentDateToProperty, value);
        }

        public DateTime? ProcessingDateFrom
        {
            get => (DateTime?)GetValue(ProcessingDateFromProperty);
            set => SetValue(ProcessingDateFromProperty, value);
        }

        public DateTime? ProcessingDateTo
        {
            get => (DateTime?)GetValue(ProcessingDateToProperty);
            set => SetValue(ProcessingDateToProperty, value);
        }

        /// <summary>
        /// Status and CanEditNotifications have no setters; their values come only from the tracker
        /// through their keys.
        /// </summary>
        public PersonalDataConsent Status => (PersonalDataConsent)GetValue(StatusProperty);

        public bool CanEditNotifications => (bool)GetValue(CanEditNotificationsProperty);

        #endregion
    }}
