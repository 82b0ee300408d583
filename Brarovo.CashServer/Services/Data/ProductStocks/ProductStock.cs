using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Exceptions.ProductStocks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src.Common;

namespace Brarovo.CashServer.Services.Data.ProductStocks
{
    /// <summary>
    /// Информация о партиях продукта
    /// </summary>
    public sealed class ProductStock
    {
        /// <summary>
        /// Компаратор для партий, сравнивающий по времени приготовления от старых партий к более новым,
        /// то есть в порядке увеличения <see cref="ProductBatch.CookingTime"/>
        /// </summary>
        private static readonly IComparer<ProductBatch> BatchesComparer =
            new ByKeyComparer<ProductBatch, DateTime>(batch => batch.CookingTime);

        /// <summary>
        /// Продукт
        /// </summary>
        private readonly IProduct product;

        /// <summary>
        /// Партии продукта
        /// </summary>
        private readonly List<ProductBatch> batches;

        /// <summary>
        /// Нераспределенные отпечатанные элементы меню
        /// </summary>
        private readonly List<UndistributedReleasedProduct> undistributedProducts;

        /// <summary>
        /// Распределенные отпечатанные элементы меню
        /// </summary>
        private readonly List<DistributedReleasedProduct> distributedProducts;

        /// <summary>
        /// Данные о последних изменениях после возможного списания продуктов, опциональное поле
        /// </summary>
        private readonly ProductStockEditInfo lastEditInfo;

        // предотвращение заполнения полей дефолтными значениями
        private ProductStock()
        {
        }

        /// <summary>
        /// Создает экземпляр <see cref="ProductStock"/> без приготовленного продукта
        /// </summary>
        /// <param name="product">Продукт</param>
        /// <exception cref="ArgumentNullException"><b><paramref name="product"/></b> == <b>null</b>.</exception>
        public ProductStock(IProduct product)
        {
            // The product is needed later to find the writeoff store.
            if (product == null)
                throw new ArgumentNullException(nameof(product));

            this.product = product;
            batches = new List<ProductBatch>();
            undistributedProducts = new List<UndistributedReleasedProduct>();
            distributedProducts = new List<DistributedReleasedProduct>();
        }

        /// <summary>
        /// Создает экземпляр <see cref="ProductStock"/>
        /// </summary>
        /// <param name="product">Продукт</param>
        /// <param name="batches">Партии продукта</param>
        /// <param name="undistributedProducts">Нераспределенные отпечатанные элементы меню</param>
        /// <param name="distributedProducts">Распределенные отпечатанные элементы меню</param>
        /// <param name="lastEditInfo">Данные о последних изменениях после возможного списания продуктов,
        /// может быть равно <c>null</c></param>
        private ProductStock(IProduct product, List<ProductBatch> batches,
            List<UndistributedReleasedProduct> undistributedProducts,
            List<DistributedReleasedProduct> distributedProducts, ProductStockEditInfo lastEditInfo)
        {
            this.product = product;
            this.batches = batches;
            this.undistributedProducts = undistributedProducts;
            this.distributedProducts = distributedProducts;
            this.lastEditInfo = lastEditInfo;
        }

        /// <summary>
        /// Продукт
        /// </summary>
        public IProduct Product => product;

        /// <summary>
        /// Партии продукта
        /// </summary>
        public IEnumerable<ProductBatch> Batches => batches;

        /// <summary>
        /// Распределенные отпечатанные элементы меню
        /// </summary>
        public IEnumerable<DistributedReleasedProduct> DistributedProducts => distributedProducts;

        /// <summary>
        /// Данные о последних изменениях после возможного списания продуктов
        /// </summary>
        public ProductStockEditInfo LastEditInfo => lastEditInfo;

        /// <summary>
        /// Получить суммарное нераспределенное количество продукта
        /// </summary>
        public decimal GetTotalUndistributedAmount()
        {
            // The result is zero when every printed item has been matched to batches.
            return undistributedProducts.Sum(releasedProduct => releasedProduct.Amount);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> после приготовления
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        /// <param name="currentTime">Текущее время</param>
        /// <param name="amount">Количество приготовленного продукта</param>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.</exception>
        public ProductStock Cook(Guid userId, DateTime currentTime, decimal amount)
        {
            // Only the sign is checked here; the 3-place rule is enforced when the ProductBatch is
            // built.
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");

            List<ProductBatch> newBatches;
            List<UndistributedReleasedProduct> newUndistributedProducts;
            List<DistributedReleasedProduct> newDistributedProducts;

            // Cooked amount first covers pending printed items, and only the remainder becomes a
            // new batch at currentTime.
            AddCookedProducts(currentTime, amount, batches, out newBatches, undistributedProducts,
                out newUndistributedProducts, distributedProducts, out newDistributedProducts);

            // The edit info keeps the full cooked amount, including any part that went straight to
            // pending items, so EditCook compares against it.
            var shiftEditInfo = new ProductStockCookingEditInfo(userId, currentTime, amount);

            return new ProductStock(product, newBatches, newUndistributedProducts, newDistributedProducts, shiftEditInfo);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> после приготовления
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        /// <param name="editTime">Свойство <see cref="ProductStockEditInfo.EditTime"/>
        /// из последней записи, UnixDateTime</param>
        /// <param name="currentTime">Текущее время</param>
        /// <param name="newAmount">Новое количество приготовленного продукта</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b><paramref name="newAmount"/></b> отрицательное число.
        /// <b><paramref name="newAmount"/></b> больше, чем 3 знака после запятой.</exception>
        public ProductStock EditCook(Guid userId, DateTime editTime, DateTime currentTime, decimal newAmount)
        {
            if (newAmount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(newAmount), newAmount,
                    "Amount must be nonnegative value.");

            // операция должно быть последним изменением
            var cookingEditInfo = lastEditInfo as ProductStockCookingEditInfo;
            // Only the latest operation can be edited, and editTime must match it, so an edit
            // based on stale data fails instead of changing a newer state.
            if (cookingEditInfo == null || cookingEditInfo.EditTime != editTime)
                throw new ExpiredBatchEditException();

            // The same object is returned when the amount is unchanged, and the edit info is not
            // refreshed.
            if (cookingEditInfo.Amount == newAmount)
                return this;

            List<ProductBatch> newBatches;
            List<UndistributedReleasedProduct> newUndistributedProducts;
            List<DistributedReleasedProduct> newDistributedProducts;
            if (newAmount > cookingEditInfo.Amount)
            {
                // An increase is added as extra product with the original cooking time, so it
                // merges into the same batch rather than creating a new one.
                AddCookedProducts(cookingEditInfo.CreateTime, newAmount - cookingEditInfo.Amount, batches,
                    out newBatches, undistributedProducts, out newUndistributedProducts, distributedProducts,
                    out newDistributedProducts);
            }
            else
            {
                var reductionAmount = cookingEditInfo.Amount - newAmount;

                // редактируемой партии может уже не быть, если она полностью распределилась
                var editingBatch = batches.SingleOrDefault(batch =>
                    batch.CookingTime == cookingEditInfo.CreateTime);
                
                // A decrease can only take back product still in the batch; product already
                // matched to printed items cannot be uncooked.
                if (editingBatch == null)
                    throw new NotEnoughProductAmountException("Editing batch has been fully distributed.", decimal.Zero);

                // партия может распределиться не полностью
                if (editingBatch.Amount < reductionAmount)
                    throw new NotEnoughProductAmountException("Undistributed amount of editing batch not enough to decrease cooked amount.",
                        editingBatch.Amount);

                newUndistributedProducts = undistributedProducts;
                newDistributedProducts = distributedProducts;
                newBatches = new List<ProductBatch>(batches);

                // BinarySearch works because batches are kept sorted by cooking time and each time
                // is unique.
                var editingBatchIndex = newBatches.BinarySearch(editingBatch, BatchesComparer);
                // если останется ноль, ProductBatch кинет исключение ("should be only positive amount"),
                // поэтому просто удаляем целиком
                if (editingBatch.Amount == reductionAmount)
                    newBatches.RemoveAt(editingBatchIndex);
                else
                    newBatches[editingBatchIndex] = editingBatch.DecreaseAmount(reductionAmount);
            }

            // An edit down to zero clears the edit info, so the cooking can no longer be edited
            // afterwards.
            var newEditInfo = newAmount == decimal.Zero ? null : cookingEditInfo.ChangeAmount(userId, currentTime, newAmount);

            return new ProductStock(product, newBatches, newUndistributedProducts, newDistributedProducts, newEditInfo);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> после списания
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        /// <param name="currentTime">Текущее время</param>
        /// <param name="amount">Количество списанного продукта</param>
        /// <param name="masterGroup">Мастер группа для получения склада списания, не равно <c>null</c></param>
        /// <exception cref="NotEnoughProductAmountException">Суммарное количество партий меньше запрашиваемого
        /// для списания.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.</exception>
        /// <exception cref="ArgumentNullException"><b><paramref name="masterGroup"/></b> равно <c>null</c></exception>
        /// <exception cref="ProductStocksSettingsException">Не определен тип места приготовления продукта.
        /// Не определена карта мест приготовления для типа места приготовления продукта.
        /// Не определено место приготовления.
        /// Не определен склад в месте приготовления.</exception>
        public ProductStock Writeoff(Guid userId, DateTime currentTime, decimal amount, IGroup masterGroup)
        {
            if (masterGroup == null)
                throw new ArgumentNullException(nameof(masterGroup));
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");

            // The whole amount must be available before anything is changed, so a writeoff never
            // leaves part of the amount unaccounted for.
            if (batches.Sum(batch => batch.Amount) < amount)
                throw new NotEnoughProductAmountException( "Summary batches amount not enough to writeoff requested amount.",
                    batches.Sum(batch => batch.Amount));

            // The store is resolved before the batches are touched, so a settings error stops the
            // writeoff with no change.
            var storeToWriteoffFrom = GetStoreToWriteoffFrom(product, masterGroup);

            List<ProductBatch> newBatches = new List<ProductBatch>(batches);

            List<ProductBatch> writeoffBatches = new List<ProductBatch>();

            // Distribute takes from index 0, so the oldest batches are written off first. For
            // example, with batches 2 (older) and 3 and a writeoff of 4, 2 is taken from the first
            // and 1 from the second, leaving 2.
            Distribute(amount, newBatches, writeoffBatches, // исходные партии к списанию и партии после списания
                batch => batch.Amount, // кол-во в исходной партии
                (batch, subtrahendAmount) => batch.DecreaseAmount(subtrahendAmount), // актуализированная партия
                (batch, writeoffAmount) => writeoffAmount == batch.Amount ? batch : // партия для списания
                new ProductBatch(batch.CookingTime, writeoffAmount)
            );

            // The batches written off are kept in the edit info, so EditWriteoff can later return
            // exactly those cooking times.
            var newEditInfo = new ProductStockWriteoffEditInfo(userId, currentTime, writeoffBatches, storeToWriteoffFrom);

            return new ProductStock(product, newBatches, undistributedProducts, distributedProducts, newEditInfo);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> после изменения списания
        /// </summary>
        /// <param name="userId">Id пользователя</param>
        /// <param name="editTime">Свойство <see cref="ProductStockEditInfo.EditTime"/>
        /// из последней записи, UnixDateTime</param>
        /// <param name="currentTime">Текущее время</param>
        /// <param name="newAmount">Новое количество списанного продукта</param>
        /// <exception cref="NotEnoughProductAmountException">Суммарное количество партий меньше запрашиваемого
        /// для списания при уже произведенных операциях с партиями.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="newAmount"/></b> отрицательное число.
        /// <b><paramref name="newAmount"/></b> больше, чем 3 знака после запятой.</exception>
        public ProductStock EditWriteoff(Guid userId, DateTime editTime, DateTime currentTime, decimal newAmount)
        {

            if (newAmount < decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(newAmount), newAmount,
                    "Amount must be nonnegative value.");

            // если не последняя операция, нет смысла делать что-либо
            var writeoffEditInfo = lastEditInfo as ProductStockWriteoffEditInfo;
            // Only the latest writeoff with a matching editTime can be edited.
            if (writeoffEditInfo == null || writeoffEditInfo.EditTime != editTime)
                throw new ExpiredWriteoffEditException();
            // старым количеством считаем не создаваемую партию, так как она могла сократиться после накладывающихся операций
            var oldAmount = writeoffEditInfo.TotalAmount;
            if (oldAmount == newAmount)
                return this;

            if (newAmount > oldAmount)
            {
                var needToAddAmount = newAmount - oldAmount;

                // Only the extra amount needs to be available, because the original writeoff
                // already left stock.
                if (batches.Sum(batch => batch.Amount) < needToAddAmount)
                    throw new NotEnoughProductAmountException(
                        "Summary batches amount not enough to writeoff requested additional amount.",
                        batches.Sum(batch => batch.Amount));

                var newBatches = new List<ProductBatch>(batches);
                var writeoffBatches = new List<ProductBatch>();

                Distribute(needToAddAmount, newBatches, writeoffBatches, // исходные партии к списанию и партии после списания
                    batch => batch.Amount, // кол-во в исходной партии
                    (batch, subtrahendAmount) => batch.DecreaseAmount(subtrahendAmount),
                    (batch, writeoffAmount) => writeoffAmount == batch.Amount ? batch :
                        new ProductBatch(batch.CookingTime, writeoffAmount));


                // The extra batches are merged by cooking time into the recorded ones, so a later
                // decrease sees one entry per time.
                var additionalEditInfo = writeoffEditInfo.ChangeBatches(userId, currentTime,
                    MergeBatches(writeoffEditInfo.Batches, writeoffBatches));

                return new ProductStock(product, newBatches, undistributedProducts, distributedProducts, additionalEditInfo);
            }
            
            // oldAmount > newAmount
            List<ProductBatch> returnBatches;
            ProductStockWriteoffEditInfo newEditInfo;
            // Returning everything also clears the edit info, so the writeoff can no longer be
            // edited.
            if (newAmount == decimal.Zero)
            {
                returnBatches = writeoffEditInfo.Batches.ToList();
                newEditInfo = null;
            }
            else
            {
                var returnedAmount = oldAmount - newAmount;
                returnBatches = new List<ProductBatch>();
                var newBatches = writeoffEditInfo.Batches.ToList();
                
                // показания уже распределившихся партий не положено изменять,
                // поэтому распределяем в обратном порядке (с единственной парой ключ-значение для определения партии),
                // фактически возвращая на склад самые свежие списанные продукты 
                Distribute(returnedAmount, newBatches, returnBatches,
                    batches =>
                    {
                        // Taking the last item returns the newest written-off batches first. For
                        // example, with recorded batches 2 (older) and 2 and a return of 3, 2
                        // comes from the newer and 1 from the older.
                        int lastIndex = batches.Count - 1;
                        return Tuples.Pair(batches[lastIndex], lastIndex);
                    },
                    batch => batch.Amount,
                    (batch, subtrahendAmount) => batch.DecreaseAmount(subtrahendAmount),
                    (batch, returnedAmount_) => returnedAmount_ == batch.Amount ? batch :
                        new ProductBatch(batch.CookingTime, returnedAmount_));

                // Reversing restores oldest-first order before the return is added back to stock.
                returnBatches.Reverse();

                newEditInfo = writeoffEditInfo.ChangeBatches(userId, currentTime, newBatches);
            }

            var newStockBatches = batches;
            var newUndistributedProducts = undistributedProducts;
            var newDistributedProducts = distributedProducts;
            foreach (var batch in returnBatches)
            {
                // Returned product goes through AddCookedProducts, so it first covers pending
                // printed items before becoming stock again.
                AddCookedProducts(batch.CookingTime, batch.Amount, newStockBatches, out newStockBatches,
                    newUndistributedProducts, out newUndistributedProducts, newDistributedProducts,
                    out newDistributedProducts);
            }

            return new ProductStock(product, newStockBatches, newUndistributedProducts, newDistributedProducts,
                newEditInfo);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> с полным списанием партий
        /// </summary>
        public ProductStock WriteoffAll()
        {
            // The same object is returned when there is nothing to clear.
            return batches.Count == 0 && lastEditInfo == null
                ? this
                : new ProductStock(product, new List<ProductBatch>(), undistributedProducts, distributedProducts, null);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> с новой информацией от ресторана
        /// об уже распечатанных элементах
        /// </summary>
        /// <param name="newDistributedProducts">Информация от ресторана об уже распечатанных элементах, не равно <c>null</c></param>
        /// <exception cref="ArgumentNullException"><b><paramref name="newDistributedProducts"/></b> равно <c>null</c>.</exception>
        public ProductStock PruneOutdatedInfo(IEnumerable<DistributedReleasedProduct> newDistributedProducts)
        {
            if (newDistributedProducts == null)
                throw new ArgumentNullException(nameof(newDistributedProducts));

            // Distributed items are replaced by the given list and the edit info is cleared, so no
            // earlier operation can be edited after this.
            return new ProductStock(product, batches, undistributedProducts, newDistributedProducts.ToList(), null);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> с распределением отпечатанного элемента
        /// </summary>
        /// <param name="id">Id отпечатанного продукта</param>
        /// <param name="amount">Количество распределенного продукта</param>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.</exception>
        public ProductStock ReleaseProduct(Guid id, decimal amount)
        {
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");

            List<ProductBatch> newBatches;
            List<UndistributedReleasedProduct> newUndistributedProducts;
            List<DistributedReleasedProduct> newDistributedProducts;
            // With no stock, the whole amount waits as a pending item until more is cooked.
            if (batches.Count == 0)
            {
                newBatches = batches;
                newDistributedProducts = distributedProducts;
                newUndistributedProducts = new List<UndistributedReleasedProduct>(undistributedProducts)
                {
                    new UndistributedReleasedProduct(id, amount)
                };
            }
            else
            {
                var restAmount = amount;

                newBatches = new List<ProductBatch>(batches);
                newDistributedProducts = new List<DistributedReleasedProduct>(distributedProducts);
                // Метод Distribute изменяет исходные списки партий-распределений, а сообщать о ошибках распределения нельзя.
                // По этой причине передаем копии списков
                restAmount = Distribute(restAmount, newBatches, newDistributedProducts,
                    batch => batch.Amount, // кол-во партии
                    (batch, subtrahendAmount) => batch.DecreaseAmount(subtrahendAmount), // актуализированная партия
                    // информация о распределении и о количестве распределенного продукта
                    (batch, distributedAmount) => new DistributedReleasedProduct(id, batch.CookingTime, distributedAmount));

                // все распределено
                if (restAmount <= decimal.Zero)
                    newUndistributedProducts = undistributedProducts;
                else // не хватило товаров на момент отправки заказа
                {
                    newUndistributedProducts = new List<UndistributedReleasedProduct>(undistributedProducts);
                    newUndistributedProducts.Add(new UndistributedReleasedProduct(id, restAmount));
                }
            }

            return new ProductStock(product, newBatches, newUndistributedProducts, newDistributedProducts, lastEditInfo);
        }

        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/> с возвратом отпечатанного элемента
        /// </summary>
        /// <param name="id">Id отпечатанного продукта</param>
        /// <param name="printTime">Время печати</param>
        /// <param name="amount">Возвращаемое количество</param>
        /// <exception cref="ArgumentOutOfRangeException"><b><paramref name="amount"/></b> не положительное число.
        /// <b><paramref name="amount"/></b> больше, чем 3 знака после запятой.</exception>
        public ProductStock ReturnProduct(Guid id, DateTime printTime, decimal amount)
        {
            if (amount <= decimal.Zero)
                throw new ArgumentOutOfRangeException(nameof(amount), amount, "Amount must be positive value.");

            var restAmount = amount;

            // Если продукты не успели распределиться, то возвращаем их в нераспределенные продукты
            UndistributedReleasedProduct undistributedProduct = undistributedProducts.SingleOrDefault(x => x.Id == id);

            List<UndistributedReleasedProduct> newUndistributedProducts;
            if (undistributedProduct != null)
            {
                if (undistributedProduct.Amount > restAmount)
                {
                    // Уменьшаем количество необходимых вернуть продуктов
                    newUndistributedProducts = undistributedProducts
                        .Select(x => x != undistributedProduct ? x : new UndistributedReleasedProduct(id, undistributedProduct.Amount - restAmount))
                        .ToList();

                    restAmount = decimal.Zero;
                }
                else
                {
                    // The pending entry is removed entirely when the return covers it, and the
                    // rest of the return goes to distributed shares.
                    newUndistributedProducts = undistributedProducts.Where(x => x != undistributedProduct).ToList();
                    restAmount -= undistributedProduct.Amount;
                }

                // Если уже нечего больше возвращать, сохраняем изменения
                if (restAmount <= decimal.Zero)
                    return new ProductStock(product, batches, newUndistributedProducts, distributedProducts, lastEditInfo);
            }
            else
                newUndistributedProducts = undistributedProducts;

            var releasedProducts = new List<DistributedReleasedProduct>(distributedProducts);
            var returnedBatches = new List<ProductBatch>();

            // Находим продукты, которые уже очевидно распределились
            restAmount = Distribute(restAmount, releasedProducts, returnedBatches,
                // партия, согласно которой будет производиться распределение
                dps =>
                {
                    // The earliest-cooked share of this item is returned first; null ends the loop
                    // once the item has no shares left.
                    DistributedReleasedProduct lastDistributedProduct = dps
                        .Where(dp => dp.Id == id)
                        .OrderBy(dp => dp.CookingTime)
                        .FirstOrDefault();

                    return lastDistributedProduct == null ? default(Pair<DistributedReleasedProduct, int>?) :
                        Tuples.Pair(lastDistributedProduct, dps.IndexOf(lastDistributedProduct));
                },
                distributedProduct => distributedProduct.Amount, // кол-во партии
                (distributedProduct, subtrahendAmount) => distributedProduct.DecreaseAmount(subtrahendAmount), // актуализированная партия
                // партия товаров, которые возвращаем
                (distributedProduct, returnedAmount) => new ProductBatch(distributedProduct.CookingTime, returnedAmount));

            // Если не все продукты вернулись в распределенные, то остальное вернем без даты печати
            // т.к. не уверены когда было распечатано (точнее известно что позже той даты, когда продукт был отправлен в ресторан)
            if (restAmount > decimal.Zero)
                returnedBatches.Add(new ProductBatch(printTime, restAmount));

            // условимся о партиях, отсортированных по времени приготовления
            returnedBatches.Sort(BatchesComparer);
            // добавляем конечные партии в партии ProductStock без учета времен приготовления
            List<ProductBatch> resultBatches = batches;
            foreach (ProductBatch returnedBatch in returnedBatches)
            {
                // Each returned batch is added in turn and can be matched to pending printed items
                // first.
                AddCookedProducts(
                    returnedBatch.CookingTime, returnedBatch.Amount,
                    resultBatches, out resultBatches,
                    newUndistributedProducts, out newUndistributedProducts,
                    releasedProducts, out releasedProducts
                );
            }

            return new ProductStock(product, resultBatches, newUndistributedProducts, releasedProducts, lastEditInfo);
        }
        
        /// <summary>
        /// Получить новый экземпляр <see cref="ProductStock"/>, очищенный от распределенных отпечатанных элементов,
        /// помеченных на удаление в ресторане; метод не действует на кэш <see cref="ProductStock"/> ипоэтому лишние
        /// распределенные элементы будут уже не раз прочитаны, но так как это нужно для очистки элементов в ресторане,
        /// то это приемлемо    
        /// </summary>
        public ProductStock ClearDistributedReleasedProducts(ISet<Guid> deletedProductIds)
        {
            if (deletedProductIds == null)
                throw new ArgumentNullException(nameof(deletedProductIds));
            // если нечего очищать, то возвращаем null
            if (!DistributedProducts.Any(distributedProduct => deletedProductIds.Contains(distributedProduct.Id)))
                return null;

            var distributedProductsCleared = DistributedProducts.Where(distributedProduct => !deletedProductIds.Contains(distributedProduct.Id)).ToList();

            return new ProductStock(product, batches, undistributedProducts, distributedProductsCleared, lastEditInfo);
        }

        /// <summary>
        /// Объединить партии продукта
        /// </summary>
        /// <param name="batches">Партии для объединения</param>
        /// <param name="additionalBatch">Партия для объединения</param>
        private static List<ProductBatch> MergeBatches(IEnumerable<ProductBatch> batches, ProductBatch additionalBatch)
        {
            var mergedBatches = new List<ProductBatch>(batches);
            AddBatchToSortedList(mergedBatches, additionalBatch);
            return mergedBatches;
        }

        /// <summary>
        /// Объединить партии продукта
        /// </summary>
        /// <param name="batches">Партии для объединения</param>
        /// <param name="additionalBatches">Партии для объединения</param>
        private static List<ProductBatch> MergeBatches(IEnumerable<ProductBatch> batches, IEnumerable<ProductBatch> additionalBatches)
        {
            var mergedBatches = new List<ProductBatch>(batches);
            foreach (var additionalBatch in additionalBatches)
            {
                AddBatchToSortedList(mergedBatches, additionalBatch);
            }
            return mergedBatches;
        }

        /// <summary>
        /// Добавляет партию в отсортированный список либо объединяет в существующую партию
        /// </summary>
        /// <param name="batches">Отсортированный список партий</param>
        /// <param name="batch">Партия для объединения</param>
        private static void AddBatchToSortedList(List<ProductBatch> batches, ProductBatch batch)
        {
            // Batches are looked up by cooking time only, so a batch with an existing time is
            // merged and never added twice.
            var index = batches.BinarySearch(batch, BatchesComparer);
            if (index < 0)
            {
                // The complement of a negative BinarySearch result is the insertion index that
                // keeps the list sorted.
                batches.Insert(~index, batch);
            }
            else
            {
                batches[index] = batches[index].MergeWith(batch);
            }
        }

        /// <summary>
        /// Добавляет приготовленные продукты их распределения и партии
        /// </summary>
        /// <param name="cookingTime">Время приготовления</param>
        /// <param name="amount">Количество добавляемого продукта</param>
        /// <param name="currentBatches">Список текущих партий <see cref="ProductStock.batches"/></param>
        /// <param name="newBatches">Результирующий список партий <see cref="ProductStock.batches"/></param>
        /// <param name="currentUndistributedProducts">Список текущих нераспределенных отпечатанных элементов <see cref="ProductStock.undistributedProducts"/></param>
        /// <param name="newUndistributedProducts">Результирующий список нераспределенных отпечатанных элементов <see cref="ProductStock.undistributedProducts"/></param>
        /// <param name="currentDistributedProducts">Список текущих распределенных отпечатанных элементов  <see cref="ProductStock.distributedProducts"/></param>
        /// <param name="newDistributedProducts">Результирующий список распределенных отпечатанных элементов <see cref="ProductStock.distributedProducts"/></param>
        private static void AddCookedProducts(
            DateTime cookingTime, decimal amount,
            List<ProductBatch> currentBatches, out List<ProductBatch> newBatches,
            List<UndistributedReleasedProduct> currentUndistributedProducts, out List<UndistributedReleasedProduct> newUndistributedProducts,
            List<DistributedReleasedProduct> currentDistributedProducts, out List<DistributedReleasedProduct> newDistributedProducts
            )
        {
            // With no pending items the whole amount becomes a batch and the lists are shared
            // without copying.
            if (currentUndistributedProducts.Count == 0)
            {
                // вставка в список batches, вставка нераспределенного продукта не требуется
                newBatches = MergeBatches(currentBatches, new ProductBatch(cookingTime, amount));
                newUndistributedProducts = currentUndistributedProducts;
                newDistributedProducts = currentDistributedProducts;
            }
            else
            {
                newUndistributedProducts = new List<UndistributedReleasedProduct>(currentUndistributedProducts);
                newDistributedProducts = new List<DistributedReleasedProduct>(currentDistributedProducts);
                // распределяем отпечатанный продукт для учета товаров из заказов, приготовленных да обновления
                var cookedAmount = Distribute(amount, newUndistributedProducts, newDistributedProducts,
                    // вместе с итерацией по списку может меняться исходный список, нужно брать индекс первой записи
                    undistributedProduct => undistributedProduct.Amount, // кол-во партии
                    (undistributedProduct, subtrahendAmount) => undistributedProduct.DecreaseAmount(subtrahendAmount), // актуализированная партия
                    // информация о распределении и о количестве распределенного продукта
                    (undistributedProduct, distributedAmount) => new DistributedReleasedProduct(undistributedProduct.Id, cookingTime,
                        distributedAmount));

                // добавляем новую партию сразу с уменьшившимся количеством
                newBatches = cookedAmount > decimal.Zero ? MergeBatches(currentBatches, new ProductBatch(cookingTime, cookedAmount)) : currentBatches;
            }
        }

        /// <summary>
        /// Выполнить распределение
        /// </summary>
        /// <typeparam name="TDistributed">Тип распределяемого объекта</typeparam>
        /// <typeparam name="TDistributionResult">Тип объекта, полученного в процессе распределения</typeparam>
        /// <param name="amount">Распределяемое количество</param>
        /// <param name="itemsToDistribute">Распределяемые партии, из которых вычитается количество, полученное
        /// в результате распределения; если объект для распределения полностью распределился, удаляется из списка</param>
        /// <param name="distributionResults">Результаты распределения, добавляются в список</param>
        /// <param name="getAmount">Функция, возвращающая количество распределяемого объекта</param>
        /// <param name="decreaseAmount">Функция, возвращающая распределяемый объект c уменьшенным количеством</param>
        /// <param name="createDistributionResult">Функция, возвращающая результат распределения на основании распределяемого объекта и
        /// вычитаемого количества предметов; если вычитаемое количество равно количеству в объекте, то функция может вернуть то же самое
        /// значение, что и <b>itemToDistribute</b></param>
        private static decimal Distribute<TDistributed, TDistributionResult>(
            decimal amount,
            List<TDistributed> itemsToDistribute, List<TDistributionResult> distributionResults,
            Func<TDistributed, decimal> getAmount, Func<TDistributed, decimal, TDistributed> decreaseAmount,
            Func<TDistributed, decimal, TDistributionResult> createDistributionResult
            )
        {
            return Distribute(
                amount, itemsToDistribute, distributionResults,
                // согласно индексу 0 в списке требуется произвести распределение,
                // список, в котором удаляется партия, полностью распределившаяся, либо уменьшается кол-во в партии,
                // если распределилась не полностью, все партии распределяются в порядке следования в списке
                items => Tuples.Pair(items[0], 0),
                getAmount, decreaseAmount, createDistributionResult);
        }

        /// <summary>
        /// Выполнить распределение
        /// </summary>
        /// <typeparam name="TDistributed">Тип распределяемого объекта</typeparam>
        /// <typeparam name="TDistributionResult">Тип объекта, полученного в процессе распределения</typeparam>
        /// <param name="amount">Распределяемое количество</param>
        /// <param name="itemsToDistribute">Распределяемые партии для распределения, из которых вычитается
        /// количество, полученное в результате распределения; если объект для распределения полностью
        /// распределился, удаляется из списка промежуточного распределения и принадлежащего ему списка</param>
        /// <param name="distributionResults">Результаты распределения, добавляются в список</param>
        /// <param name="getItemToDistributeWithIndex">Функция, возвращающая распределяемый объект и его индекс в списке;
        /// котнретнная логика объявлена снаружи для возможности реализации распределения как обычного, так и в обратном
        /// порядке; распределение объекта останавливается, если функция возвращает <b>null</b></param>
        /// <param name="getAmount">Функция, возвращающая количество распределяемого объекта</param>
        /// <param name="decreaseAmount">Функция, возвращающая распределяемый объект c уменьшенным количеством</param>
        /// <param name="createDistributionResult">Функция, возвращающая результат распределения на основании распределяемого объекта и
        /// вычитаемого количества предметов; если вычитаемое количество равно количеству в объекте, то функция может вернуть то же самое
        /// значение, что и <b>itemToDistribute</b></param>
        private static decimal Distribute<TDistributed, TDistributionResult>(
            decimal amount,
            List<TDistributed> itemsToDistribute, List<TDistributionResult> distributionResults,
            Func<List<TDistributed>, Pair<TDistributed, int>?> getItemToDistributeWithIndex,
            Func<TDistributed, decimal> getAmount, Func<TDistributed, decimal, TDistributed> decreaseAmount,
            Func<TDistributed, decimal, TDistributionResult> createDistributionResult)
        {
            decimal restAmount = amount;
            // The loop stops when the amount is covered or the list is empty, and the remainder is
            // returned to the caller.
            while (restAmount > decimal.Zero && itemsToDistribute.Count > 0)
            {
                Pair<TDistributed, int>? itemToDistributeWithIndex = getItemToDistributeWithIndex(itemsToDistribute);
                // если нечего распределять, заканчиваем распределение
                if (itemToDistributeWithIndex == null)
                    break;
                TDistributed itemToDistribute = itemToDistributeWithIndex.Value.First;
                int index = itemToDistributeWithIndex.Value.Second;

                decimal itemAmount = getAmount(itemToDistribute);
                // автоматически учитывается, что количества не отрицательные
                decimal distributedAmount = Math.Min(restAmount, itemAmount);

                restAmount -= distributedAmount;
                // если все, что было в партии, распределилось, то удаляем запись, иначе уменьшаем на потраченное на распределение
                if (itemAmount == distributedAmount)
                    itemsToDistribute.RemoveAt(index);
                else
                    itemsToDistribute[index] = decreaseAmount(itemToDistribute, distributedAmount);

                // The result is created from the item before it was decreased, so it carries that
                // item's original identity and time.
                distributionResults.Add(createDistributionResult(itemToDistribute, distributedAmount));
            }

            return restAmount;
        }

        /// <summary>
        /// Получить склад для списания продукта
        /// </summary>
        /// <param name="product">Продукт</param>
        /// <param name="masterGroup">Мастер-группа</param>
        /// <exception cref="ArgumentNullException"><b><paramref name="product"/></b> или <b><paramref name="masterGroup"/></b> равны <c>null</c>.</exception>
        /// <exception cref="ProductStocksSettingsException">Не определен тип места приготовления продукта.
        /// Не определена карта мест приготовления для типа места приготовления продукта.
        /// Не определено место приготовления.
        /// Не определен склад в месте приготовления.</exception>
        public static IStore GetStoreToWriteoffFrom(IProduct product, IGroup masterGroup)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (masterGroup == null)
                throw new ArgumentNullException(nameof(masterGroup));

            ICookingPlaceType productCookingPlaceType = product.CookingPlaceType;
            if (productCookingPlaceType == null)
                throw new InvalidCookingPlaceTypeSettingsException(product);

            ICookingPlaceTypeSettings cookingPlaceMap;
            // The store comes from the master group's default map for the product's cooking place
            // type; a missing entry is a settings error.
            if (!masterGroup.DefaultCookingPlaceMap.TryGetValue(productCookingPlaceType, out cookingPlaceMap))
                throw new InvalidCookingPlaceMapSettingsException(product, masterGroup, productCookingPlaceType);

            var cookingPlaceStore = cookingPlaceMap.CookingPlace.Store;

            if (cookingPlaceStore == null)
                throw new InvalidCookingPlaceStoreSettingsException(product, cookingPlaceMap.CookingPlace);

            return cookingPlaceStore;
        }
    }
}
