/*
 * Identifies one guest of a delivery order by a Guid with an optional name. Equals and GetHashCode
 * compare only the id, so a guest built with just an id equals one built with the same id and a
 * name.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("DeliveryOrderGuestDto")]
    public class DeliveryOrderGuestDto {

        /// <summary>
        /// Marked Obsolete, so C# callers get a compiler warning. It leaves the id as Guid.Empty
        /// and the name null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DeliveryOrderGuestDto() { }
        public DeliveryOrderGuestDto(Guid id, String name) {
            this.id = id;
            this.name = name;
        }

        public DeliveryOrderGuestDto(Guid id) {
            this.id = id;
        }

        public bool Equals(DeliveryOrderGuestDto other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.id.Equals(this.id);
        }


        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(DeliveryOrderGuestDto)) return false;
            return Equals((DeliveryOrderGuestDto) obj);
        }

        public override int GetHashCode() {
            return id.GetHashCode();
        }

        Guid id;

        /// <summary>
        /// May be null, and the id-only constructor leaves it null; unlike the cancel cause name,
        /// it is never defaulted to an empty string.
        /// </summary>
        [CanBeNull]
        String name;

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
                this.name = value;
            }
        }
    }
}
