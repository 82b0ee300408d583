using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Таблица значений калорийности продуктов по отделам.
    /// </summary>
    [Table(Name = "ProductsFoodValues")]
    [GenerateAdoNetHelpers]
    public sealed class ProductsFoodValuesTableItem
    {
        /// <summary>
        /// Id продукта.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Id размера.
        /// </summary>
        [Column(CanBeNull = true)]
        [Column(CanBeNull = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid? SizeId { get; set; }

        /// <summary>
        /// Калорийность.
        /// </summary>
        [Column(CanBeNull = false, DbType = "numeric(29,4)", Configuration = "SqlCe")]
        [Column(CanBeNull = false, DbType = "numeric(15,4)", Configuration = "SQLite")]
        public decimal Caloricity { get; set; }

        /// <summary>
        /// Список идентификаторов доступных для печати отделов для расчета пищевой ценности блюда.
        /// </summary>
        [Column(CanBeNull = true, DbType = "ntext")]
        [Column(CanBeNull = true, DbType = "ntext", Configuration = "SqlCe", DataType = DataType.NText)]
        public string DepartmentIds { get; set; }
    }
}
