/*
 * Identifies one delivery cancel cause by a Guid, with a display name that starts empty and that
 * its setter keeps from being null. Equality and hashing use only the id, so two causes with the
 * same Guid but different names are equal.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("DeliveryCancelCauseDto")]
    public class DeliveryCancelCauseDto {
        /// <summary>
        /// Protected, so outside code builds it through the id-only constructor, which leaves the
        /// name as an empty string until Name is set.
        /// </summary>
        protected DeliveryCancelCauseDto() {
        }

        public DeliveryCancelCauseDto(Guid id) {
            this.id = id;
        }

        public bool Equals(DeliveryCancelCauseDto other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.id.Equals(this.id);
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires an exact type match, so a subclass instance never compares equal to this
            // type.
            if (obj.GetType() != typeof(DeliveryCancelCauseDto)) return false;
            return Equals((DeliveryCancelCauseDto) obj);
        }

        public override int GetHashCode() {
            return id.GetHashCode();
        }

        Guid id;

        [NotNullField]
        [HasDefaultValue]
        String name = "";

        public Guid Id {
            get {
                return id;
            }
            set {
                this.id = value;
            }
        }

        public String Name {
            get {
                return name;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.name = value;
            }
        }
    }
}
