using System;
using System.Diagnostics.CodeAnalysis;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// Every Guid column has a SQLite override to TEXT; add one for any new Guid column, or SQLite
    /// reads and writes it in a different form.
    /// </summary>
    [Table(Name = "Customers")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    internal sealed class CustomerNoGuidToTypeMapping
    {
        /// <summary>
        /// Идентификатор заказчика
        /// </summary>
        [Column(IsPrimaryKey = true), Column(IsPrimaryKey = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid Id { get; set; }

        /// <summary>
        /// Локальная ревизия, присваиваемая при создании или редактировании объекта.
        /// Нельзя редактировать этот атрибут вручную.
        /// Был добавлен для более быстрой выборки, так как выборки по новым объектам и по объектам с обновлением IsDeleted так же используют этот атрибут ревизии.
        /// </summary>
        [Column(CanBeNull = false)]
        public int LocalRevision { get; set; }

        /// <summary>
        /// Время последнего обновления объекта для мастер-ноды.
        /// Нельзя редактировать этот атрибут вручную.
        /// </summary>
        [Column(CanBeNull = false)]
        public long Timestamp { get; set; }

        /// <summary>
        /// Идентификатор последнего обновления объекта для мастер-ноды.
        /// Нельзя редактировать этот атрибут вручную.
        /// </summary>
        [Column(CanBeNull = false), Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid TimestampId { get; set; }

        /// <summary>
        /// Признак удалённого элемента
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Объект известен на RMS
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsKnownToRms { get; set; }

        /// <summary>
        /// Основная информация заказчика
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Name { get; set; }

        /// <summary>
        /// Фамилия заказчика
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Surname { get; set; }

        /// <summary>
        /// Ник
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Nick { get; set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Comment { get; set; }

        /// <summary>
        /// Номер карты
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string CardNumber { get; set; }

        /// <summary>
        /// Привязанный приложением контрагент
        /// </summary>
        [Column(CanBeNull = true, DbType = "uniqueidentifier"), Column(CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? LinkedCounteragent { get; set; }

        /// <summary>
        /// Идентификатор Биза
        /// </summary>
        [Column(CanBeNull = false), Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid BraratroBizId { get; set; }

        /// <summary>
        /// В черном списке ли клиент
        /// </summary>
        [Column(CanBeNull = false)]
        public bool InBlackList { get; set; }

        /// <summary>
        /// Причина нахождения в ЧС
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string BlackListReason { get; set; }

        /// <summary>
        /// Дата создания
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? DateCreated { get; set; }

        /// <summary>
        /// Источник рекламы
        /// </summary>
        [Column(Name = "MarketingSourceId", CanBeNull = true, DbType = "uniqueidentifier"), Column(Name = "MarketingSourceId", CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? MarketingSource { get; set; }

        /// <summary>
        /// Дата последнего заказа
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? LastOrderDate { get; set; }

        /// <summary>
        /// День рождения
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// Пол
        /// </summary>
        [Column]
        public int Gender { get; set; }

        /// <summary>
        /// Получает уведомления для всех заказов
        /// </summary>
        [Column(CanBeNull = false)]
        public bool ReceivesOrderStatusNotifications { get; set; }

        /// <summary>
        /// Получает уведомления по программе лояльности
        /// </summary>
        [Column(CanBeNull = false)]
        public bool ReceivesLoyaltySystemNotifications { get; set; }

        /// <summary>
        /// Получает уведомления по рекламным рассылкам
        /// </summary>
        [Column(CanBeNull = false)]
        public bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>
        /// Согласие на обработку персональных данных
        /// </summary>
        [Column(CanBeNull = true)]
        public bool? PersonalDataConsent { get; set; }

        /// <summary>
        /// Дата с которой выдано согласие на обработку ПД
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? ConsentDateFrom { get; set; }

        /// <summary>
        /// Дата по которую выдано согласие на обработку ПД
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? ConsentDateTo { get; set; }

        /// <summary>
        /// Дата с которой КПБ разрешена клиентом
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? ProcessingDateFrom { get; set; }

        /// <summary>
        /// Дата по которую КПБ разрешена клиентом
        /// </summary>
        [Column(CanBeNull = true)]
        public DateTime? ProcessingDateTo { get; set; }

        /// <summary>
        /// Статус КПБ
        /// </summary>
        [Column(CanBeNull = false)]
        public int PersonalDataStatus { get; set; }
    }
}
