/*
 * Defines a kind of penalty or bonus as a root entity with a localizable name, notation and
 * comment, an optional default sum, creation and deletion dates, an optional role and a system
 * flag. The two constructors differ only in whether a sum is given, and both take notation and
 * comment. The setters for those two reject null, while every other property accepts any value.
 * SessionClosePenaltyType derives from this class.
 */
using System;
using NodaTime;
using Brarovo.Common.Annotations;
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;
using Brarovo.Data.Converters;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("PenaltyOrBonusType")]
    public class PenaltyOrBonusType : LocalizableNamePersistedEntity {
        /// <deprecated>Deprecated in Java code</deprecated>
        [HasDefaultValue]
        [Obsolete("Deprecated in Java code")]
        private bool penaltyOrBonus;

        /// <summary>
        /// Both dates are nullable and are set only through their properties. No constructor fills
        /// them, and nothing here compares them.
        /// </summary>
        private DateTime? dateCreated;

        private DateTime? dateDeleted;

        /// <summary>
        /// NotNull fields that the constructors store unchecked, so only the Notation and Comment
        /// setters throw ArgumentNullException on null.
        /// </summary>
        [NotNullField]
        private LocalizableValue notation;

        [NotNullField]
        private LocalizableValue comment;

        /// <summary>
        /// Null when the four-argument constructor is used.
        /// </summary>
        private decimal? sum;
        
        /// <summary>
        /// Optional, and stored as given, including null.
        /// </summary>
        private Role role;

        /// <summary>
        /// Defaults to false, and nothing in this class acts on it.
        /// </summary>
        [HasDefaultValue]
        private bool systemType;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public PenaltyOrBonusType()
        {
        }

        /// <summary>
        /// Passes id and name to LocalizableNamePersistedEntity and keeps notation, comment and
        /// sum. The dates, role and flags stay at their defaults.
        /// </summary>
        public PenaltyOrBonusType(Guid id, LocalizableValue name, LocalizableValue notation, LocalizableValue comment, decimal? sum)
            : base(id, name)
        {
            this.notation = notation;
            this.comment = comment;
            this.sum = sum;
        }

        public PenaltyOrBonusType(Guid id, LocalizableValue name, LocalizableValue notation, LocalizableValue comment)
            : base(id, name)
        {
            this.notation = notation;
            this.comment = comment;
        }

        /// <deprecated>ACHTUNG! Deprecated in Java code.</deprecated>
        [Obsolete("Deprecated in Java code")]
        public bool PenaltyOrBonus {
            get { return penaltyOrBonus; }
            set { penaltyOrBonus = value; }
        }
        
        public DateTime? DateCreated {
            get { return dateCreated; }
            set { dateCreated = value; }
        }
        
        public DateTime? DateDeleted {
            get { return dateDeleted; }
            set { dateDeleted = value; }
        }
        
        public LocalizableValue Notation {
            get { return notation; }
            set {
                if (value == null) {
                            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                        }
                notation = value;
            }
        }
        
        public LocalizableValue Comment {
            get { return comment; }
            set {
                if (value == null) {
                            throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                        }
                comment = value;
            }
        }

        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }
        
        public Role Role {
            get { return role; }
            set { role = value; }
        }
        
        public bool SystemType {
            get { return systemType; }
            set { systemType = value; }
        }
    }
}
