using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Организация отправителя/получателя.
    /// </summary>
    public sealed class OrganizationDetailsInfo
    {
        /// <summary>
        /// Counterparty identifier. It is not validated, so an empty Guid is accepted.
        /// </summary>
        public System.Guid CustomerId { get; init; }

        /// <summary>
        /// Имя организации.
        /// </summary>
        public string Name { get; init; }

        /// <summary>
        /// Адрес организации.
        /// </summary>
        public string Address { get; init; }

        /// <summary>
        /// Инекс.
        /// </summary>
        public string FullAddressIndex { get; init; }

        /// <summary>
        /// Страна.
        /// </summary>
        public string FullAddressCountry { get; init; }

        /// <summary>
        /// Область (регион).
        /// </summary>
        public string FullAddressRegion { get; init; }

        /// <summary>
        /// Город.
        /// </summary>
        public string FullAddressCity { get; init; }

        /// <summary>
        /// Улица.
        /// </summary>
        public string FullAddressStreet { get; init; }

        /// <summary>
        /// Дом и квартира.
        /// </summary>
        public string FullAddressHouse { get; init; }

        /// <summary>
        /// Код "1С Предприятия".
        /// </summary>
        public string Code { get; init; }

        /// <summary>
        /// Код причины постановки на учет.
        /// </summary>
        public string AccountingReasonCode { get; init; }

        /// <summary>
        /// Для сериализации.
        /// </summary>
        private OrganizationDetailsInfo() { }

        /// <summary>
        /// Создает реквизиты организации.
        /// </summary>
        /// <param name="customerId">Идентификатор контрагента.</param>
        /// <param name="name">Название организации.</param>
        /// <param name="address">Адрес организации (устарел с ФЗ-54 - есть только для совместимости со старыми чеками (до ФЗ-54)).</param>
        /// <param name="code">Код "1С Предприятия.</param>
        /// <param name="accountingReasonCode">Код причины постановки на учет.</param>
        /// <param name="fullAddressIndex">Индекс.</param>
        /// <param name="fullAddressCountry">Страна.</param>
        /// <param name="fullAddressRegion">Область (регион).</param>
        /// <param name="fullAddressCity">Город.</param>
        /// <param name="fullAddressStreet">Улица.</param>
        /// <param name="fullAddressHouse">Дом и квартира.</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> parameter is null.</exception>
        public OrganizationDetailsInfo(
            Guid customerId,
            string name,
            string address,
            string code,
            string accountingReasonCode,
            string fullAddressIndex,
            string fullAddressCountry,
            string fullAddressRegion,
            string fullAddressCity,
            string fullAddressStreet,
            string fullAddressHouse)
        {
            // Name is the only required field. The address parts and codes may be null, so
            // printers and consumers must handle missing values.
            if (name == null)
                throw new ArgumentNullException("name");

            CustomerId = customerId;
            Name = name;
            Address = address;
            Code = code;
            AccountingReasonCode = accountingReasonCode;
            FullAddressIndex = fullAddressIndex;
            FullAddressCountry = fullAddressCountry;
            FullAddressRegion = fullAddressRegion;
            FullAddressCity = fullAddressCity;
            FullAddressStreet = fullAddressStreet;
            FullAddressHouse = fullAddressHouse;
        }
    }
}
