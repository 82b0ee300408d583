/*
 * Turns a front-balances record from the data model into server-side stop-list state and answers
 * the stop list for the current group. ConvertFrom fills a Balances object with either one common
 * dictionary or a dictionary per group. Each source key's product id and optional size id, and
 * each item's amount and operation info, are resolved through the deserialization context into
 * FrontBalancesKey and StopListItem. GetStopList returns the common dictionary if there is one,
 * otherwise the current group's dictionary, otherwise an empty one. StopListItem.ConvertTo maps an
 * item back to the data model.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Ключ в балансах Front'а
    /// </summary>
    /// <inheritdoc cref="IFrontBalancesKey" />
    /// <inheritdoc cref="IEquatable{T}" />
    public class FrontBalancesKey : IFrontBalancesKey, IEquatable<FrontBalancesKey>
    {
        [DefaultType(typeof(Product))]
        readonly IProduct product;

        [DefaultType(typeof(ProductSize))]
        readonly IProductSize productSize;

        public IProduct Product => product;
        public IProductSize ProductSize => productSize;

        /// <inheritdoc />
        public FrontBalancesKey()
        {
        }

        /// <inheritdoc />
        public FrontBalancesKey(IProduct product, IProductSize productSize = null)
        {
            // Product is required. A null size is allowed and means the key is not tied to any
            // size.
            this.product = product ?? throw new ArgumentNullException(nameof(product));
            this.productSize = productSize;
        }

        #region Проверка на равенство

        public bool Equals(FrontBalancesKey other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static Equals treats two null sizes as equal, so keys with the same product and
            // no size match.
            return Product.Equals(other.Product) && Equals(ProductSize, other.ProductSize);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Only the exact runtime type matches, because the class is not sealed and a derived
            // key must not equal a base key.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((FrontBalancesKey) obj);
        }

        public override int GetHashCode()
        {
            // The product hash is multiplied by 397 and then XORed with the size hash; a null size
            // adds 0, which keeps this in line with Equals. Example: product hash 2 and size hash
            // 5 give 794 ^ 5 = 799.
            return Product.GetHashCode() * 397 ^ (ProductSize != null ? ProductSize.GetHashCode() : 0);
        }

        #endregion
    }

    /// <summary>
    /// Кешированное состояние стоп-листа по символьному коду <see cref="IProduct"/> для одного объекта системы. 
    /// </summary>
    [ServerRootEntity]
    public sealed class ServerFrontBalances : ServerEntity, IRmsAssignable<Brarovo.Data.FrontBalances>, IServerFrontBalances
    {
        #region Поля

        public static readonly Guid InstanceId = new Guid( "{3BFA7EE0-17F7-4331-9E71-FEBD4B8D1574}" );

        /// <summary>
        /// ConvertFrom replaces this as a whole and GetStopList reads it.
        /// </summary>
        private Balances balances;

        #endregion

        #region Конструкторы

        public ServerFrontBalances()
        {
        }

        private ServerFrontBalances( Guid id ) : base( id )
        {
        }

        #endregion

        #region Конвертация to/from RMS

        /// <summary>
        /// Конвертация с учетом сервера
        /// </summary>
        public void ConvertFrom( Brarovo.Data.FrontBalances source, IDeserializationContext cache )
        {
            ReadPersistedEntityFields( source );

            // A common balance wins: the per-group data is then ignored and stored as null, and
            // otherwise the common balance is null. GetStopList relies on this split.
            if( source.CommonBalance != null )
            {
                balances = new Balances( GetStopListItemsByProducts( source.CommonBalance, cache ), null );
            }
            else
            {
                // Group keys are resolved through the cache. If two source keys resolve to equal
                // groups, ToDictionary throws ArgumentException.
                var balancesByGroups =
                    source.BalancesByGroups.ToDictionary( pair => (IGroup)cache.GetServerEntityFor<Group>( pair.Key ),
                            pair => GetStopListItemsByProducts( pair.Value, cache ) );
                balances = new Balances( null, balancesByGroups );
            }
        }

        /// <summary>
        /// Преобразование в словарь элементов стоп-листа<see cref="IFrontBalancesKey"/> => <see cref="IStopListItem"/>
        /// </summary>
        private static Dictionary<FrontBalancesKey, StopListItem> GetStopListItemsByProducts(Dictionary<Brarovo.Data.FrontBalancesKey, Brarovo.Data.StopListItem> serverStopListItemsByProducts,
            IDeserializationContext cache)
        {
            if (serverStopListItemsByProducts == null)
                throw new ArgumentNullException(nameof(serverStopListItemsByProducts));

            var stopListItemsByKeys = new Dictionary<FrontBalancesKey, StopListItem>();
            foreach (var item in serverStopListItemsByProducts)
            {
                // A missing operation info stays null; otherwise its date and user are mapped to
                // server objects.
                var stopListItem =
                    new StopListItem(
                        item.Value.Amount,
                        item.Value.OperationInfo == null
                            ? null
                            : new OperationInfo(item.Value.OperationInfo.Date.GetValueOrFakeDefault(),
                                cache.GetServerEntityFor<User, Brarovo.Data.User>(item.Value.OperationInfo.User)));

                var product = cache.GetServerEntityFor<Product>( item.Key.ProductId );
                IProductSize productSize = null;
                // No size id gives a key without a size, which equals only other keys of that
                // product with no size.
                if( item.Key.ProductSizeId.HasValue )
                {
                    productSize = cache.GetServerEntityFor<ProductSize>( item.Key.ProductSizeId.Value );
                }

                var key = new FrontBalancesKey( product, productSize );

                // The indexer is used instead of Add, so two source keys that map to equal
                // FrontBalancesKey values keep the later item instead of throwing.
                stopListItemsByKeys[key] = stopListItem;
            }
            return stopListItemsByKeys;
        }

        public Dictionary<IFrontBalancesKey, IStopListItem> GetStopList()
        {
            // Both checks below read this single local snapshot, so they agree even if ConvertFrom
            // swaps the field between them.
            var snapshot = balances;
            if( snapshot.CommonBalance != null )
            {
                // A new dictionary is built on each call, so callers can change it without
                // touching the stored balances; the items themselves are shared.
                return snapshot.CommonBalance.ToDictionary( x => (IFrontBalancesKey)x.Key, x => (IStopListItem)x.Value );
            }

            Dictionary<FrontBalancesKey, StopListItem> overridedGroupBalance;
            // The lookup key is the current configured group, matched by that group's own
            // equality.
            if( snapshot.BalancesByGroups.TryGetValue( Services.Config.Group.Current, out overridedGroupBalance ) )
            {
                return overridedGroupBalance.ToDictionary( x => (IFrontBalancesKey)x.Key, x => (IStopListItem)x.Value );
            }

            // в данной группе нет переопределенного стоп-листа и в общем стоп-листе нет записи по данной группе, значит оставляем как есть, т.е. значение не меняем
            return new Dictionary<IFrontBalancesKey, IStopListItem>();
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Holds the two mutually exclusive forms of the stop list that ConvertFrom produces: a
        /// common one, or one per group.
        /// </summary>
        private sealed class Balances
        {
            readonly Dictionary<FrontBalancesKey, StopListItem> commonBalance;

            [DefaultDictionaryEntryTypes( DefaultKeyType = typeof( Group ) )]
            readonly Dictionary<IGroup, Dictionary<FrontBalancesKey, StopListItem>> balancesByGroups;

            public Balances()
            {
            }
            
            /// <param name="commonBalance">Глобальный баланс</param>
            /// <param name="balancesByGroups">Ключ - идентификатор группы</param>
            internal Balances( Dictionary<FrontBalancesKey, StopListItem> commonBalance, Dictionary<IGroup, Dictionary<FrontBalancesKey, StopListItem>> balancesByGroups )
            {
                this.commonBalance = commonBalance;
                this.balancesByGroups = balancesByGroups;
            }

            public Dictionary<FrontBalancesKey, StopListItem> CommonBalance
            {
                get
                {
                    return commonBalance;
                }
            }

            public Dictionary<IGroup, Dictionary<FrontBalancesKey, StopListItem>> BalancesByGroups
            {
                get
                {
                    return balancesByGroups;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Состояние продукта в стоп-листе Front'а
    /// </summary>
    [CashServerDataClass]
    public sealed class StopListItem : IStopListItem, IRmsCompatible<Brarovo.Data.StopListItem>
    {
        [DontSerializeIfDefaultValue]
        readonly decimal amount;

        [DefaultType( typeof( OperationInfo ) )]
        readonly IOperationInfo info;

        /// <inheritdoc />
        public StopListItem()
        {
        }

        /// <inheritdoc />
        public StopListItem( decimal amount, IOperationInfo info )
        {
            this.amount = amount;
            this.info = info;
        }

        public decimal Amount
        {
            get
            {
                return amount;
            }
        }

        public IOperationInfo OperationInfo
        {
            get
            {
                return info;
            }
        }

        public Brarovo.Data.StopListItem ConvertTo()
        {
            // The cast requires info to be an OperationInfo or null; any other IOperationInfo
            // implementation throws InvalidCastException here.
            return new Brarovo.Data.StopListItem( amount )
            {
                OperationInfo = ((OperationInfo)info).NullSafeConvertTo<Brarovo.Data.OperationInfo>()
            };
        }
    }
}
