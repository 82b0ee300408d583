/*
 * Row in the PosAvailabilityChangedEvent table, recording that a CRM ID's availability flag
 * changed to a value at a given time.
 */
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.Data
{
    [Table(Name = "PosAvailabilityChangedEvent")]
    [GenerateAdoNetHelpers]
    public sealed class PosAvailabilityChangedEvent
    {
        public PosAvailabilityChangedEvent()
        {
        }

        /// <summary>
        /// Id is not set here. As an identity column, it gets its value from the database on
        /// insert.
        /// </summary>
        public PosAvailabilityChangedEvent(DateTime dateTime, string crmId, bool value)
        {
            DateTime = dateTime;
            CrmId = crmId;
            Value = value;
        }

        [Column(IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }

        [Column(CanBeNull = false)]
        public DateTime DateTime { get; set; }

        /// <summary>
        /// Two mappings apply: the general one and an SqlCe-specific one that also sets DataType
        /// NText. CrmId is the only nullable column.
        /// </summary>
        [Column(DbType = "ntext", CanBeNull = true)]
        [Column(DbType = "ntext", CanBeNull = true, DataType = DataType.NText, Configuration = "SqlCe")] // MS SQL CE
        public string CrmId { get; set; }

        [Column(CanBeNull = false)]
        public bool Value { get; set; }
    }
}
