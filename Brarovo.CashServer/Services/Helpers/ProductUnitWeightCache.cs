/*
 * Computes the weight of one unit of a product, optionally for one size, as the sum over its
 * currently active assembly chart of each item's output amount times that item product's unit
 * weight. Results are kept in a process-wide dictionary keyed by product and size id. A lookup
 * reads the cache first. On a miss or an expired entry, the chart is requested synchronously over
 * the RMS connection, summed, and stored with the local time it was saved. Failed requests and
 * unresolved item products return null without being cached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class ProductUnitWeightCache
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(ProductUnitWeightCache));
        /// <summary>
        /// Upper bound for the synchronous assembly chart request in TryGetAssemblyChart.
        /// </summary>
        private static readonly TimeSpan ServerResponseTimeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Lifetime used when the cash server config gives no UnitWeightMemoryCacheTimeout.
        /// </summary>
        private static readonly TimeSpan UnitWeightMemoryCacheDefaultTimeout = TimeSpan.FromDays(1);
        /// <summary>
        /// Entries are only written, never removed here; an expired entry stays until the next
        /// computation for its key overwrites it.
        /// </summary>
        private static readonly ConcurrentDictionary<ProductAndSizeKey, WeightAndTime> UnitWeightCache = new ConcurrentDictionary<ProductAndSizeKey, WeightAndTime>();

        private static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>Получить вес единицы товара из его калькуляционной карты</summary>
        /// <returns>Вес единицы товара. null, если карту не удалось получить или действующей карты нет; 0, если карта пустая</returns>
        public static decimal? GetUnitWeightFromAssemblyChart(IProduct product, IProductSize itemProductSize)
        {
            // A cache hit can return null too: that is the stored result for a product that had no
            // active chart.
            if (TryGetUnitWeightFromCache(product, itemProductSize, out var cachedWeight))
            {
                return cachedWeight;
            }

            // No chart could be fetched because the connection was down or the request threw; this
            // null is not cached, so the next call retries.
            if (!TryGetAssemblyChart(product.ConvertTo(), out var assemblyChart))
            {
                return null;
            }

            decimal? result = null;
            // A null chart means the request worked but no chart is active now, and that null is
            // cached as the result.
            if (assemblyChart != null)
            {
                var charts = assemblyChart.Items.Where(item =>
                    {
                        // When the chart distinguishes sizes and a size was given, only items for
                        // that size count, and items without a size specification drop out;
                        // otherwise every item counts.
                        if (assemblyChart.ProductSizeAssemblyStrategy != ProductSizeAssemblyStrategy.ImpossibleToReceive && itemProductSize != null)
                        {
                            return item.ProductSizeSpecification?.Id == itemProductSize.Id;
                        }

                        return true;
                    })
                    .ToList();
                // Starting at 0 makes a chart with no matching items yield 0 rather than null.
                // Example: items with AmountOut 0.2 and 0.05 whose products weigh 1.0 and 2.0 give
                // 0.2 + 0.1 = 0.3.
                result = 0;
                foreach (var item in charts)
                {
                    var chartProduct = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(item.Product.Id);
                    if (chartProduct == null)
                    {
                        // One unresolved item product aborts the whole sum, and the null returned
                        // here is not cached.
                        Log.Error($"{GetExceptionMessage(product.Id)} Failed to get product {item.Product.Id} from assembly cart item {item.Id}");
                        return null;
                    }

                    result += item.AmountOut * chartProduct.UnitWeight;
                }
            }
            // Built from the same product and size ids as in TryGetUnitWeightFromCache, so the
            // next call with this pair finds this entry.
            UnitWeightCache[new ProductAndSizeKey(product.Id, itemProductSize?.Id)] = new WeightAndTime(result, DateTime.Now);

            return result;
        }

        private static bool TryGetUnitWeightFromCache(IProduct product, IProductSize itemProductSize, out decimal? unitWeight)
        {
            var key = new ProductAndSizeKey(product.Id, itemProductSize?.Id);
            if (!UnitWeightCache.TryGetValue(key, out var value))
            {
                unitWeight = null;
                return false;
            }

            // The timeout is read from config on every lookup, so a changed setting also applies
            // to entries already stored.
            var timeout = Services.Config.CashServerConfig.UnitWeightMemoryCacheTimeout ?? UnitWeightMemoryCacheDefaultTimeout;
            // Example: an entry saved at 10:00 under the one-day default is used until 10:00 the
            // next day and ignored after that.
            if (value.SaveTime + timeout < DateTime.Now)
            {
                unitWeight = null;
                return false;
            }

            unitWeight = value.Weight;
            return true;
        }

        private static bool TryGetAssemblyChart(Product product, out AssemblyChart chart)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            chart = null;
            // No request is made unless the RMS connection reports Connected; returning false
            // makes the caller return null.
            var status = Services.RmsConnection.ConnectionStatus;
            if (status != ConnectionStatus.Connected)
            {
                Log.Warn($"{GetExceptionMessage(product.Id)} Connection status: {status}");
                return false;
            }

            var deserializationContext = new DeserializationContext(Services.EntitiesManager, false, false);
            ICollection<AssemblyChart> assemblyCharts;

            try
            {
                // Blocks the calling thread for at most ServerResponseTimeout while the service
                // returns all charts for the product; only the keys of the returned dictionary are
                // used.
                assemblyCharts = ServiceClientFactory.ProductsAssemblyChartService.GetAllAssemblyChartsForProduct(product)
                    .CallSync(deserializationContext, ServerResponseTimeout).Keys;
            }
            catch (BrarovoServiceConnectionException e)
            {
                Log.Error($"{GetExceptionMessage(product.Id)} BrarovoServiceConnectionException occurred: {e.Message} (internal connection issue code: {e.Result}).");
                return false;
            }
            catch (BrarovoServiceException e)
            {
                Log.Error($"{GetExceptionMessage(product.Id)} BrarovoServiceException occurred: {e.Message}");
                return false;
            }
            catch (BrarovoException e)
            {
                Log.Error($"{GetExceptionMessage(product.Id)} BrarovoException occurred: {e.Message}");
                return false;
            }
            catch (Exception e)
            {
                // Any other exception is logged with its details and treated as a failed fetch, so
                // request errors do not reach the caller.
                Log.Error(GetExceptionMessage(product.Id), e);
                return false;
            }

            var now = DateTime.Now;
            // Takes the first chart whose DateFrom is not after now and whose DateTo is open or
            // not before now; if none match, chart stays null while the method still returns true.
            chart = assemblyCharts.FirstOrDefault(ac => ac.DateFrom <= now && (ac.DateTo == null || ac.DateTo >= now));

            return true;
        }

        private static string GetExceptionMessage(Guid productId)
        {
            return $"Getting assembly chart for product '{productId}' failed. Getting unit weight skipped.";
        }

        private sealed class ProductAndSizeKey : IEquatable<ProductAndSizeKey>
        {
            private readonly Guid product;
            private readonly Guid? productSize;

            public ProductAndSizeKey(Guid product, Guid? productSize = null)
            {
                this.product = product;
                this.productSize = productSize;
            }

            public override int GetHashCode()
            {
                int result = GuidComparer.Default.GetHashCode(product);
                // A key without a size hashes as its product alone. With a size, the product hash
                // times 397 is XORed with the size hash, because * binds tighter than ^, and
                // overflow wraps in the default unchecked context.
                return productSize == null ? result : result * 397 ^ GuidComparer.Default.GetHashCode(productSize.Value);
            }

            public bool Equals(ProductAndSizeKey other)
            {
                if (other == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                if (product.Equals(other.product))
                {
                    var thisSize = productSize;
                    var otherSize = other.productSize;
                    // Keys differ when exactly one of them has a size; two keys without a size
                    // match on product alone.
                    if (thisSize == null != (otherSize == null))
                    {
                        return false;
                    }

                    return thisSize == null || thisSize.Value == otherSize.Value;
                }

                return false;
            }

            public override bool Equals(object obj)
            {
                return ReferenceEquals(this, obj) || obj is ProductAndSizeKey other && Equals(other);
            }
        }

        /// <summary>
        /// A null Weight records that no chart was active. SaveTime is the local DateTime.Now,
        /// checked against the timeout in TryGetUnitWeightFromCache.
        /// </summary>
        private sealed class WeightAndTime
        {
            public WeightAndTime(decimal? weight, DateTime saveTime)
            {
                Weight = weight;
                SaveTime = saveTime;
            }

            public decimal? Weight { get; }

            public DateTime SaveTime { get; }
        }
    }
}
