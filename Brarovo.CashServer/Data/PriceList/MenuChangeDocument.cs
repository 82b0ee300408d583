/*
 * Row in the MenuChangeDocuments table, built from a price list document received from RMS. Dates
 * and name are stored as columns. The weekly schedule is held in memory as Intervals and stored as
 * serialized text through IntervalsString, using SimpleCacheItem. The constructor checks every
 * required field before it assigns anything, so a bad document never produces a partly filled
 * object.
 */
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;
using System.Collections.Generic;
using System.Linq;

using RmsMenuChangeDocument = Brarovo.Data.TreeMenuChangeDocumentHeaderDto;
using RmsPeriodSchedule = Brarovo.Data.PeriodScheduleInfo;
using RmsPeriod = Brarovo.Data.PeriodScheduleItem;
using RmsWeekDays = Brarovo.Data.WeekDays;

namespace Brarovo.CashServer.Data.PriceList
{
    [Table(Name = "MenuChangeDocuments")]
    [GenerateAdoNetHelpers]
    public sealed class MenuChangeDocument
    {
        /// <summary>
        /// On SQLite the GUID is stored as TEXT with COLLATE NOCASE, so key comparisons ignore
        /// case. Other databases use a native uniqueidentifier.
        /// </summary>
        [Column(
            CanBeNull = false,
            DbType = "uniqueidentifier",
            IsPrimaryKey = true)]
        [Column(
            CanBeNull = false,
            DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE",
            IsPrimaryKey = true,
            Configuration = "SQLite")]
        public Guid Id { get; set; }

        [Column(
            CanBeNull = false,
            DbType = "nvarchar(4000)")]
        public string Name { get; set; }

        [Column]
        public DateTime DateFrom { get; set; }

        [Column]
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Not a column. Each key is a time interval and each value is the days of the week on
        /// which it applies. Null means the document has no schedule.
        /// </summary>
        public Dictionary<TimeInterval, List<DayOfWeek>> Intervals { get; private set; }

        [Column(
            CanBeNull = true,
            DbType = "ntext")]
        [Column(
            CanBeNull = true,
            DbType = "ntext",
            DataType = DataType.NText,
            Configuration = "SqlCe")]
        public string IntervalsString
        {
            // The dictionary is serialized again on every read, so this getter builds a new string
            // each time it is called.
            get
            {
                return Intervals == null ? null : SimpleCacheItem.Serialize(Intervals);
            }
            set
            {
                // SimpleCacheItem.Deserialize returns null for a null or empty string, which
                // leaves Intervals null.
                Intervals = SimpleCacheItem.Deserialize<Dictionary<TimeInterval, List<DayOfWeek>>>(value);
            }
        }

        public MenuChangeDocument()
        {
        }

        public MenuChangeDocument(RmsMenuChangeDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            if (!document.Id.HasValue)
            {
                throw new ArgumentException("Id of price list document is null.", "document");
            }

            if (!document.DateFrom.HasValue)
            {
                throw new ArgumentException(string.Format("Date from of price list document [{0}] is null.", document.Id), "document");
            }

            if (!document.DateTo.HasValue)
            {
                throw new ArgumentException(string.Format("Date to of price list document [{0}] is null.", document.Id), "document");
            }

            if (document.ShortName == null)
            {
                throw new ArgumentException(string.Format("Short name of price list document [{0}] is null.", document.Id), "document");
            }

            // A schedule that is absent is allowed, but one that is present with zero periods is
            // rejected.
            if (document.Schedule != null && document.Schedule.Periods.Count == 0)
            {
                throw new ArgumentException(string.Format("Schedule of price list document [{0}] is empty.", document.Id), "document");
            }

            Id = document.Id.Value;
            Name = document.ShortName;
            DateFrom = document.DateFrom.Value;
            DateTo = document.DateTo.Value;
            // Each period becomes one key. If two periods yield equal TimeInterval keys,
            // ToDictionary throws ArgumentException.
            Intervals = document.Schedule == null
                ? null
                : document.Schedule.Periods.ToDictionary(
                    period => new TimeInterval(period),
                    period => period.DaysOfWeek.Select(RmsWeekDays.ToDayOfWeek).ToList());
        }
    }
}
