/*
 * Provides one shared placeholder guest for kitchen use. The lazily created Instance carries a
 * random Guid generated when it is built, and equality and hashing compare that id. Because that
 * id is random, it differs between runs and cannot be stored and matched later.
 */
using System;
using Brarovo.CashServer.Cheques.Adapters;

namespace IxteMex.Views.Cheques.Adapters {
    internal sealed class KitchenGuestAdapter : IEquatable<KitchenGuestAdapter>, IGuestAdapter {
        private static KitchenGuestAdapter instance;
        public Guid Id => id;

        private readonly Guid id = Guid.NewGuid();

        private KitchenGuestAdapter() {
            
        }

        /// <summary>
        /// The instance is created on first access and then reused.
        /// </summary>
        internal static KitchenGuestAdapter Instance => instance ?? (instance = new KitchenGuestAdapter());

        public bool Equals(KitchenGuestAdapter other) {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Guid is a value type, so this compares the id values; any two adapters with the same
            // id are equal.
            return Equals(other.id, id);
        }

        public override bool Equals(object obj) {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(KitchenGuestAdapter))
                return false;
            return Equals((KitchenGuestAdapter)obj);
        }

        public override int GetHashCode() {
            return id.GetHashCode();
        }
    }
} 
