using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities
{
    /// <summary>
    /// Данные о юридическом лице
    /// </summary>
    [Table(Name = "Counteragents")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Counteragent))]
    public sealed class CustomerCounteragent : FrontEntity
    {
        /// <summary>
        /// Id гостя
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid CustomerId { get; set; }
        /// <summary>
        /// Наименование юрлица
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Name { get; set; }
        /// <summary>
        /// Код юрлица
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Code { get; set; }
        /// <summary>
        /// Адрес юрлица
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Address { get; set; }
        /// <summary>
        /// Код основания для бухгалтерии
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string AccountingReasonCode { get; set; }
        /// <summary>
        /// Код получателя бюджетных средств (для бюджетной счет-фактуры)
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string RecipientCode { get; set; }
        /// <summary>
        /// Код заинтересованного государственного органа (для бюджетной счет-фактуры)
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string PublicOrganizationProjectCode { get; set; }
        /// <summary>
        /// Код госзакупки       
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string PublicOrganizationTenderCode { get; set; }
        /// <summary>
        /// Индекс адреса
        /// </summary>
        [Column(DbType = "nvarchar(6)", CanBeNull = true)]
        public string FullAddressPostCode { get; set; }
        /// <summary>
        /// Страна адреса
        /// </summary>
        [Column(DbType = "nvarchar(50)", CanBeNull = true)]
        public string FullAddressCountry { get; set; }
        /// <summary>
        /// Регион адреса
        /// </summary>
        [Column(DbType = "nvarchar(2)", CanBeNull = true)]
        public string FullAddressRegion { get; set; }
        /// <summary>
        /// Город адреса
        /// </summary>
        [Column(DbType = "nvarchar(60)", CanBeNull = true)]
        public string FullAddressCity { get; set; }
        /// <summary>
        /// Улица адреса
        /// </summary>
        [Column(DbType = "nvarchar(100)", CanBeNull = true)]
        public string FullAddressStreet { get; set; }
        /// <summary>
        /// Дом(с корпусом) адреса
        /// </summary>
        [Column(DbType = "nvarchar(50)", CanBeNull = true)]
        public string FullAddressHouse { get; set; }
        /// <summary>
        /// Ответственный за передачу груза
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string FinanciallyResponsiblePerson { get; set; }
    }
}
