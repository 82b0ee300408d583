using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Reactive;
using Brarovo.Framework.Data.Linq;
using Brarovo.Framework.Threading;
using WhitelistTypeDescr = Brarovo.Framework.Data.Linq.WhitelistTypeDescriptor;

namespace Brarovo.Data
{
    /// <summary>
    /// Интерфейс сервиса работы с хранилищами.
    /// </summary>
    [AsyncRequestContract]
    public interface IStoreService
    {
        /// <summary>
        /// Вычисление себестоимости блюд и продуктов для отдела
        /// </summary>
        /// <param name="department">Отдел</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        /// <returns>Словарь: Продукт -> Себестоимость и выход продукта
        /// Содержит себестоимости всех продуктов, которые встречгаются в карточках блюд отдела.
        /// В случае нескольких мест хранения у продукта, будет взята минимальная себестоимость.
        /// Если продукт - полуфабрикат, то будет вычислена его выходная себестоимость и отнормирована в соответствии
        /// с его выходом
        /// </returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, ProductCostAndOutput>), typeof(ProductCostAndOutput), typeof(WithCost<Product>), typeof(User))]
        IServiceMethodCall<Dictionary<Product, ProductCostAndOutput>> ComputeProductCostPricesByDepartment(DepartmentEntity department,
            bool withEstimatedPurchasePrices);

        /// <summary>
        /// Создает внутреннее перемещение из предложенного перечня товаров, если не для пары продукт-точка нету предложенного перемещения.
        /// </summary>
        /// <param name="goodRecords">Предлагаемый перечень товаров для создания перемещений по точкам хранения</param>
        /// <param name="department">Подразделение перемещает</param>
        /// <param name="defaultStore">Точка хранения по умолчанию</param>
        /// <returns>Словарь с созданными документами или null, если ничего создавать не нужно или если нету прав на провеерку баланса.</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Store, InternalTransfer>))]
        IServiceMethodCall<Dictionary<Store, InternalTransfer>> CreateInternalTransfersForStores(List<GoodRecord> goodRecords, DepartmentEntity department, Store defaultStore);

        /// <summary>
        /// Добавить / отредактировать сертификат
        /// </summary>
        /// <param name="certificate">Сертификат</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Certificate), typeof(Store), typeof(DepartmentEntity), typeof(User),
            typeof(ExceptServerException), typeof(PermissionValidationException))]
        IServiceMethodCall<object> CreateOrUpdateCertificate(Brarovo.Framework.Data.ByValue<Certificate> certificate);

        /// <summary>
        /// Удалит/восстановит сертификат
        /// </summary>
        /// <param name="certificate">Сертификат</param>
        /// <param name="delete">Удалить или восстановить</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Certificate), typeof(Store), typeof(DepartmentEntity), typeof(User))]
        IServiceMethodCall<object> DeleteCertificate(Certificate certificate, bool delete);

        /// <summary>
        /// Delete store
        /// </summary>
        /// <param name="store">store to be deleted</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Store), typeof(DepartmentEntity))]
        IServiceMethodCall<object> DeleteStore(Store store);

        /// <summary>
        /// Раскидать недостачу по сотрудникам.
        /// ВАЖНО! ПЕРЕД ВЫЗОВОМ ЭТОГО МЕТОДА ИНВЕНТАРИЗАЦИЯ ДОЛЖНА БЫТЬ СОХРАНЕННОЙ!
        /// </summary>
        /// <param name="inventoryId">идентификатор инвентаризации</param>
        /// <param name="users">словарь сотрудник - сумма недостачи</param>
        /// <param name="comment">комментарий причины</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(User), typeof(Store), typeof(DepartmentEntity))]
        IServiceMethodCall<object> DistributeInventoryShortage(Guid? inventoryId, Dictionary<User, decimal> users, string comment);

        /// <summary>
        /// Вычисляет прайс код товаров по переданным комбинациям размера и мест хранения с учетом предварительных расходов
        /// </summary>
        /// <param name="keys">Ключи "размер продукта - место хранения"</param>
        /// <param name="date">Дата и время для вычисления количества и прайс кода продуктов</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        /// <returns>Словарь "размер продукта - место хранения" - "прайс код товара"</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>), typeof(ProductSizeStoreKey), typeof(ProductSize), typeof(EvaluableDecimalValue), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<ProductSizeStoreKey, EvaluableDecimalValue>> GetCostPricesByDateForPairs(HashSet<ProductSizeStoreKey> keys, DateTime? date,
            bool withEstimatedPurchasePrices);

        /// <summary>
        /// Вычисляет прайс коды для переданного места хранения с учетом предварительных расходов
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="store">Место хранения</param>
        /// <param name="products">Продукты</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        /// <returns>Словарь продуктов и их цен себестоимости</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, EvaluableDecimalValue>), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<Product, EvaluableDecimalValue>> GetCostPricesByDateForProducts(DateTime? date, Store store, ICollection<Product> products,
            bool withEstimatedPurchasePrices);

        /// <summary>
        /// Метод предназначен для поиска уникальных продуктов с изменениями и возвращает их с заявленными прайс кодами
        /// </summary>
        /// <param name="dateOne">Дата и время первой границы</param>
        /// <param name="dateTwo">Дата и время втрой границы</param>
        /// <param name="departments">Отделы</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        /// <returns>Словарь: продукт - старый и текущий прайс коды</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(List<Dictionary<Product, CostPriceChangeItem>>), typeof(FormulaException))]
        IServiceMethodCall<List<Dictionary<Product, CostPriceChangeItem>>> GetCostPricesByDepartments(DateTime? dateOne, DateTime? dateTwo,
            HashSet<DepartmentEntity> departments, bool withEstimatedPurchasePrices);

        /// <summary>
        /// Вычисляет прайс коды для переданного места хранения с учетом предварительных расходов
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="store">Место хранения</param>
        /// <param name="products">Продукты</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        /// <returns>Словарь продуктов и их цен себестоимости</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, EvaluableDecimalValue>), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<Product, EvaluableDecimalValue>> GetIngredientWiseProductCostsForProducts(DateTime? date, Store store, ICollection<Product> products,
            bool withEstimatedPurchasePrices);

        /// <summary>
        /// Получить списание/премии за инвентаризацию
        /// </summary>
        /// <param name="inventoryId">идентификатор инвентаризации</param>
        /// <returns>транзакции инвентаризации</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(PenaltyOrBonusTransaction), typeof(User), typeof(WithCost<Product>))]
        IServiceMethodCall<List<PenaltyOrBonusTransaction>> GetInventoryPenalties(Guid? inventoryId);

        /// <summary>
        /// Вычисляет последние цены себестоимости, ручные цены, цены из приходных определенных пользователем документов и предварительных приходов на дату
        /// и словарь в котором ключ - мест хранения и значение - словарь из продуктов с ценами
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="stores">Мест хранения</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Store, Dictionary<Product, EvaluableDecimalValue>>), typeof(WithCost<Product>), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<Store, Dictionary<Product, EvaluableDecimalValue>>> GetLastProductCostsByStores(DateTime? date, ICollection<Store> stores);

        /// <summary>
        /// Вычисляет текущую себестоимость для отделов на определённую дату и словарь в котором ключ - отдел и значение - словарь с продуктом и ценой.
        /// </summary>
        /// <param name="date">Время и дата.</param>
        /// <returns>Словарь с отделом, продуктом и ценой.</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<DepartmentEntity, Dictionary<Product, EvaluableDecimalValue>>), typeof(DepartmentEntity), typeof(Product), typeof(EvaluableDecimalValue), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Product, EvaluableDecimalValue>>> GetNonEstimatedProductsCost(DateTime? date);

        /// <summary>
        /// Вычисляет цены себестоимости для товаров на дату с учетом плавающей средней себестоимости. Учитывает только приходные определённые пользователем документы.
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="stores">Мест хранения</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, decimal>))]
        IServiceMethodCall<Dictionary<Product, decimal>> GetNonEstimatedSlidingProductCosts(DateTime? date, ICollection<Store> stores);

        /// <summary>
        /// Вычисляет цены себестоимости для товаров на дату с учетом плавающей средней себестоимости. Учитывает только приходные определённые пользователем документы.
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="stores">Мест хранения</param>
        /// <param name="products">Продукты</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, decimal>))]
        IServiceMethodCall<Dictionary<Product, decimal>> GetNonEstimatedSlidingProductCostsForProducts(DateTime? date, ICollection<Store> stores, ICollection<Product> products);

        /// <summary>
        /// Мето созвращает оперативную себестоимость блюд(которые входят в оборот)
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="departments">Отделы</param>
        /// <returns>
        /// Словарь:
        ///         ключ
        ///             Подразделение
        ///         значение
        ///             Словарь:
        ///                  ключ
        ///                      Блюдо
        ///                  значение
        ///                      Цена 
        /// </returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<DepartmentEntity, Dictionary<Product, EvaluableDecimalValue>>), typeof(DepartmentEntity), typeof(Product), typeof(EvaluableDecimalValue), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<DepartmentEntity, Dictionary<Product, EvaluableDecimalValue>>> GetOperatingCostsForDateAndDepartments(DateTime? date, ICollection<DepartmentEntity> departments);

        /// <summary>
        /// Метод возвращает множество подготовленных продуктов на определённую дату.
        /// Под подготовленными продуктами подразумеваются продукты с такими статусами, как Подготавливается или ОтмеченДляНакопления.
        /// </summary>
        /// <param name="date">Дата и время.</param>
        /// <param name="store">Торговый объект</param>
        ///<return>Множество продуктов из подготавливаемых.</return>
        [AsyncContractMethod]
        IServiceMethodCall<HashSet<Product>> GetPreparedProductsOnStore(DateTime? date, Store store);

        /// <summary>
        /// Возвращает себестоимости выходных продуктов для переданного отдела
        /// </summary>
        /// <param name="department">Отдел</param>
        /// <param name="assemblyChart">Сборочная карточка, с которой готовятся продукты</param>
        /// <param name="date">Дата и время для вычисления себестоимости</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, ProductCostAndOutput>), typeof(ProductCostAndOutput), typeof(WithCost<Product>))]
        IServiceMethodCall<Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByAssemblyChartsAndDate(DepartmentEntity department,
            AssemblyChart assemblyChart, DateTime? date, bool withEstimatedPurchasePrices);

        /// <summary>
        /// Вычисляет себестоимости продуктов для переданного отдела
        /// </summary>
        /// <param name="department">Отдел</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, ProductCostAndOutput>), typeof(ProductCostAndOutput), typeof(WithCost<Product>), typeof(DepartmentEntity))]
        IServiceMethodCall<Dictionary<Product, ProductCostAndOutput>> GetProductCostPricesByDepartment(DepartmentEntity department, bool withEstimatedPurchasePrices);

        /// <summary>
        /// Получение продуктов, которые были использованы в документах (инвентаризации, перемещения, списания), с фильтрацией на переданные продукты и дату
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="products">Продукты</param>
        /// <param name="departments">Множество отделов</param>
        /// <returns>Использованные в документах продукты. Без учета синхронизации базы данных</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(ICollection<Product>))]
        IServiceMethodCall<ICollection<Product>> GetProductUsages(DateTime? date, ICollection<Product> products, HashSet<DepartmentEntity> departments);

        /// <summary>
        /// Получить все документы использовавшие продукт
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="product">Продукт</param>
        /// <param name="departments">Множество отделов</param>
        /// <returns>Все документы и операции использовавшие продукт.</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IStoreOperation), typeof(AbstractDocument), typeof(PurchaseDocument), typeof(SupplierPaymentsDocument), 
            typeof(CostPriceDocument), typeof(WriteoffDocument), typeof(InternalTransfer), typeof(IncomingInvoice), typeof(OutgoingInvoice), 
            typeof(InventoryDocument), typeof(MarkdownDocument), typeof(MovementDocument), typeof(AccountingSectionInfo), typeof(AbstractOutgoingDocument), 
            typeof(MenuBreakdown), typeof(AssemblyDocument), typeof(DocumentValidationResult), typeof(ProcessedGoodException))]
        IServiceMethodCall<ProductEntryReport> GetProductUsagesByProduct(DateInfo date, Product product, HashSet<DepartmentEntity> departments);

        /// <summary>
        /// Метод для получения баланса продуктов на определённую дату.
        /// </summary>
        /// <param name="date">Дата с временем.</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, decimal>))]
        IServiceMethodCall<Dictionary<Product, decimal>> GetProductsBalanceForDate(DateInfo date);

        /// <summary>
        /// Метод возвращает множество блюд на определённую дату.
        /// </summary>
        /// <param name="date">Дата и время.</param>
        /// <param name="store">Торговый объект</param>
        ///<return>Множество продуктов.</return>
        [AsyncContractMethod]
        IServiceMethodCall<HashSet<Product>> GetProductsOnStore(DateTime? date, Store store);

        /// <summary>
        /// Вычисляет цены себестоимости для товаров на дату с учетом плавающей средней себестоимости
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="stores">Мест хранения</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, EvaluableDecimalValue>), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCosts(DateTime? date, ICollection<Store> stores, bool withEstimatedPurchasePrices);

        /// <summary>
        /// Вычисляет цены себестоимости для товаров на дату с учетом плавающей средней себестоимости
        /// </summary>
        /// <param name="date">Дата и время</param>
        /// <param name="stores">Мест хранения</param>
        /// <param name="products">Продукты</param>
        /// <param name="withEstimatedPurchasePrices">Учитывать предварительные приходы</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, EvaluableDecimalValue>), typeof(FormulaException))]
        IServiceMethodCall<Dictionary<Product, EvaluableDecimalValue>> GetSlidingAvgProductCostsForProducts(DateTime? date, ICollection<Store> stores, ICollection<Product> products, bool withEstimatedPurchasePrices);

        /// <summary>
        /// Метод для получения баланса на определённую дату.
        /// </summary>
        /// <param name='store'>Торговый объект.</param>
        /// <param name='timestamp'>Дата и время.</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<WhitelistTypeDescriptor.FakeCatProduct, decimal>), typeof(IStoreProductsBalance<WhitelistTypeDescriptor.FakeCatProduct>), typeof(StoreBalance))]
        IServiceMethodCall<StoreBalance> GetStoreBalance(DateTime? timestamp, Store store);

        /// <summary>
        /// Метод для получения баланса на определённую дату.
        /// </summary>
        /// <param name='store'>Торговый объект.</param>
        /// <param name="products">Продукты.</param>
        /// <param name='timestamp'>Дата и время.</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<WhitelistTypeDescriptor.FakeCatProduct, decimal>), typeof(IStoreProductsBalance<WhitelistTypeDescriptor.FakeCatProduct>), typeof(StoreBalance))]
        IServiceMethodCall<StoreBalance> GetStoreProductsBalance(DateTime? timestamp, Store store, ICollection<Product> products);

        /// <summary>
        /// Метод для получения оборота на дату по учетной системе для продуктов переданного объекта хранения
        /// с исключением документа и начала после указанной даты
        /// </summary>
        /// <param name="dateFrom">Начальная дата после которой идет поиск (не включая его)</param>
        /// <param name="store">Торговый объект</param>
        /// <param name="products">Продукты</param>
        /// <param name="excludedDocumentId">Исключаемый документ</param>
        /// <returns>Оборот на дату по учетной системе</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Dictionary<Product, decimal>))]
        IServiceMethodCall<Dictionary<Product, decimal>> GetStoreTurnoverForProductsExceptDocument(DateTime? dateFrom, Store store, ICollection<Product> products,
            Guid? excludedDocumentId);

        /// <summary>
        /// Метод для получения баланса продуктов на основные мету хранения на определённую дату.
        /// Из балансов удаляются транзакции срабатывающие с учетом переданного идентификатора документа
        /// </summary>
        /// <param name='timestamp'>Дата и время с которой идет обратный поиск до последней инвентаризации</param>
        /// <param name="documentId">Идентификатор документа, который удаляется</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<WhitelistTypeDescriptor.FakeCatProduct, WhitelistTypeDescriptor.FakeCatSupState>), typeof(StoresProductsBalance))]
        IServiceMethodCall<StoresProductsBalance> GetStoresBalanceExceptDocument(DateTime? timestamp, Guid? documentId);

        /// <summary>
        /// Метод для получения баланса продуктов на основные мету хранения на определённую дату.
        /// Из балансов удаляются транзакции срабатывающие с учетом переданного идентификатора документа
        /// </summary>
        /// <param name='timestamp'>Дата и время с которой идет обратный поиск до последней инвентаризации</param>
        /// <param name="documentId">Идентификатор документа, который удаляется</param>
        /// <param name="stores">Места хранения</param>
        /// <param name="products">Продукты</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<Framework.Pr1Soft.Storage.DataAccess.LinqToSql.IProduct, WhitelistTypeDescriptor.FakeCatSupState>), typeof(StoresProductsBalance))]
        IServiceMethodCall<StoresProductsBalance> GetStoresBalanceExceptDocumentForProducts(DateTime? timestamp, Guid? documentId, ICollection<Store> stores,
            ICollection<Product> products);

        /// <summary>
        /// Метод для получения баланса продуктов на основные места хранения на определённую дату.
        /// </summary>
        /// <param name='timestamp'>Дата и время с которой идет обратный поиск до последней инвентаризации</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<WhitelistTypeDescriptor.FakeCatProduct, WhitelistTypeDescriptor.FakeCatSupState>), typeof(StoresProductsBalance))]
        IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalance(DateTime? timestamp);

        /// <summary>
        /// Метод для получения для продуктов баланса на основные места хранения на определённую дату.
        /// </summary>
        /// <param name='timestamp'>Дата и время с которой идет обратный поиск до последней инвентаризации</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<Framework.Pr1Soft.Storage.DataAccess.LinqToSql.IProduct, WhitelistTypeDescriptor.FakeCatSupState>), typeof(StoresProductsBalance))]
        IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalanceForStoresProducts(DateTime? timestamp, ICollection<Store> stores, ICollection<Product> products);

        /// <summary>
        /// Метод для получения опробированного баланса на определённую дату.
        /// </summary>
        /// <param name='date'>Дата и время.</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(IWithCost<WhitelistTypeDescriptor.FakeCatProduct, WhitelistTypeDescriptor.FakeCatSupState>), typeof(StoresProductsBalance))]
        IServiceMethodCall<StoresProductsBalance> GetStoresProductsBalanceReportForDate(DateInfo date);

        /// <summary>
        /// Создает/редактирует информацию о торговом объекте
        /// </summary>
        /// <param name="storeInfo">Информация о торговом объекте</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(StoreInfo), typeof(WorkingTime), typeof(ExceptServerException))]
        IServiceMethodCall<StoreInfo> SaveOrUpdateStoreInfo(StoreInfo storeInfo);

        /// <summary>
        /// Undelete store
        /// </summary>
        /// <param name="store">store to be undeleted</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Store), typeof(DepartmentEntity))]
        IServiceMethodCall<object> UndeleteStore(Store store);
    }

    /// <summary>
    /// Интерфейс сервиса прайс-листов поставщиков
    /// </summary>
    [AsyncRequestContract]
    public interface ISupplierPriceListService
    {
        /// <summary>
        /// Удаление PriceList
        /// </summary>
        /// <param name="priceListId">Идентификатор PriceList</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(SupplierPriceList), typeof(ValidationException))]
        IServiceMethodCall<object> DeletePriceList(Guid? priceListId);

        /// <summary>
        /// Вернуть записи автоматических прайс-листов поставщиков
        /// </summary>
        /// <param name="supplierIds">Идентификаторы поставщиков, для которых нужно вернуть записи автоматических прайс-листов</param>
        /// <param name="date">Дата</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(SupplierPriceList), typeof(ExceptServerException))]
        IServiceMethodCall<ICollection<SupplierPriceList>> GetBySuppliersAndDate(ICollection<Guid> supplierIds, DateTime? date);

        /// <summary>
        /// Получить список прайс-листов
        /// </summary>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(SupplierPriceList), typeof(Supplier), typeof(DepartmentEntity), typeof(Store))]
        IServiceMethodCall<ICollection<SupplierPriceList>> GetSupplierPriceLists(Guid? supplierId);

        /// <summary>
        /// Сохранить/обновить список правил обработки файлов поставщиков
        /// </summary>
        /// <param name="priceLists">Правила обработки файлов поставщиков на сохранение/обновление</param>
        /// <param name="deleteWithSameDate">Удалять существующие документы с той же датой</param>
        /// <param name="saveWithErrors">Сохранять, даже если есть ошибки</param>
        /// <returns>Результат</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(SupplierPriceList), typeof(DepartmentEntity), typeof(Store), typeof(PriceListSaveResult), typeof(ValidationException))]
        IServiceMethodCall<PriceListSaveResult> UpdatePriceLists(ICollection<SupplierPriceList> priceLists, bool deleteWithSameDate, bool saveWithErrors);
    }

    /// <summary>
    /// Интерфейс сервиса улиц
    /// </summary>
    [AsyncRequestContract]
    public interface IStreetService
    {
        /// <summary>
        /// Отдать улицу
        /// </summary>
        /// <param name="streetId">Идентификатор</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Street))]
        IServiceMethodCall<Street> GetStreet(Guid? streetId);

        /// <summary>
        /// Получить все улицы с ревизией больше переданной
        /// </summary>
        /// <param name="revision">Ревизия</param>
        /// <returns></returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Street))]
        IServiceMethodCall<ICollection<Street>> GetStreets(int revision);

        /// <summary>
        /// Сохранить улицу
        /// </summary>
        /// <param name="street">Улица, новая или редактируемая</param>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Street), typeof(PersistentException), typeof(ExceptServerException))]
        IServiceMethodCall<object> SaveStreet(Street street);
        
        /// <summary>
        /// Найти улицу
        /// </summary>
        /// <param name="request">Поисковый запрос</param>
        /// <returns>Найденная улица</returns>
        [AsyncContractMethod]
        [WhitelistTypeDescr(typeof(Street))]
        IServiceMethodCall<Street> SearchStreet(StreetSearchRequest request);

        /// <summary>
        /// Выставить атрибут "Удалено"
        /// </summary>
        /// <param name="streetId">Идентификатор</param>
        /// <param name="deleted">True, если удалить</param>
        /// <returns></returns>
        [AsyncContractMethod]
        IServiceMethodCall<object> SetStreetDeleted(Guid? streetId, bool deleted);

        /// <summary>
        /// Выставить атрибут "Удалено" для массива улиц
        /// </summary>
        /// <param name="streetId">Идентификатор</param>
        /// <param name="deleted">True, если удалить</param>
        /// <returns></returns>
        [AsyncContractMethod]
        IServiceMethodCall<object> SetStreetsDeleted(ICollection<Guid> streetId, bool deleted);
    }
}
