using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о компании полученная от поставщика вне поступлений
    /// </summary>
    [ValueObject]
    public sealed class ExternalCompanyInfo
    {
        /// <summary>
        /// Имя компании
        /// </summary>
        public string CompanyName { get; }

        /// <summary>
        /// ИНН
        /// </summary>
        public string TaxId { get; }

        /// <summary>
        /// Фискальный код
        /// </summary>       
        public string FiscalCode { get; }

        /// <summary>
        /// Код получателя
        /// </summary>
        public string RecipientCode { get; }
        /// <summary>
        /// Email
        /// </summary>
        public string Email { get; }

        /// <summary>
        /// Почтовый индекс
        /// </summary>
        public string Postcode { get; }

        /// <summary>
        /// Страна
        /// </summary>
        public string Country { get; }

        /// <summary>
        /// Регион
        /// </summary>
        public string Region { get; }

        /// <summary>
        /// Город
        /// </summary>
        public string City { get; }

        /// <summary>
        /// Улица
        /// </summary>
        public string Street { get; }

        /// <summary>
        /// Дом
        /// </summary>
        public string Building { get; }

        /// <summary>
        /// Фио финансово ответственного лица
        /// </summary>
        public string FinanciallyResponsiblePerson { get; }

        /// <summary>
        /// Any field may be null, since nothing is validated. Use IsEmpty to find out whether
        /// anything was actually filled in.
        /// </summary>
        public ExternalCompanyInfo(string companyName, string taxId, string fiscalCode, string recipientCode, string email, string postcode,
            string country, string region, string city, string street, string building, string financiallyResponsiblePerson)
        {
            this.CompanyName = companyName;
            this.TaxId = taxId;
            this.FiscalCode = fiscalCode;
            this.RecipientCode = recipientCode;
            this.Email = email;
            this.Postcode = postcode;
            this.Country = country;
            this.Region = region;
            this.City = city;
            this.Street = street;
            this.Building = building;
            this.FinanciallyResponsiblePerson = financiallyResponsiblePerson;
        }

        /// <summary>
        /// Все поля информации о компании пустые или состоят из одних пробелов
        /// </summary>
        public bool IsEmpty => new List<string>
        {
            CompanyName,
            TaxId,
            FiscalCode,
            RecipientCode,
            Email,
            Postcode,
            Country,
            Region,
            City,
            Street,
            Building,
            FinanciallyResponsiblePerson}.All(p => p.IsNullOrWhiteSpace());

        /// <summary>
        /// FinanciallyResponsiblePerson is not included in this text, even though IsEmpty checks
        /// it. A null field is rendered as ''.
        /// </summary>
        public override string ToString() =>
            $"{nameof(CompanyName)} = '{CompanyName}', " +
            $"{nameof(TaxId)} = '{TaxId}', " +
            $"{nameof(FiscalCode)} = '{FiscalCode}', " +
            $"{nameof(RecipientCode)} = '{RecipientCode}', " +
            $"{nameof(Email)} = '{Email}', " +
            $"{nameof(Postcode)} = '{Postcode}', " +
            $"{nameof(Country)} = '{Country}', " +
            $"{nameof(Region)} = '{Region}', " +
            $"{nameof(City)} = '{City}', " +
            $"{nameof(Street)} = '{Street}', " +
            $"{nameof(Building)} = '{Building}'";
    }
}
