/*
 * Describes one line of a delivery order: the product and optional size, amount, unit price and
 * sum, a comment, status, deletion state and method, links to a guest, combo and combo group, an
 * optional waiter, a modifier list and a rank. Amount, price and sum are stored separately and
 * nothing here derives one from the others; amount 2 and price 150 give a sum of 300 only if the
 * caller passes 300. Equality and hashing use only the item's Guid id. Neither constructor sets
 * mainPiece or pricePredefined.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("DeliveryOrderItemDto")]
    public class DeliveryOrderItemDto {

        /// <summary>
        /// Marked Obsolete for C# callers. It leaves product null until the Product setter is used,
        /// mainPiece true and the modifier list empty.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public DeliveryOrderItemDto() {
        }

        /// <summary>
        /// Copies the eighteen arguments into fields without checks, so a null product is stored
        /// here; only the Product setter throws on null.
        /// </summary>
        public DeliveryOrderItemDto(Guid id, Boolean splitted, Nullable<Guid> orderItemsAggregationId, ProductDto product, ProductSizeDto size,
            Decimal amount, Decimal price, Decimal sum, String comment, DeliveryOrderItemStatusDto status, Boolean deleted,
            DeletionMethodDto deletionMethod, Nullable<Guid> guestId, Nullable<Guid> comboId, Nullable<Guid> comboGroupId, Nullable<Guid> waiterId,
            UserDto waiter, Int32 rank) {
            this.id = id;
            this.splitted = splitted;
            this.orderItemsAggregationId = orderItemsAggregationId;
            this.product = product;
            this.size = size;
            this.amount = amount;
            this.price = price;
            this.sum = sum;
            this.comment = comment;
            this.status = status;
            this.deleted = deleted;
            this.deletionMethod = deletionMethod;
            this.guestId = guestId;
            this.comboId = comboId;
            this.comboGroupId = comboGroupId;
            this.waiterId = waiterId;
            this.waiter = waiter;
            this.rank = rank;
        }

        /// <summary>
        /// Short form for the common fields. Splitted and deleted stay false, size, comment,
        /// deletionMethod and waiter stay null, the optional Guid links have no value, and rank is
        /// 0.
        /// </summary>
        public DeliveryOrderItemDto(Guid id, ProductDto product, Decimal amount, Decimal price, Decimal sum,
            DeliveryOrderItemStatusDto status) {
            this.id = id;
            this.product = product;
            this.amount = amount;
            this.price = price;
            this.sum = sum;
            this.status = status;
        }

        /// <summary>
        /// Compares by id only, so two items with the same id but different amounts or statuses
        /// count as equal, and a HashSet keeps just one of them.
        /// </summary>
        public bool Equals(DeliveryOrderItemDto other) {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.id.Equals(this.id);
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof(DeliveryOrderItemDto)) return false;
            return Equals((DeliveryOrderItemDto) obj);
        }

        /// <summary>
        /// Uses the same id as Equals. Id has a setter, so changing it while the item is a key in a
        /// hash-based collection leaves the item filed under its old hash.
        /// </summary>
        public override int GetHashCode() {
            return id.GetHashCode();
        }

        Guid id;

        /// <summary>
        /// Stored apart from orderItemsAggregationId; no code here ties the two together.
        /// </summary>
        Boolean splitted;

        [CanBeNull]
        Nullable<Guid> orderItemsAggregationId;

        /// <summary>
        /// Defaults to true, and neither constructor changes it, so every new item reads as a main
        /// piece until MainPiece is set to false.
        /// </summary>
        [HasDefaultValue]
        Boolean mainPiece = true;

        [NotNullField]
        ProductDto product;

        ProductSizeDto size;

        [HasDefaultValue]
        Decimal amount;

        [HasDefaultValue]
        Decimal price;

        [HasDefaultValue]
        Boolean pricePredefined;

        [HasDefaultValue]
        Decimal sum;

        [CanBeNull]
        String comment;

        DeliveryOrderItemStatusDto status;

        Boolean deleted;

        [CanBeNull]
        DeletionMethodDto deletionMethod;

        [CanBeNull]
        Nullable<Guid> guestId;

        [CanBeNull]
        Nullable<Guid> comboId;

        [CanBeNull]
        Nullable<Guid> comboGroupId;

        /// <summary>
        /// Obsolete but still filled by the full constructor. It is stored next to the waiter
        /// object, and the two are not checked against each other.
        /// </summary>
        [CanBeNull]
        [Obsolete("Deprecated in Java code")]
        Nullable<Guid> waiterId;

        [CanBeNull]
        UserDto waiter;

        /// <summary>
        /// A readonly list created with the item, so it is never null and never replaced. Modifiers
        /// are added through the Modifiers getter, which returns this live list.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        readonly List<DeliveryOrderItemModifierDto> modifiers = new List<DeliveryOrderItemModifierDto>();

        /// <summary>
        /// Plain int, 0 unless it is passed to the full constructor or set.
        /// </summary>
        Int32 rank;

        public Guid Id {
            get {
                return id;
            }
            set {
                this.id = value;
            }
        }

        public Boolean Splitted {
            get {
                return splitted;
            }
            set {
                this.splitted = value;
            }
        }

        public Nullable<Guid> OrderItemsAggregationId {
            get {
                return orderItemsAggregationId;
            }
            set {
                this.orderItemsAggregationId = value;
            }
        }


        public Boolean MainPiece {
            get {
                return mainPiece;
            }
            set {
                this.mainPiece = value;
            }
        }

        public ProductDto Product {
            get {
                return product;
            }
            set {
                if (value == null) {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }

        public ProductSizeDto Size {
            get {
                return size;
            }
            set {
                this.size = value;
            }
        }

        public Decimal Amount {
            get {
                return amount;
            }
            set {
                this.amount = value;
            }
        }

        public Decimal Price {
            get {
                return price;
            }
            set {
                this.price = value;
            }
        }

        public Boolean PricePredefined {
            get {
                return pricePredefined;
            }
            set {
                this.pricePredefined = value;
            }
        }

        public Decimal Sum {
            get {
                return sum;
            }
            set {
                this.sum = value;
            }
        }

        public String Comment {
            get {
                return comment;
            }
            set {
                this.comment = value;
            }
        }

        public DeliveryOrderItemStatusDto Status {
            get {
                return status;
            }
            set {
                this.status = value;
            }
        }

        public Boolean Deleted {
            get {
                return deleted;
            }
            set {
                this.deleted = value;
            }
        }

        public DeletionMethodDto DeletionMethod {
            get {
                return deletionMethod;
            }
            set {
                this.deletionMethod = value;
            }
        }

        public Nullable<Guid> GuestId {
            get {
                return guestId;
            }
            set {
                this.guestId = value;
            }
        }

        public Nullable<Guid> ComboId {
            get {
                return comboId;
            }
            set {
                this.comboId = value;
            }
        }

        public Nullable<Guid> ComboGroupId {
            get {
                return comboGroupId;
            }
            set {
                this.comboGroupId = value;
            }
        }

        [Obsolete("Deprecated in Java code")]
        public Nullable<Guid> WaiterId {
            get {
                return waiterId;
            }
            set {
                this.waiterId = value;
            }
        }

        public UserDto Waiter {
            get {
                return waiter;
            }
            set {
                this.waiter = value;
            }
        }

        public List<DeliveryOrderItemModifierDto> Modifiers {
            get {
                return modifiers;
            }
        }

        public Int32 Rank {
            get {
                return rank;
            }
            set {
                this.rank = value;
            }
        }
    }
}
