using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using log4net;

using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Абстрактный базовый класс конвертеров преобразующих статус блюда на экране KDS (AKA <see cref="KitchenProductStatus"/>) 
    /// в свойства из файла ресурсов Kitchen.xml.
    /// </summary>
    /// <typeparam name="TKitchenResource">Тип ресурса для панели, текста, скроллбара</typeparam>
    internal abstract class KitchenProductStatusConverterBase<TKitchenResource> : IValueConverter where TKitchenResource : class
    {
        protected static readonly ILog Log = LogFactory.Instance.GetLogger<KitchenProductStatusConverterBase<TKitchenResource>>();

        /// <summary>
        /// Static fields are per closed generic type. Every converter shown uses &lt;string&gt;, so
        /// they all share this one cache; the key keeps them apart.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> ResourceCache = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Предназначено для указания имени свойства панели, которое заданно по ключу,
        /// например.: BorderColor для BorderThickness и т.д.
        /// </summary>
        /// <remarks>Определяет какое свойство ресурса получим (например: STATUS_&quot;BackgroundColor)</remarks>
        protected abstract string PropertyName
        {
            get;
        }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = value as KitchenProductStatus;
            // The converter parameter supplies the panel or text resource name. Without it, or if
            // it has the wrong type, the target stays unset.
            var resource = parameter as TKitchenResource;

            if (status == null || resource == null)
            {
                return DependencyProperty.UnsetValue;
            }

            var resourceKey = BuildResourceKey(status, resource);

            // Каждый раз GetResource создаёт ResourceReferenceExpression
            // Потоко-безопасно просто так кэшировать
            return ResourceCache.GetOrAdd(resourceKey, KitchenResourceManager.GetResource);
        }

        private string BuildResourceKey(KitchenProductStatus status, TKitchenResource resource)
            // Например: KdsItemsGroupHeader_Ready_BackgroundColor
            // Кэшируемая строка, аллокация, возможно, ок
            => $"Kds{resource}_{status.GetStatusString()}{PropertyName}";

        /// <summary>
        /// An invariant culture is used so the parse below reads "12.5" the same way on any machine
        /// locale. Null becomes an empty string, which then fails to parse.
        /// </summary>
        protected static string ToInvariantString(object obj) 
            => obj is IConvertible c ? c.ToString(CultureInfo.InvariantCulture)
             : obj is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture)
             : obj is null          ? string.Empty
             :                        obj.ToString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
