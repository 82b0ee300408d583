/*
 * Maps the ReservesTables link table to a LinqToDB row class with generated ADO.NET helpers. Each
 * row pairs a required reserve id, marked IsForeignKey, with a required table id.
 */
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities {
    using System;

    using global::LinqToDB;
    using global::LinqToDB.Data;
    using global::LinqToDB.DataProvider;
    using global::LinqToDB.Mapping;

    [Table("ReservesTables")]
    [GenerateAdoNetHelpers]
    internal sealed class ReservesTablesTableItem {
         [Column(CanBeNull = false), IsForeignKey]
        public Guid ReserveId { get; set; }

        [Column(CanBeNull = false)]
        public Guid TableId { get; set; }
    }
}
