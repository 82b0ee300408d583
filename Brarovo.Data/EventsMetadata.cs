/*
 * Describe the catalogue of events as a tree of plain metadata. Groups can point to a parent group
 * and hold event types plus attributes common to the group. Each event type lists its mandatory
 * and optional attributes and a severity. Each attribute carries its type, format, summary
 * settings and value type. All three kinds share the id and name kept by the abstract base.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(nameof(EventMetadata))]
    public abstract class EventMetadata
    {
        private string id;
        private string name;

        /// <summary>
        /// Public on an abstract class, so only derived constructors can reach it; it leaves id and
        /// name null.
        /// </summary>
        public EventMetadata()
        {
        }

        protected EventMetadata(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public string Id
        {
            get => id;

            set => id = value;
        }

        public string Name
        {
            get => name;

            set => name = value;
        }
    }

    [DataClass(nameof(EventAttributeMetadata))]
    public class EventAttributeMetadata : EventMetadata
    {
        private string type;
        private string format;
        private string summaryType;
        private string summaryFormat;
        /// <summary>
        /// Stored separately from which EventTypeMetadata list holds this attribute, and nothing
        /// here keeps the two in agreement.
        /// </summary>
        private bool optional;
        private EventValueType valueType;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EventAttributeMetadata()
        {
        }

        public EventAttributeMetadata(string id, string name, string type, string format, string summaryType, string summaryFormat, bool optional, EventValueType valueType) : base(id, name)
        {
            this.type = type;
            this.format = format;
            this.summaryType = summaryType;
            this.summaryFormat = summaryFormat;
            this.optional = optional;
            this.valueType = valueType;
        }

        public string Type
        {
            get => type;

            set => type = value;
        }

        public string Format
        {
            get => format;

            set => format = value;
        }

        public string SummaryType
        {
            get => summaryType;

            set => summaryType = value;
        }

        public string SummaryFormat
        {
            get => summaryFormat;

            set => summaryFormat = value;
        }

        public bool Optional
        {
            get => optional;

            set => optional = value;
        }

        public EventValueType ValueType
        {
            get => valueType;

            set => valueType = value;
        }
    }

    [DataClass(nameof(EventTypeMetadata))]
    public class EventTypeMetadata : EventMetadata
    {
        /// <summary>
        /// A plain int with no range check, so any value passed in is kept.
        /// </summary>
        private int severity;

        /// <summary>
        /// Both attribute lists are created by initializers for every constructor, so they are
        /// never null. The fields are readonly, so callers add attributes to the same lists in
        /// place.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<EventAttributeMetadata> mandatoryAttributes = new List<EventAttributeMetadata>();

        [NotNullField]
        [HasDefaultValue]
        private readonly List<EventAttributeMetadata> optionalAttributes = new List<EventAttributeMetadata>();

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EventTypeMetadata()
        {
        }

        /// <summary>
        /// Sets only id, name and severity; both attribute lists start empty.
        /// </summary>
        public EventTypeMetadata(string id, string name, int severity) : base(id, name)
        {
            this.severity = severity;
        }

        public int Severity
        {
            get => severity;

            set => severity = value;
        }

        public List<EventAttributeMetadata> MandatoryAttributes => mandatoryAttributes;

        public List<EventAttributeMetadata> OptionalAttributes => optionalAttributes;
    }

    [DataClass(nameof(EventGroupMetadata))]
    public class EventGroupMetadata : EventMetadata
    {
        /// <summary>
        /// Links to the enclosing group. The constructor stores whatever is passed, so a null
        /// parent is accepted.
        /// </summary>
        private EventGroupMetadata parent;

        /// <summary>
        /// Event types and common attributes follow the same pattern: always created, never
        /// replaced, and filled through the returned live lists.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<EventTypeMetadata> eventTypes = new List<EventTypeMetadata>();

        [NotNullField]
        [HasDefaultValue]
        private readonly List<EventAttributeMetadata> commonAttributes = new List<EventAttributeMetadata>();

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EventGroupMetadata()
        {
        }

        public EventGroupMetadata(string id, string name, EventGroupMetadata parent) : base(id, name)
        {
            this.parent = parent;
        }

        public EventGroupMetadata Parent
        {
            get => parent;

            set => parent = value;
        }

        public List<EventTypeMetadata> EventTypes => eventTypes;

        public List<EventAttributeMetadata> CommonAttributes => commonAttributes;
    }
}
