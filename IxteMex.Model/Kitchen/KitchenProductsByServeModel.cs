/*
 * Groups kitchen order items by order and serve group, and builds one items-group model per
 * distinct key through the two factory overrides. The nested key compares orders by Id, so
 * separate order objects with the same Id and serve group number land in one group. Each group is
 * a KitchenServeModel. It labels itself with the order number and the serve group, sets each
 * item's adjacent flag from restaurant sections, and answers serve-group filtering.
 * GetKitchenBlocks gathers every block, across all columns, that carries the first block's label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Localization.Resources;

namespace IxteMex.Model.Kitchen
{
    internal sealed class KitchenProductsByServeModel : KitchenProductsByColumnsModel<KitchenProductsByServeModel.ServeGroupPrimaryKey>
    {
        public KitchenProductsByServeModel( IAllKitchenProductsModel allKitchenProducts ) : base( allKitchenProducts, true )
        {
        }

        [NotNull] protected override ServeGroupPrimaryKey CreateFromKitchenItemsGroupKey( [NotNull] IKitchenOrderItemModel kitchenOrderItem )
        {
            return ServeGroupPrimaryKey.FromOrderItem( kitchenOrderItem );
        }

        [NotNull] protected override KitchenItemsGroupModel CreateKitchenItemsGroupModel( ServeGroupPrimaryKey key )
        {
            // The order and serve number come from the key, while screen settings and the comparer
            // are the base model's own instances, passed to every group.
            return new KitchenServeModel( key.ServeGroupNumber, AllKitchenProducts, key.Order, ScreenSettings, OrderItemComparer );
        }

        [ItemNotNull] public override IReadOnlyCollection<IKitchenBlock> GetKitchenBlocks( [NotNull] IKitchenBlock firstBlock )
        {
            if( firstBlock == null )
                throw new ArgumentNullException( nameof( firstBlock ) );

            // Blocks match on the formatted GroupNumber string, so one serve group split over
            // several columns is returned whole, in column order.
            return Columns.SelectMany( column => column.Blocks ).Where( block => block.ItemsGroup.GroupNumber == firstBlock.ItemsGroup.GroupNumber ).ToList();
        }

        internal struct ServeGroupPrimaryKey : IEquatable<ServeGroupPrimaryKey>
        {
            private ServeGroupPrimaryKey( IKitchenOrderModel order, int serveGroupNumber )
            {
                this.order = order;
                this.serveGroupNumber = serveGroupNumber;
            }

            /// <summary>
            /// Items of the same order with equal serve numbers produce equal keys and so share a
            /// group.
            /// </summary>
            internal static ServeGroupPrimaryKey FromOrderItem( IKitchenOrderItemModel orderItem )
            {
                return new ServeGroupPrimaryKey( orderItem.Order, orderItem.ServeGroupNumber );
            }

            public IKitchenOrderModel Order
            {
                get { return order; }
            }

            public int ServeGroupNumber
            {
                get { return serveGroupNumber; }
            }

            public bool Equals( ServeGroupPrimaryKey other )
            {
                return other.order.Id.Equals( order.Id ) && other.serveGroupNumber == serveGroupNumber;
            }

            public override bool Equals( object obj )
            {
                if( ReferenceEquals( null, obj ) ) return false;
                // Requires the exact struct type, so a boxed value of any other type is unequal.
                if( obj.GetType() != typeof( ServeGroupPrimaryKey ) ) return false;
                return Equals( (ServeGroupPrimaryKey) obj );
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // The Id hash is scaled by 397 before the XOR so that keys of one order with
                    // different serve numbers spread apart; for an Id hash of 1 and serve 2 this
                    // gives 397 ^ 2 = 399. Unchecked lets the product wrap on overflow.
                    return order.Id.GetHashCode() * 397 ^ serveGroupNumber;
                }
            }

            public static bool operator ==( ServeGroupPrimaryKey left, ServeGroupPrimaryKey right )
            {
                return left.Equals( right );
            }

            public static bool operator !=( ServeGroupPrimaryKey left, ServeGroupPrimaryKey right )
            {
                return !left.Equals( right );
            }

            private readonly IKitchenOrderModel order;
            private readonly int serveGroupNumber;
        }

        private sealed class KitchenServeModel : KitchenItemsGroupModel
        {
            internal KitchenServeModel( int serveGroupNumber, IAllKitchenProductsModel allKitchenProducts, IKitchenOrderModel order, KitchenScreenSettings screenSettings, BehaviorSubject<IComparer<IKitchenOrderItemModel>> orderItemComparer ) :
                base( allKitchenProducts, order, screenSettings, orderItemComparer, KitchenModelType.KitchenServeModel )
            {
                this.serveGroupNumber = serveGroupNumber;
            }

            public override string GroupNumber
            {
                // This label is also what GetKitchenBlocks groups blocks by.
                get { return string.Format( KitchenDisplayLocalResources.OrderNumberAndServeGroupNumberFormat, Order.Number, serveGroupNumber ); }
            }

            protected override bool CheckItemToAdjacent( [NotNull] IKitchenOrderItemModel checkedItem,
                                                         [NotNull] IReadOnlyCollection<IKitchenOrderItemModel> kitchenOrderItemModels )
            {
                if( checkedItem == null )
                    throw new ArgumentNullException( nameof( checkedItem ) );

                // The item counts as adjacent when some listed item's section names the item's
                // section as adjacent and that section is not among the configured kitchen
                // sections.
                if( kitchenOrderItemModels.Any( i => i.Kitchen.RestaurantSection.AdjacentSections.Contains( checkedItem.Kitchen.RestaurantSection ) &&
                                                     !Services.Config.KitchenSettings.Sections.Contains( checkedItem.Kitchen.RestaurantSection ) ) )
                {
                    checkedItem.UpdateAdjacentFlag( true );

                    // Because && binds tighter than ||, a non-empty list gives true only if its
                    // first item's course matches and no listed item has the checked item's Id.
                    // This keeps adjacent items in their own course and stops duplicates.
                    return kitchenOrderItemModels.Any() == false ||
                           kitchenOrderItemModels.First()?.Course == checkedItem.Course && kitchenOrderItemModels.All( item => item.Id != checkedItem.Id );
                }

                // Clearing the flag undoes an earlier adjacent marking once the condition no
                // longer holds.
                checkedItem.UpdateAdjacentFlag( false );

                return false;
            }

            public override bool GetShowCombo()
            {
                return false;
            }

            protected override bool CheckServeGroupNumber( HashSet<int> groupNumbers )
            {
                // The group passes the filter when its own serve number is in the requested set.
                return groupNumbers.Contains( serveGroupNumber );
            }

            private readonly int serveGroupNumber;
        }
    }
}
