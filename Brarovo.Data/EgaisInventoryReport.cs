using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Отчёт по инвентаризации магазина.
    /// </summary>
    [DataClassAttribute("EgaisInventoryReport")]
    public class EgaisInventoryReport
    {
        #region Поля
        /// <summary>
        /// Дата начала инвентаризации.
        /// </summary>
        private DateTime dateFrom;
        /// <summary>
        /// Дата конца инвентаризации.
        /// </summary>
        private DateTime dateTo;
        /// <summary>
        /// Коды алкогольной продукции по товарам.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Guid, HashSet<string>> alcCodeByProduct = new Dictionary<Guid, HashSet<string>>();
        /// <summary>
        /// Reverse of alcCodeByProduct: each alcohol code maps to one product, while a product may
        /// have several codes.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, Guid> productByAlcCode = new Dictionary<string, Guid>();
        /// <summary>
        /// Начальный баланс в единицах измерения.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly
            Dictionary<Store, Dictionary<Product, decimal>> internalStartBalanceInMeasureUnits = new Dictionary
                <Store, Dictionary<Product, decimal>>();
        /// <summary>
        /// Начальный баланс в литрах.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly
            Dictionary<Store, Dictionary<Product, decimal>> internalStartBalanceInLiters = new Dictionary
                <Store, Dictionary<Product, decimal>>();
        /// <summary>
        /// Цели внутренних списаний магазина.
        /// </summary>
        private Dictionary<Store, List<EgaisInventoryReportInternalItem>> internalWriteoffs;
        /// <summary>
        /// Остаток в литрах на складах.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, Dictionary<string, decimal>> egaisEndBalanceStoreLiter = new Dictionary<string, Dictionary<string, decimal>>();
        /// <summary>
        /// Остаток в литрах в магазинах.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, Dictionary<string, decimal>> egaisEndBalanceShopLiter = new Dictionary<string, Dictionary<string, decimal>>();
        /// <summary>
        /// Приходы на склады с учетом остатка. / Справка Б для складов.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, List<EgaisTransactionPart>> egaisIncomesStoreRemain = new Dictionary<string, List<EgaisTransactionPart>>();
        /// <summary>
        /// Приходы в магазин с учетом остатка. / Справка Б для магазинов.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, List<EgaisTransactionPart>> egaisIncomesShopRemain = new Dictionary<string, List<EgaisTransactionPart>>();
        /// <summary>
        /// Остаток ЕГАИС на складах.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>> egaisLastBalanceStore = new Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>>();
        /// <summary>
        /// Остаток ЕГАИС в магазинах.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>> egaisLastBalanceShop = new Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>>();
        /// <summary>
        /// Последняя выгрузка остатков ЕГАИС.
        /// </summary>
        private DateTime? egaisLastBalanceStoreDate;
        /// <summary>
        /// Пользователь поставщика по РАР ИД строки справки Б из ЕГИАС.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<string, User> bRegIdSupplier = new Dictionary<string, User>();
        #endregion

        #region Конструкторы
        /// <summary>
        /// Most collections are readonly and created at initialization, so they are never null and
        /// are filled through the getters.
        /// </summary>
        protected EgaisInventoryReport()
        {
        }

        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisInventoryReport(DateTime dateFrom, DateTime dateTo)
        {
            // The dates are stored as given; the order of from and to is not checked.
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Дата начала инвентаризации.
        /// </summary>
        public DateTime DateFrom
        {
            get { return dateFrom; }
            set { dateFrom = value; }
        }
        /// <summary>
        /// Дата конца инвентаризации.
        /// </summary>
        public DateTime DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }
        /// <summary>
        /// Коды алкогольной продукции по товарам.
        /// </summary>
		public Dictionary<Guid, HashSet<string>> AlcCodeByProduct
        {
            get { return alcCodeByProduct; }
        }

        /// <summary>
        /// Сопоставление товаров и коды алк. продукции.
        /// </summary>
        public Dictionary<string, Guid> ProductByAlcCode
        {
            get { return productByAlcCode; }
        }
        /// <summary>
        /// Начальный баланс в единицах измерения.
        /// </summary>
        public Dictionary<Store, Dictionary<Product, decimal>> InternalStartBalanceInMeasureUnits
        {
            get { return internalStartBalanceInMeasureUnits; }
        }
        /// <summary>
        /// Начальный баланс в литрах.
        /// </summary>
        public Dictionary<Store, Dictionary<Product, decimal>> InternalStartBalanceInLiters
        {
            get { return internalStartBalanceInLiters; }
        }
        /// <summary>
        /// Цели внутренних списаний магазина.
        /// </summary>
        public Dictionary<Store, List<EgaisInventoryReportInternalItem>> InternalWriteoffs
        {
            // Unlike the other collections it has no initializer, so it is null until it is
            // assigned.
            get { return internalWriteoffs; }
            set { internalWriteoffs = value; }
        }
        /// <summary>
        /// Остаток в литрах на складах.
        /// </summary>
        public Dictionary<string, Dictionary<string, decimal>> EgaisEndBalanceStoreLiter
        {
            get { return egaisEndBalanceStoreLiter; }
        }
        /// <summary>
        /// Остаток в литрах в магазинах.
        /// </summary>
        public Dictionary<string, Dictionary<string, decimal>> EgaisEndBalanceShopLiter
        {
            get { return egaisEndBalanceShopLiter; }
        }
        /// <summary>
        /// Приходы на склады с учетом остатка.
        /// </summary>
        public Dictionary<string, List<EgaisTransactionPart>> EgaisIncomesStoreRemain
        {
            get { return egaisIncomesStoreRemain; }
        }
        /// <summary>
        /// Приходы в магазин с учетом остатка.
        /// </summary>
        public Dictionary<string, List<EgaisTransactionPart>> EgaisIncomesShopRemain
        {
            get { return egaisIncomesShopRemain; }
        }
        /// <summary>
        /// Остаток ЕГАИС на складах.
        /// </summary>
        public Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>> EgaisLastBalanceStore
        {
            // Keyed by EgaisTransactionPartKey, which uses reference equality, so lookups need the
            // same key instance.
            get { return egaisLastBalanceStore; }
        }
        /// <summary>
        /// Same layout as EgaisLastBalanceStore, but for shops.
        /// </summary>
        public Dictionary<string, Dictionary<EgaisTransactionPartKey, decimal>> EgaisLastBalanceShop
        {
            get { return egaisLastBalanceShop; }
        }
        /// <summary>
        /// Null when no EGAIS balance upload is recorded.
        /// </summary>
        public DateTime? EgaisLastBalanceStoreDate
        {
            get { return egaisLastBalanceStoreDate; }
            set { egaisLastBalanceStoreDate = value; }
        }
        /// <summary>
        /// Пользователь поставщика по РАР ИД строки справки Б из ЕГИАС.
        /// </summary>
        public Dictionary<string, User> BRegIdSupplier
        {
            get { return bRegIdSupplier; }
        }

        #endregion
    }
}
