// ReSharper disable once CheckNamespace
namespace IxteMex.Api.Extensions
{
    using System;
    using System.Collections.Generic;

    using JetBrains.Annotations;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.CashServer.Services.Extensions;

    /// <summary>
    ///     Расширение для <see cref="IDelivery"/>.
    /// </summary>
    public static class DeliveryExtensions
    {
        /// <summary>
        /// Возвращает постоянного клиента, если в доставке выбран постоянный клиент иначе возвращает анонимного в доставку клиента.
        /// </summary>
        /// <param name="delivery">Доставка заказа.</param>
        [Obsolete("Use in old version api(< V7), because cutomer is required field in delivery.")]
        [CanBeNull]
        public static ICustomerEntity GetNotNullCustomer([NotNull] this IDelivery delivery)
        {
            // Throws on a null delivery. For a registered customer the lookup result is returned,
            // and that result may be null.
            if (delivery == null) {
                throw new ArgumentNullException(nameof(delivery));
            }
            if (!delivery.CustomerId.HasValue)
            {
                // A customer with no registered id gets a throwaway anonymous entity built from
                // the delivery's own fields.
                var phone = new Phone(delivery.Phone, true, null);
                // A null customer name becomes an empty string; a null address yields an empty
                // address list.
                ICustomerEntity customer = new AnonymousCustomer(delivery.CustomerName ?? string.Empty, delivery.Address, phone);
                return customer;
            }
            return ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(delivery.CustomerId.Value);
        }

        #region Nested types

        /// <summary>
        ///     Анонимный клиент.
        /// </summary>
        [Serializable]
        private sealed class AnonymousCustomer : ICustomerEntity
        {
            #region Constructors

            /// <summary>
            /// Holds only name, one optional main address and one phone; every other member returns
            /// a constant.
            /// </summary>
            public AnonymousCustomer(string name, Address address, Phone phone)
            {
                Name = name;
                Addresses = address == null ?
                    new List<Address>() :
                    new List<Address> { address.SetIsMainFlag(true) };
                Phones = new List<Phone> {phone};
            }

            #endregion

            #region ICustomer properties

            /// <summary>
            /// Имя клиента в адресной доставке
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Адреса клиента
            /// </summary>
            public IReadOnlyList<Address> Addresses { get; }

            /// <summary>
            /// Телефоны клиента
            /// </summary>
            public IReadOnlyList<Phone> Phones { get; }

            /// <summary>
            /// Идентификатор клиента в базе данных
            /// </summary>
            public Guid Id => Guid.Empty;

            /// <summary>
            /// Признак удаленности клиента
            /// </summary>
            public bool IsDeleted => true;

            /// <summary>
            /// Фамилия клиента
            /// </summary>
            public string Surname => string.Empty;

            /// <summary>
            /// Ник клиента
            /// </summary>
            public string Nick => string.Empty;

            /// <summary>
            /// Комментарий по клиенту
            /// </summary>
            public string Comment => string.Empty;

            /// <summary>
            /// Номер дисконтной карты клиента
            /// </summary>
            public string CardNumber => null;

            /// <inheritdoc />
            public IReadOnlyList<Email> Emails => new List<Email>();

            /// <summary>
            /// Ссылка на контрагента
            /// </summary>
            public Counteragent Counteragent => throw new NotSupportedException();

            /// <inheritdoc />
            public IMarketingSource MarketingSource => null;

            /// <summary>
            /// Constant members below describe a blank customer that is not blacklisted and has no
            /// consent data.
            /// </summary>
            public bool InBlackList => false;
            public string BlackListReason => string.Empty;
            public Guid BraratroBizId => Guid.Empty;
            public IUser LinkedCounteragent => null;
            /// <summary>
            /// Computed on every read, so two reads can differ.
            /// </summary>
            public DateTime? DateCreated => DateTime.Now;
            public DateTime? LastOrderDate => null;
            public DateTime? BirthDate => null;
            public Gender Gender => Gender.NotSelected;
            public bool ReceivesOrderStatusNotifications => false;
            public bool ReceivesLoyaltySystemNotifications => false;
            public bool ReceivesPromotionalNotifications => false;
            public bool? PersonalDataConsent => null;
            public DateTime? ConsentDateFrom => null;
            public DateTime? ConsentDateTo => null;
            public DateTime? ProcessingDateFrom => null;
            public int LocalRevision => 0;
            public DateTime? ProcessingDateTo => null;

            #endregion

            /// <summary>
            /// Anonymous customers cannot be edited or persisted through a builder.
            /// </summary>
            public ICustomerBuilder CreateBuilder()
            {
                throw new NotSupportedException();
            }

            public PersonalDataStatus PersonalDataStatus => throw new NotSupportedException();

            /// <summary>
            /// Never stored, so it has no timestamp, the back office has never seen it, and like
            /// the builder its revision and timestamp cannot be updated.
            /// </summary>
            public long Timestamp => 0;
            public Guid TimestampId => Guid.Empty;
            public bool IsKnownToRms => false;
            public CommonEntityRevision CommonRevision => new CommonEntityRevision(Timestamp, TimestampId);
            public void UpdateLocalRevision(int revision) => throw new NotSupportedException();
            public void UpdateTimestamp(long timestamp, Guid timestampId) => throw new NotSupportedException();
            public void ResetIsKnownToRmsFlag() => throw new NotSupportedException();
        }
        
        #endregion
    }
}
