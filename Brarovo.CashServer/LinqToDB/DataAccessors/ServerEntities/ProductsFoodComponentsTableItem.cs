using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Таблица компонентов на составных блюдах.
    /// </summary>
    [Table(Name = "ProductsFoodComponents")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsFoodComponentsTableItem
    {
        /// <summary>
        /// Id составного продукта.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Id размера составного продукта.
        /// </summary>
        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? SizeId { get; set; }

        /// <summary>
        /// Id компонента.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ComponentId { get; set; }

        /// <summary>
        /// Количество.
        /// </summary>
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Приоритет (порядок) в составном блюде.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Priority { get; set; }

        /// <summary>
        /// Список идентификаторов доступных для печати отделов для расчета пищевой ценности блюда.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", Configuration = "SqlCe", DataType = DataType.NText)]
        public string DepartmentIds { get; set; }
    }
}
