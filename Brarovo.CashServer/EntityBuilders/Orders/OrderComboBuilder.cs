/*
 * Collects the editable fields of a combo within an order and turns them into an OrderCombo or a
 * KitchenOrderCombo. Among these fields is a map from combo group to the id of the order root item
 * that fills that group. Property setters skip equal values and otherwise store the value and call
 * Invalidate, which only forwards to the Parent builder when one is set. The constructors and
 * Update copy a source IOrderCombo into the fields directly, taking a private copy of its group
 * map, and raise no Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Data.Kitchen;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders {
    public sealed class OrderComboBuilder : IOrderComboBuilder {
        /// <summary>
        /// With no Parent assigned this does nothing; the combo keeps no change state of its own,
        /// so invalidation only reaches the containing builder.
        /// </summary>
        public void Invalidate() {
            Parent?.Invalidate();
        }

        public IOrderCombo ToOrderCombo() {
            // Passes the current field values in constructor order; the group map is passed as
            // this builder's own dictionary instance, not a copy.
            return new OrderCombo( this.Id,
                                   this.SourceActionId,
                                   this.ProgramId,
                                   this.Name,
                                   this.Amount,
                                   this.Price,
                                   this.GuestId,
                                   this.OrderRank,
                                   this.OrderRootItemsByGroups,
                                   this.Size,
                                   this.IsRmsCombo );
        }

        public IKitchenOrderCombo ToKitchenOrderCombo() {
            // Hands over the builder itself plus only the root item ids from the group map,
            // dropping the group keys; the ids come in the dictionary's enumeration order.
            return new KitchenOrderCombo( Id, this, OrderRootItemsByGroups.Select( x => x.Value ) );
        }

        /// <summary>
        /// Read-only: set once by a constructor and left unchanged by Update.
        /// </summary>
        public Guid Id {
            get { return id; }
        }
        private readonly Guid id;

        public Guid SourceActionId {
            get {
                return sourceActionId;
            }
            set {
                if( sourceActionId == value ) {
                    return;
                }
                sourceActionId = value;
                Invalidate();
            }
        }
        private Guid sourceActionId;

        public Guid ProgramId {
            get {
                return programId;
            }
            set {
                if( programId == value ) {
                    return;
                }
                programId = value;
                Invalidate();
            }
        }
        private Guid programId;

        public string Name {
            get {
                return name;
            }
            set {
                if( name == value ) {
                    return;
                }
                name = value;
                Invalidate();
            }
        }
        private string name;

        public int Amount {
            get {
                return amount;
            }
            set {
                if( amount == value ) {
                    return;
                }
                amount = value;
                Invalidate();
            }
        }
        private int amount;

        public decimal Price {
            get {
                return price;
            }
            set {
                if( price == value ) {
                    return;
                }
                price = value;
                Invalidate();
            }
        }
        private decimal price;

        public Guid GuestId {
            get {
                return guestId;
            }
            set {
                if( guestId == value ) {
                    return;
                }
                guestId = value;
                Invalidate();
            }
        }
        private Guid guestId;

        public int OrderRank {
            get {
                return orderRank;
            }
            set {
                if( orderRank == value ) {
                    return;
                }
                orderRank = value;
                Invalidate();
            }
        }
        private int orderRank;

        public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups {
            get {
                return orderRootItemsByGroups;
            }
            set {
                // Reference comparison: assigning a different dictionary with the same entries
                // still invalidates. Adding or removing entries through the getter goes around
                // this setter and raises no Invalidate.
                if( orderRootItemsByGroups == value ) {
                    return;
                }
                orderRootItemsByGroups = value;
                Invalidate();
            }
        }
        private Dictionary<ComboGroupIdAndName, Guid> orderRootItemsByGroups;

        public IProductSize Size {
            get {
                return size;
            }
            set {
                if( size == value ) {
                    return;
                }
                size = value;
                Invalidate();
            }
        }
        private IProductSize size;

        public bool IsRmsCombo {
            get {
                return isRmsCombo;
            }
            set {
                if( isRmsCombo == value ) {
                    return;
                }
                isRmsCombo = value;
                Invalidate();
            }
        }
        private bool isRmsCombo;

        /// <summary>
        /// Starts with an empty group map so it is not null for a new combo; the other fields keep
        /// their type defaults.
        /// </summary>
        public OrderComboBuilder( Guid id ) {
            this.id = id;
            this.orderRootItemsByGroups = new Dictionary<ComboGroupIdAndName, Guid>();
        }

        public OrderComboBuilder( IOrderCombo orderCombo ) {
            if( orderCombo == null ) {
                throw new ArgumentNullException( nameof(orderCombo) );
            }
            // Keeps the source's id, so the builder describes the same combo.
            this.id = orderCombo.Id;
            this.sourceActionId = orderCombo.SourceActionId;
            this.programId = orderCombo.ProgramId;
            this.name = orderCombo.Name;
            this.amount = orderCombo.Amount;
            this.price = orderCombo.Price;
            this.guestId = orderCombo.GuestId;
            this.orderRank = orderCombo.OrderRank;
            this.size = orderCombo.Size;
            this.isRmsCombo = orderCombo.IsRmsCombo;
            // ToDictionary builds a separate dictionary, so later edits to this builder's map
            // don't change the source's.
            this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary( p => p.Key,
                                                                                          p => p.Value );
        }

        /// <summary>
        /// Same copy as above, but the id comes from the argument instead of the source.
        /// </summary>
        public OrderComboBuilder( Guid id, IOrderCombo orderCombo ) {
            if( orderCombo == null ) {
                throw new ArgumentNullException( nameof( orderCombo ) );
            }
            this.id = id;
            this.sourceActionId = orderCombo.SourceActionId;
            this.programId = orderCombo.ProgramId;
            this.name = orderCombo.Name;
            this.amount = orderCombo.Amount;
            this.price = orderCombo.Price;
            this.guestId = orderCombo.GuestId;
            this.orderRank = orderCombo.OrderRank;
            this.size = orderCombo.Size;
            this.isRmsCombo = orderCombo.IsRmsCombo;
            this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary( p => p.Key,
                                                                                          p => p.Value );
        }

        /// <summary>
        /// Refreshes every field except Id from the source; assignments go to the fields, so Parent
        /// is not invalidated by this call.
        /// </summary>
        public void Update( IOrderCombo orderCombo ) {
            if( orderCombo == null ) {
                throw new ArgumentNullException( nameof(orderCombo) );
            }
            this.sourceActionId = orderCombo.SourceActionId;
            this.programId = orderCombo.ProgramId;
            this.name = orderCombo.Name;
            this.amount = orderCombo.Amount;
            this.price = orderCombo.Price;
            this.guestId = orderCombo.GuestId;
            this.orderRank = orderCombo.OrderRank;
            this.size = orderCombo.Size;
            this.isRmsCombo = orderCombo.IsRmsCombo;
            // A fresh copy again, replacing the previous dictionary instance, so a reference
            // obtained earlier from OrderRootItemsByGroups no longer reflects the builder.
            this.orderRootItemsByGroups = orderCombo.OrderRootItemsByGroups.ToDictionary( p => p.Key,
                                                                                          p => p.Value );
        }

        /// <summary>
        /// Invalidate reaches this through the null-conditional operator, so leaving it null is
        /// allowed and just stops change notifications going upward.
        /// </summary>
        public IEntityBuilder Parent { get; set; }
    }
}
