/*
 * Describes a kind of schedule as a root entity with a localizable name. It adds a notation, start
 * time, length, unpaid minutes, tariff and tariff type, penalty switch, role, colour, default
 * attendance type, comment and overtime flag. The long constructor sets the start, length, tariff
 * type, penalty switch and role, and the short one sets only the notation. Every other value is
 * filled through its property, and only Notation rejects null.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Common.Enums;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("ScheduleType")]
    public class ScheduleType : LocalizableNamePersistedEntity {
        [NotNullField]
        private LocalizableValue notation;

        private DayTime start;

        /// <summary>
        /// No check ties length and nonPaidMinutes together or keeps either of them positive.
        /// </summary>
        private int length;

        [HasDefaultValue]
        private int nonPaidMinutes;

        /// <summary>
        /// Neither constructor sets the tariff, so it is null until assigned, even when tariffType
        /// is given.
        /// </summary>
        private decimal? tariff;

        private ScheduleTariffType tariffType;

        private bool penaltyEnabled;
        
        private Role role;
        
        /// <summary>
        /// Nullable, and neither constructor sets it.
        /// </summary>
        private int? color;

        private AttendanceType defaultAttendanceType;

        /// <summary>
        /// Starts as an empty string rather than null, but the Comment setter accepts null.
        /// </summary>
        [HasDefaultValue]
        private string comment = "";

        [HasDefaultValue]
        private bool isOvertime;

        /// <summary>
        /// Protected and empty, so notation stays null and comment starts empty.
        /// </summary>
        protected ScheduleType() {}

        public ScheduleType(Guid id, LocalizableValue name, LocalizableValue notation, DayTime start, int length, ScheduleTariffType tariffType, bool penaltyEnabled, Role role) : base(id, name) {
            this.notation = notation;
            this.start = start;
            this.length = length;
            this.tariffType = tariffType;
            this.penaltyEnabled = penaltyEnabled;
            this.role = role;
        }

        public ScheduleType(Guid id, LocalizableValue name, LocalizableValue notation) : base(id, name) {
            this.notation = notation;
        }

        
        /// <summary>
        /// The constructors store notation unchecked, so only this setter throws
        /// ArgumentNullException on null.
        /// </summary>
        public LocalizableValue Notation {
            get { return notation; }
            set {
                if (value == null) {
                            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                        }
                notation = value;
            }
        }
        
        public DayTime Start {
            get { return start; }
            set { start = value; }
        }
        
        public int Length {
            get { return length; }
            set { length = value; }
        }
        
        public int NonPaidMinutes {
            get { return nonPaidMinutes; }
            set { nonPaidMinutes = value; }
        }
        
        public decimal? Tariff {
            get { return tariff; }
            set { tariff = value; }
        }
        
        public ScheduleTariffType TariffType {
            get { return tariffType; }
            set { tariffType = value; }
        }
        
        public bool PenaltyEnabled {
            get { return penaltyEnabled; }
            set { penaltyEnabled = value; }
        }
        
        public Role Role {
            get { return role; }
            set { role = value; }
        }
        
        public string Comment {
            get { return comment; }
            set { comment = value; }
        }
        
        public int? Color {
            get { return color; }
            set { color = value; }
        }

        public AttendanceType DefaultAttendanceType {
            get { return defaultAttendanceType; }
            set { defaultAttendanceType = value; }
        }
        
        public bool IsOvertime {
            get { return isOvertime; }
            set { isOvertime = value; }
        }
    }
}
