using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки систем налогообложения
    /// </summary>
    [DataClass("TaxationSystemsSettings")]
    public class TaxationSystemsSettings
    {
        /// <summary>
        /// Используется ли выбор типов систем налогообложения в зависимости от типа заказа и типа станции приготовления
        /// </summary>
        [HasDefaultValue]
        private bool isTaxationSystemByOrderType = false;

        /// <summary>
        /// When true, the tax system is chosen from the nested map keyed first by cooking place
        /// type and then by order type.
        /// </summary>
        public bool IsTaxationSystemByOrderType
        {
            get { return isTaxationSystemByOrderType; }
            set { isTaxationSystemByOrderType = value; }
        }

        /// <summary>
        /// Используется ли выбор типов систем налогообложения в зависимости от типа заказа
        /// </summary>
        [HasDefaultValue]
        private bool isTaxationSystemByCookingPlaceType = false;

        /// <summary>
        /// Its summary text matches the order-type flag, but the property reads and writes only
        /// isTaxationSystemByCookingPlaceType.
        /// </summary>
        public bool IsTaxationSystemByCookingPlaceType
        {
            get { return isTaxationSystemByCookingPlaceType; }
            set { isTaxationSystemByCookingPlaceType = value; }
        }

        /// <summary>
        /// Системы налогообложения по типу заказа и типу станции приготовления
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<CookingPlaceType, Dictionary<OrderType, TaxationSystem>> taxSystemsByOrderTypeAndCookingPlaceType = new Dictionary<CookingPlaceType, Dictionary<OrderType, TaxationSystem>>();

        /// <summary>
        /// The outer key is the cooking place type and the inner key is the order type. There is no
        /// setter, so callers change entries in place and the reference is never replaced.
        /// </summary>
        public Dictionary<CookingPlaceType, Dictionary<OrderType, TaxationSystem>> TaxSystemsByOrderTypeAndCookingPlaceType
        {
            get { return taxSystemsByOrderTypeAndCookingPlaceType; }
        }

        /// <summary>
        /// Системы налогообложения по типу заказа
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<OrderType, TaxationSystem> taxSystemsByOrderType = new Dictionary<OrderType, TaxationSystem>();

        /// <summary>
        /// A read-only reference to a map that is never null. Entries are changed in place.
        /// </summary>
        public Dictionary<OrderType, TaxationSystem> TaxSystemsByOrderType
        {
            get { return taxSystemsByOrderType; }
        }

        /// <summary>
        /// Системы налогообложения по типу станции приготовления
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<CookingPlaceType, TaxationSystem> taxSystemsByCookingPlaceType = new Dictionary<CookingPlaceType, TaxationSystem>();

        /// <summary>
        /// Like the other maps, this one starts empty and the property always returns the same
        /// instance.
        /// </summary>
        public Dictionary<CookingPlaceType, TaxationSystem> TaxSystemsByCookingPlaceType
        {
            get { return taxSystemsByCookingPlaceType; }
        }

        /// <summary>
        /// Система налогообложения по умолчанию
        /// </summary>
        private TaxationSystem taxationSystem;
        /// <summary>
        /// Система налогообложения по умолчанию
        /// </summary>
        public TaxationSystem TaxationSystem
        {
            // No NotNullField mark, so this can be null when no default system has been set.
            get { return taxationSystem; }
            set { taxationSystem = value; }
        }

        /// <summary>
        /// Системы налогообложения предоплаты доставки по типу заказа
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<OrderType, TaxationSystem> taxSystemsByOrderTypeForPrepay = new Dictionary<OrderType, TaxationSystem>();

        /// <summary>
        /// Prepayment counterpart of TaxSystemsByOrderType. It is kept apart, so prepay lookups
        /// never fall back to it.
        /// </summary>
        public Dictionary<OrderType, TaxationSystem> TaxSystemsByOrderTypeForPrepay
        {
            get { return taxSystemsByOrderTypeForPrepay; }
        }

        /// <summary>
        /// Система налогообложения предоплаты доставки по умолчанию
        /// </summary>
        private TaxationSystem taxationSystemForPrepay;

        /// <summary>
        /// Система налогообложения предоплаты доставки по умолчанию
        /// </summary>
        public TaxationSystem TaxationSystemForPrepay
        {
            // Can be null. No default is assigned here.
            get { return taxationSystemForPrepay; }
            set { taxationSystemForPrepay = value; }
        }

        /// <summary>
        /// Нужно ли вручную выбирать систему налогообложения предоплат перед оплатой
        /// </summary>
        [HasDefaultValue]
        private bool isManuallySelectionTaxationSystemForPrepay = false;

        /// <summary>
        /// Starts as false, so the prepay tax system is not chosen by hand unless this is switched
        /// on.
        /// </summary>
        public bool IsManuallySelectionTaxationSystemForPrepay
        {
            get { return isManuallySelectionTaxationSystemForPrepay; }
            set { isManuallySelectionTaxationSystemForPrepay = value; }
        }
    }
}
