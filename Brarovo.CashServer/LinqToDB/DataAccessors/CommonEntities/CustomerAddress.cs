using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities
{
    /// <summary>
    /// Адрес гостя
    /// </summary>
    [Table(Name = "Addresses")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Address))]
    public sealed class CustomerAddress
    {
        /// <summary>
        /// Id гостя
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid CustomerId { get; set; }
        /// <summary>
        /// Первая строка адреса
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line1 { get; set; }
        /// <summary>
        /// Вторая строка адреса
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line2 { get; set; }
        /// <summary>
        /// Номер дома
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string House { get; set; }
        /// <summary>
        /// Номер корпуса
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Building { get; set; }
        /// <summary>
        /// Номер квартиры
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Flat { get; set; }
        /// <summary>
        /// Номер подъезда
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Entrance { get; set; }
        /// <summary>
        /// Номер этажа
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Floor { get; set; }
        /// <summary>
        /// Код домофона
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Doorphone { get; set; }
        /// <summary>
        /// Почтовый индекс
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Index { get; set; }
        /// <summary>
        /// Id адреса во внешней картографии
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string ExternalCartographyId { get; set; }
        /// <summary>
        /// Комментарий
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// Id улицы
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid StreetId { get; set; }
        /// <summary>
        /// Данные региона
        /// </summary>
        [Column(CanBeNull = true, Name = "RegionId", DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IRegion))]
        [Column(CanBeNull = true, Name = "RegionId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public IRegion Region { get; set; }
        /// <summary>
        /// Признак главного адреса
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }
}
