/*
 * Turns a kitchen product status filter into a display value read from the kitchen resource
 * manager, for one-way WPF bindings. Subclasses supply only the resource group and the property
 * suffix. Convert maps the filter to its matching cooking status through a static table and joins
 * the three parts into a resource key. ConvertBack throws, so bindings using these converters must
 * not write back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common.Resources;

namespace IxteMex.Common.ValueConverters
{
    public abstract class KitchenFilterProductStatusConverterBase : IValueConverter
    {
        protected abstract string PropertyName { get; }
        protected abstract string KitchenResource { get; }

        /// <summary>
        /// Static and read-only, so every subclass shares it; a filter value absent from this table
        /// makes Convert throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<KitchenProductStatusFilter, KitchenProductCookingStatus> filterStatusToCookingStatus = new Dictionary<KitchenProductStatusFilter, KitchenProductCookingStatus>
        {
            {KitchenProductStatusFilter.New, KitchenProductCookingStatus.New},
            {KitchenProductStatusFilter.Waiting, KitchenProductCookingStatus.Waiting},
            {KitchenProductStatusFilter.HeatTreatment, KitchenProductCookingStatus.HeatTreatment},
            {KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready},
            {KitchenProductStatusFilter.Cooked, KitchenProductCookingStatus.Cooked},
            {KitchenProductStatusFilter.AlmostCooked, KitchenProductCookingStatus.AlmostCooked},
            {KitchenProductStatusFilter.OnlyExtraCooking, KitchenProductCookingStatus.OnlyExtraCooking},
            {KitchenProductStatusFilter.Garnish, KitchenProductCookingStatus.Garnish}
        };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var filterStatus = (KitchenProductStatusFilter) value;
            // The key shape is Kds{group}_{status}{property}. For example, filter Ready with group
            // IndependentItemStatus and property BackgroundColor gives
            // KdsIndependentItemStatus_ReadyBackgroundColor.
            return KitchenResourceManager.GetResource($"Kds{KitchenResource}_{filterStatusToCookingStatus[filterStatus]}{PropertyName}");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
