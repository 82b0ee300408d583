using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Ui.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Абстрактный базовый класс конвертеров преобразующих статус (<see cref="KitchenProductStatusFilter"/>) 
    /// в свойства из файла ресурсов Kitchen.xml.
    /// </summary>
    public abstract class KitchenFilterProductStatusConverterBase : IValueConverter
    {
        // Кэш ресурсов позволяет изменить скорость вывода экрана в 3 раза.
        // Обнулять кэш не требуется, потому что значения ресурсов загружаются 
        // при каждом формировании формы (загрузки).
        private static readonly Dictionary<string, object> ResourceCache = new Dictionary<string, object>(StringComparer.Ordinal);
        /// <summary>
        /// The cache is one static dictionary shared by every subclass. The key already holds the
        /// panel and property names, so the entries do not collide.
        /// </summary>
        private static readonly object CacheLock = new object();

        /// <summary>
        /// Предназначен для дополнения ключа ресурса.
        /// </summary>
        /// <remarks>Например.: BorderColor для «блока»; ProductName - для продукта; ...</remarks>
        protected abstract string PropertyName
        {
            get;
        }

        /// <summary>
        /// Предназначен для указывания ключ ресурса.
        /// </summary>
        /// <remarks>Например: «продукт» - ProductItem, «блок» - HasGroup, «заголовок блока» - HeaderItem, ...</remarks>
        protected abstract string KitchenResource
        {
            get;
        }

        /// <summary>
        /// Filter values are translated to cooking statuses because resource keys are named after
        /// the cooking status, for example ReadyForServing maps to CookingCompleted.
        /// </summary>
        private static readonly Dictionary<KitchenProductStatusFilter, KitchenProductCookingStatus> FilterStatusToCookingStatus = new Dictionary<KitchenProductStatusFilter, KitchenProductCookingStatus>
        {
            { KitchenProductStatusFilter.Queued,          KitchenProductCookingStatus.Queued },
            { KitchenProductStatusFilter.ReadyForCooking, KitchenProductCookingStatus.ReadyForCooking },
            { KitchenProductStatusFilter.Cooking1,        KitchenProductCookingStatus.Cooking1 },
            { KitchenProductStatusFilter.Cooking2,        KitchenProductCookingStatus.Cooking2 },
            { KitchenProductStatusFilter.Cooking3,        KitchenProductCookingStatus.Cooking3 },
            { KitchenProductStatusFilter.Cooking4,        KitchenProductCookingStatus.Cooking4 },
            { KitchenProductStatusFilter.ReadyForServing, KitchenProductCookingStatus.CookingCompleted },
            { KitchenProductStatusFilter.Served,          KitchenProductCookingStatus.Served },
            { KitchenProductStatusFilter.Cancelled,       KitchenProductCookingStatus.Cancelled },
        };

        /// <summary>
        /// Метод достает из файла ресурсов (KDS-xxx.xml) значение по ключу созданному по правилу:
        /// KitchenResource_ + значение полученного статуса FilterStatus + значение PropertyName
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values of any other type, null included, leave the target unset.
            if (!(value is KitchenProductStatusFilter status))
            {
                return DependencyProperty.UnsetValue;
            }

            var key = GetResourceKey(status);
            
            // The check and the store are separate locks. Two threads can both miss and load the
            // same key; the later write wins, and both store the same key.
            if (TryGetCachedResource(key, out var cached))
            {
                return cached;
            }
            
            // Whatever the resource manager returns is cached as is, null included, and is never
            // reloaded for this key.
            var resource = KitchenResourceManager.GetResource(key);
            CacheResource(key, resource);
            return resource;
        }

        /// <summary>
        /// The status must be in the map above; any other filter value throws KeyNotFoundException.
        /// </summary>
        private string GetResourceKey(KitchenProductStatusFilter status)
        {
            // str = "Kds" + KitchenResource_ + FilterStatus + PropertyName
            return "Kds" + KitchenResource + "_" + FilterStatusToCookingStatus[status] + PropertyName;
        }

        private bool TryGetCachedResource(string key, out object resource)
        {
            lock (CacheLock)
            {
                return ResourceCache.TryGetValue(key, out resource);
            }
        }

        private void CacheResource(string key, object resource)
        {
            lock (CacheLock)
            {
                ResourceCache[key] = resource;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
