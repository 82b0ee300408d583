/*
 * Store saved filters for an events journal and the time periods those filters can use.
 * EventsJournalPreset is a root entity with a localizable name that records whether it is a system
 * preset, its modification info, a list of event strings, a severity, free-form key/value filters,
 * and a period filter with an optional offset. EventsJournalPresetTimeFilter is an enum-like
 * class: a fixed set of static instances, each holding its string value and whether it takes an
 * offset. Parse maps strings back to those same instances.
 */
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass(nameof(EventsJournalPreset))]
    [RootEntity]
    public class EventsJournalPreset : LocalizableNamePersistedEntity
    {
        private bool system;
        private OperationInfo modifiedInfo;
        private List<String> events;
        private UserEventSeverity eventSeverity;
        private Dictionary<String, String> filters;
        private EventsJournalPresetTimeFilter periodFilter;
        private int? periodFilterOffset;
        private HashSet<DepartmentEntity> departments;

        protected EventsJournalPreset()
        {
        }

        /// <summary>
        /// Sets only the name and the system flag. Events, filters and the period settings stay
        /// null until assigned.
        /// </summary>
        public EventsJournalPreset(Guid id, LocalizableValue name, bool system) : base(id, name)
        {
            this.system = system;
        }

        public bool System
        {
            get => system;

            set => system = value;
        }

        public OperationInfo ModifiedInfo
        {
            get => modifiedInfo;

            set => modifiedInfo = value;
        }

        /// <summary>
        /// Null until assigned; the getter returns the stored list itself.
        /// </summary>
        public List<string> Events
        {
            get => events;

            set => events = value;
        }

        public UserEventSeverity EventSeverity
        {
            get => eventSeverity;

            set => eventSeverity = value;
        }

        public Dictionary<string, string> Filters
        {
            get => filters;

            set => filters = value;
        }

        public EventsJournalPresetTimeFilter PeriodFilter
        {
            get => periodFilter;

            set => periodFilter = value;
        }

        public int? PeriodFilterOffset
        {
            get => periodFilterOffset;

            set => periodFilterOffset = value;
        }
    }

    [DataClass(nameof(EventsJournalPresetTimeFilter))]
    [EnumClass]
    public class EventsJournalPresetTimeFilter
    {
        public static readonly EventsJournalPresetTimeFilter CURRENT_DAY = new EventsJournalPresetTimeFilter("CURRENT_DAY", false);
        public static readonly EventsJournalPresetTimeFilter CURRENT_WEEK = new EventsJournalPresetTimeFilter("CURRENT_WEEK", false);
        public static readonly EventsJournalPresetTimeFilter CURRENT_MONTH = new EventsJournalPresetTimeFilter("CURRENT_MONTH", false);
        public static readonly EventsJournalPresetTimeFilter CURRENT_YEAR = new EventsJournalPresetTimeFilter("CURRENT_YEAR", false);
        public static readonly EventsJournalPresetTimeFilter LAST_DAY = new EventsJournalPresetTimeFilter("LAST_DAY", false);
        public static readonly EventsJournalPresetTimeFilter LAST_WEEK = new EventsJournalPresetTimeFilter("LAST_WEEK", false);
        public static readonly EventsJournalPresetTimeFilter LAST_MONTH = new EventsJournalPresetTimeFilter("LAST_MONTH", false);
        public static readonly EventsJournalPresetTimeFilter OFFSET_MINUTES = new EventsJournalPresetTimeFilter("OFFSET_MINUTES", true);

        private readonly bool offest;
        private readonly String __value;

        /// <summary>
        /// Private, so the eight static fields are the only instances. The class does not override
        /// Equals, so comparisons are by reference, and they still work because Parse returns these
        /// same objects.
        /// </summary>
        private EventsJournalPresetTimeFilter(String __value, bool offest)
        {
            this.__value = __value;
            this.offest = offest;
        }

        /// <summary>
        /// Matches the exact, case-sensitive constant name. Any other string, including null, falls
        /// to default and throws ArgumentException. For example, "LAST_WEEK" returns LAST_WEEK,
        /// while "last_week" throws.
        /// </summary>
        public static EventsJournalPresetTimeFilter Parse(String value)
        {
            switch (value)
            {
                case "CURRENT_DAY":
                {
                    return CURRENT_DAY;
                }
                case "CURRENT_WEEK":
                {
                    return CURRENT_WEEK;
                }
                case "CURRENT_MONTH":
                {
                    return CURRENT_MONTH;
                }
                case "CURRENT_YEAR":
                {
                    return CURRENT_YEAR;
                }
                case "LAST_DAY":
                {
                    return LAST_DAY;
                }
                case "LAST_WEEK":
                {
                    return LAST_WEEK;
                }
                case "LAST_MONTH":
                {
                    return LAST_MONTH;
                }
                case "OFFSET_MINUTES":
                {
                    return OFFSET_MINUTES;
                }
                default:
                throw new ArgumentException("Undefined enum constant:" + value);
            }
        }

        /// <summary>
        /// Builds a new array on each call, so callers may reorder or change it without affecting
        /// later calls.
        /// </summary>
        public static EventsJournalPresetTimeFilter[] VALUES
        {
            get => new[] {CURRENT_DAY, CURRENT_WEEK, CURRENT_MONTH, CURRENT_YEAR, LAST_DAY, LAST_WEEK, LAST_MONTH, OFFSET_MINUTES};
        }

        public String _Value
        {
            get => __value;
        }

        /// <summary>
        /// Returns the same string that Parse accepts, so ToString and Parse round-trip.
        /// </summary>
        public override String ToString()
        {
            return __value;
        }

        /// <summary>
        /// True only for OFFSET_MINUTES; every other filter is built with false.
        /// </summary>
        public bool Offest
        {
            get => offest;
        }
    }
}
