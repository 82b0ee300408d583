/*
 * Adapts an order guest to IGuestAdapter, exposing its Id. Equality and hashing go through the
 * wrapped guest object, so two adapters around the same guest are equal. A subclass or other type
 * never equals a GuestAdapter, because Equals(object) requires the exact type.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Cheques.Adapters;

namespace IxteMex.Views.Cheques.Adapters {
    internal sealed class GuestAdapter : IEquatable<GuestAdapter>, IGuestAdapter
    {
        private readonly IBaseOrderGuest guest;

        public Guid Id => guest.Id;

        internal GuestAdapter(IBaseOrderGuest guest) {
            if (guest == null) throw new ArgumentNullException(nameof(guest));
            this.guest = guest;
        }
        public bool Equals(GuestAdapter other) {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // The static object.Equals returns false if either guest is null, and otherwise defers
            // to the guest's own Equals.
            return Equals(other.guest, guest);
        }

        public override bool Equals(object obj) {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(GuestAdapter))
                return false;
            return Equals((GuestAdapter) obj);
        }

        public override int GetHashCode() {
            return guest.GetHashCode();
        }
    }
} 
