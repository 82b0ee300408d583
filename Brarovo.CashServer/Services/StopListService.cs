/*
 * Exposes one stop-list API that works on both the main cash and a terminal, and hands all real
 * work to an inner implementation. Init reads IMainCashService.IsMainCash once and resolves either
 * IStopListServiceMainCash or IStopListServiceTerminal from the service provider into
 * serviceInstance. The public methods check their arguments and then delegate to that instance.
 * The remote (IPC) methods first insist that the instance is the main-cash one. They then turn
 * Guid ids into entities through entitiesManager.ServerEntities before delegating. Init must run
 * before any member except GetStopList, and Dispose releases the inner instance so a later Init
 * can create a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IpcServiceFramework.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Configs.Core;
using Brarovo.CashServer.Data.NonPersistedEntity.StopList;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Core.PrepayTransit;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Lst;
using Brarovo.CashServer.Services.Lst.Client;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.CashServer.Services.Outpost;
using Brarovo.CashServer.Services.Telemetry;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Реализация <see cref="IStopListService"/>.
    /// </summary>
    [LifetimeScope(LifetimeScope.Application)]
    [ControlledCashServer]
    internal sealed class StopListService : ServiceBase, IStopListService, IInitable, IDisposable, IExternalIpcService, IIpcService, IRemoteStopListService, IHostedRemoteService
    {
        /// <summary>
        /// These are set by the constructor and never reassigned, and the nullable annotations only
        /// change how they are dereferenced.
        /// </summary>
        private IServiceProvider? serviceProvider;
        /// <summary>
        /// Only Init, Dispose and ValidateIsMainCash take this lock; every other member reads
        /// serviceInstance without it.
        /// </summary>
        private readonly object sync = new object();
        private IEntitiesManager? entitiesManager;
        private Brarovo.CashServer.Services.MainCash.IMainCashService? mainCashService;
        /// <summary>
        /// The chosen main-cash or terminal implementation, which is null before Init and again
        /// after Dispose.
        /// </summary>
        private IStopListServiceInstance? serviceInstance;

        public StopListService(IServiceProvider serviceProvider, IEntitiesManager entitiesManager,
            Brarovo.CashServer.Services.MainCash.IMainCashService mainCashService) : base(serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            this.entitiesManager = entitiesManager;
            this.mainCashService = mainCashService;
        }

        /// <summary>
        /// Событие об изменении состояния стоп-листа.
        /// </summary>
        public IObservable<IReadOnlyDictionary<FrontBalancesKey, StopListItem>> StopListChanged
        {
            // Before Init or after Dispose this throws NullReferenceException, because the
            // null-forgiving operator only silences the compiler warning.
            get { return serviceInstance!.StopListChanged; }
        }

        /// <summary>
        /// Инициализация сервиса.
        /// </summary>
        public void Init()
        {
            // The lock makes the null check and the assignment atomic, so two concurrent Init
            // calls cannot both resolve an instance; the second one throws.
            lock (sync)
            {
                if (serviceInstance != null)
                    throw new InvalidOperationException($"{nameof(StopListService)} already inited");

                // The main-cash flag is read only here, so a later change of that flag does not
                // switch the implementation until Dispose and Init run again.
                serviceInstance = mainCashService!.IsMainCash
                                          ? serviceProvider.GetRequiredService<IStopListServiceMainCash>()
                                          : serviceProvider.GetRequiredService<IStopListServiceTerminal>();
            }
        }

        /// <summary>
        /// Проверяет, находится ли товар в стоп-листе
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <param name="productSize">Размер товара.</param>
        /// <param name="amount">Требуемое количество.</param>
        /// <returns>True, если продукт находится в стоп-листе на текущем касе и количество меньше требуемого.</returns>
        public bool IsInStopList(IProduct product, IProductSize? productSize, decimal amount = 1M)
        {
            // Product is checked here, but a null productSize is allowed and passed through
            // unchanged.
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Callers who omit amount check against a required quantity of 1.
            return serviceInstance!.IsInStopList(product, productSize, amount);
        }

        /// <summary>
        /// Проверяет, находится ли товар в стоп-листе
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <returns>True, если продукт находится в стоп-листе на текущем касе.</returns>
        public bool IsInStopList(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // This overload takes no size or amount and lets the inner instance decide what counts
            // as being in the stop list.
            return serviceInstance!.IsInStopList(product);
        }

        /// <summary>
        /// Возвращает оставшеться количество товара в стоп-листе
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <param name="productSize">Размер товара.</param>
        /// <returns>Требуемое количество, null если рассчитать нельзя.</returns>
        public decimal? GetAmount(IProduct product, IProductSize? productSize = null)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The documented null result, meaning no amount can be calculated, comes from the
            // inner instance unchanged.
            return serviceInstance!.GetAmount(product, productSize);
        }

        /// <summary>
        /// Возвращет полный стоп-лист.
        /// </summary>
        /// <returns>Стоп-лист.</returns>
        public Dictionary<FrontBalancesKey, StopListItem> GetStopList()
        {
            // This is the only member that tolerates a missing instance; before Init or after
            // Dispose it returns a new empty dictionary instead of throwing.
            return serviceInstance?.GetStopList() ?? new Dictionary<FrontBalancesKey, StopListItem>();
        }

        /// <summary>
        /// Изменяет количество продуктов в стоп-листе на указанное количество
        /// </summary>
        /// <param name="productAndAmountDifferences">Продукты и добавляемое количество.</param>
        public void ChangeProductsAmount(IReadOnlyList<Triplet<IProduct, IProductSize?, decimal>> productAndAmountDifferences)
        {
            // Both a null list and an empty list are rejected before anything is delegated.
            if (productAndAmountDifferences == null)
                throw new ArgumentNullException(nameof(productAndAmountDifferences));
            if (productAndAmountDifferences.Count == 0)
                throw new ArgumentException($"{nameof(productAndAmountDifferences)} is empty", nameof(productAndAmountDifferences));

            var productsWithDifferences = new List<(IProduct, IProductSize?, decimal)>();
            // The whole list is validated before the inner call, so one bad item rejects the
            // entire batch. For example, [(p, null, -2), (q, s, 0)] throws on the second item and
            // p is not changed.
            foreach (var productAndAmountDifference in productAndAmountDifferences)
            {
                if (productAndAmountDifference.First == null)
                    throw new ArgumentException($"{nameof(productAndAmountDifferences)} contains null product", nameof(productAndAmountDifferences));
                // A difference of zero would change nothing, so it is treated as invalid input;
                // both positive and negative differences are accepted.
                if (productAndAmountDifference.Third == decimal.Zero)
                    throw new ArgumentException($"{nameof(productAndAmountDifferences)} contains zero amount difference", nameof(productAndAmountDifferences));

                // Each Triplet is converted to the value-tuple form that the inner instance
                // accepts, keeping its order of product, size and difference.
                productsWithDifferences.Add((productAndAmountDifference.First, productAndAmountDifference.Second, productAndAmountDifference.Third));
            }

            serviceInstance!.ChangeProductsAmount(productsWithDifferences);
        }

        /// <summary>
        /// Удаляет все товары из стоп-листа.
        /// </summary>
        /// <param name="generateFrontEvents">Если истина, генерирует события об изменениях в стоп-листе.</param>
        public void ClearStopList(bool generateFrontEvents = true)
        {
            // No lock and no null check are made here, so calling this before Init throws
            // NullReferenceException.
            serviceInstance!.ClearStopList(generateFrontEvents);
        }

        /// <summary>
        /// Удаляет товар из стоп-листа.
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <param name="productSize">Размер продукта.</param>
        /// <param name="generateFrontEvents">Если истина, генерирует события об изменениях в стоп-листе.</param>
        public void RemoveProductFromStopList(IProduct product, IProductSize? productSize, bool generateFrontEvents = true)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // The generateFrontEvents choice is passed straight through, unlike the remote
            // variant, which always passes false.
            serviceInstance!.RemoveProductFromStopList(product, productSize, generateFrontEvents);
        }

        /// <summary>
        /// Удаляет товары из стоп-листа.
        /// </summary>
        /// <param name="productsWithSizes">Продукты.</param>
        public void RemoveProductsFromStopList(IReadOnlyList<(IProduct? Product, IProductSize? ProductSize)> productsWithSizes)
        {
            if (productsWithSizes == null)
                throw new ArgumentNullException(nameof(productsWithSizes));

            // Only products are checked, so items with a null size are allowed through.
            foreach (var (product, _) in productsWithSizes)
            {
                if (product == null)
                    throw new ArgumentNullException(nameof(product));
            }

            // Local callers always get front events (true); the IPC counterpart passes false.
            serviceInstance!.RemoveProductsFromStopList(productsWithSizes, true);
        }

        /// <summary>
        /// Устанавливает для продукта указанное количество.
        /// </summary>
        /// <param name="product">Товар.</param>
        /// <param name="amount">Количество.</param>
        /// <param name="user">Пользователь.</param>
        /// <param name="productSize">Размер продукта.</param>
        /// <remarks>
        /// Можно дополнительно устанавливать цену и сумму скидки.
        /// </remarks>
        public void SetProductAmount(IProduct product, decimal amount, IUser user, IProductSize? productSize = null)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The inner method takes size before amount, so the order of arguments differs from
            // this method's own signature.
            serviceInstance!.SetProductAmount(product, productSize, amount, user, true);
        }

        /// <summary>
        /// Устанавливает для продуктов указанные количества.
        /// </summary>
        /// <param name="stopListItems">Список продуктов и количеств.</param>
        /// <param name="user">Пользователь.</param>
        /// <remarks>
        /// Можно дополнительно устанавливать цены и суммы скидок.
        /// </remarks>
        public void SetProductsAmounts(IReadOnlyList<(IProduct Product, IProductSize? ProductSize, decimal Amount)> stopListItems, IUser user)
        {
            if (stopListItems == null)
                throw new ArgumentNullException(nameof(stopListItems));

            // Products are checked before the user, so a call with both a null product and a null
            // user reports the product.
            foreach (var item in stopListItems)
            {
                if (item.Product == null)
                    throw new ArgumentNullException("product");
            }

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Local batch updates always request front events (true).
            serviceInstance!.SetProductsAmounts(stopListItems, user, true);
        }

        /// <summary>
        /// Возвращет количество элементов в стоп-листе.
        /// </summary>
        /// <returns>Количество элементов в стоп-листе.</returns>
        public decimal GetItemsCount()
        {
            // The count is passed through from the inner instance as a decimal.
            return serviceInstance!.GetItemsCount();
        }

        /// <summary>
        /// Возвращает изменения в стоп-листе начиная c указанного номера ревизии стоп-листа.
        /// </summary>
        /// <param name="revisionFrom">Номер ревизии стоп-листа, с которого необходимо начать получение данных об изменениях.</param>
        /// <returns>Объект, содержащий собранные данные об изменениях в стоп-листе.</returns>
        public ChangedStopListItems GetChangedStopListItems(int revisionFrom)
        {
            // revisionFrom is not validated here; any range rules belong to the inner instance.
            return serviceInstance!.GetChangedStopListItems(revisionFrom);
        }

        public void Dispose()
        {
            // Returning early when the instance is null makes repeated Dispose calls, or Dispose
            // without Init, do nothing.
            if (serviceInstance == null)
                return;
            lock (sync)
            {
                serviceInstance.Dispose();
                // Clearing the reference lets a later Init create a new instance, and makes
                // GetStopList fall back to an empty dictionary.
                serviceInstance = null;
            }
        }

        #region remote methods

        /// <summary>
        /// Every remote method starts with ValidateIsMainCash, so IPC calls reach the inner
        /// instance only on the main cash.
        /// </summary>
        public void RemotelyClearStopList()
        {
            ValidateIsMainCash();
            Log.Info("Clearing stop list remotely (IPC).");
            // Remote clears pass false, so no front events are raised, which matches the other
            // remote changes.
            serviceInstance!.ClearStopList(false);
        }

        public void RemotelyRemoveProductFromStopList(Guid productId, Guid? productSizeId)
        {
            ValidateIsMainCash();
            // An empty Guid is rejected here; what Get does for a non-empty id that is not found
            // is decided by ServerEntities.
            if (productId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(productId), $"{nameof(productId)} is empty");

            var product = entitiesManager!.ServerEntities.Get<IProduct>(productId);
            // A null size id gives a null size, the same as calling the local method without a
            // size.
            var productSize = productSizeId != null
                                  ? entitiesManager!.ServerEntities.Get<IProductSize>(productSizeId.Value)
                                  : null;

            Log.Info($"Removing product from stop list remotely (IPC). ProductId: {productId}, ProductSizeId: {productSizeId}.");
            serviceInstance!.RemoveProductFromStopList(product, productSize, false);
        }

        public void RemotelyRemoveProductsFromStopList(RemoveStopListItemDto[] removeStopListItemDtos)
        {
            ValidateIsMainCash();
            // ToList runs every lookup at once, so the logged count and the inner call see the
            // same finished list.
            var products = removeStopListItemDtos.Select(i =>
            {
                var product = entitiesManager!.ServerEntities.Get<IProduct>(i.ProductId);
                var productSize = i.ProductSizeId != null
                                      ? entitiesManager!.ServerEntities.Get<IProductSize>(i.ProductSizeId.Value)
                                      : null;

                return (product, productSize);
            }).ToList();

            Log.Info($"Removing {products.Count} product(s) from stop list remotely (IPC).");
            // Remote batch removals pass false for front events, while the local
            // RemoveProductsFromStopList passes true.
            serviceInstance!.RemoveProductsFromStopList(products, false);
        }

        public void RemotelySetProductAmount(Guid productId, Guid? productSizeId, decimal amount, Guid userId)
        {
            ValidateIsMainCash();
            // Both ids are checked for emptiness before any lookup, so an invalid user id fails
            // before the product is resolved.
            if (productId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(productId), $"{nameof(productId)} is empty");
            if (userId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(userId), $"{nameof(userId)} is empty");

            var product = entitiesManager!.ServerEntities.Get<IProduct>(productId);
            var productSize = productSizeId != null
                                  ? entitiesManager!.ServerEntities.Get<IProductSize>(productSizeId.Value)
                                  : null;
            // The user is looked up by id, unlike the local overload, which receives an IUser
            // object.
            var user = entitiesManager!.ServerEntities.Get<IUser>(userId);

            // The amount is forwarded without checks, and no front events are requested.
            serviceInstance!.SetProductAmount(product, productSize, amount, user, false);
        }

        public void RemotelySetProductsAmounts(SetStopListItemDto[] setStopListItemDtos, Guid userId)
        {
            ValidateIsMainCash();
            // Only the user id is checked for Guid.Empty here; the product ids in the DTOs go to
            // Get as received.
            if (userId == Guid.Empty)
                throw new ArgumentOutOfRangeException(nameof(userId), $"{nameof(userId)} is empty");

            // Each DTO becomes a (product, size, amount) tuple in the shape the local
            // SetProductsAmounts also uses.
            var stopListItems = setStopListItemDtos.Select(i =>
            {
                var product = entitiesManager!.ServerEntities.Get<IProduct>(i.ProductId);
                var productSize = i.ProductSizeId != null
                                      ? entitiesManager!.ServerEntities.Get<IProductSize>(i.ProductSizeId.Value)
                                      : null;

                return (product, productSize, i.Amount);
            }).ToList();

            var user = entitiesManager!.ServerEntities.Get<IUser>(userId);

            serviceInstance!.SetProductsAmounts(stopListItems, user, false);
        }

        public void RemotelyChangeProductsAmount(ProductIdAndAmountDifference[] productIdAndAmountDifferences)
        {
            ValidateIsMainCash();

            // AmountDifference values are passed through as received, and the inner
            // ChangeProductsAmount takes no front-events flag.
            var productsWithDifferences = productIdAndAmountDifferences.Select(i =>
            {
                var product = entitiesManager!.ServerEntities.Get<IProduct>(i.ProductId);
                var productSize = i.ProductSizeId != null
                                      ? entitiesManager!.ServerEntities.Get<IProductSize>(i.ProductSizeId.Value)
                                      : null;

                return (product, productSize, i.AmountDifference);
            }).ToList();

            serviceInstance!.ChangeProductsAmount(productsWithDifferences);
        }

        /// <summary>
        /// Under the lock, this throws when Init has not run or Dispose has run, and also when the
        /// instance is not the concrete StopListServiceMainCash type, meaning Init picked the
        /// terminal implementation. The check is by concrete class, so another
        /// IStopListServiceMainCash implementation would be rejected.
        /// </summary>
        private void ValidateIsMainCash()
        {
            lock (sync)
            {
                if (serviceInstance == null)
                    throw new InvalidOperationException($"{nameof(StopListService)} hasn't been initialized yet.");
                if (!(serviceInstance is StopListServiceMainCash))
                    throw new InvalidOperationException("This method should be called only on main cash.");
            }
        }

        #endregion
    }
}
