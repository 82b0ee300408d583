/*
 * Picks a DataTemplate for an item by scanning a dictionary keyed by Type, falling back to the
 * entry keyed by the selector's own type.
 */
namespace IxteMex.Common.Selectors {
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Выбирает шаблон по типу элемента в словаре.
    /// </summary>
    /// <remarks>Наследует от <see cref="DataTemplateSelector"/>.</remarks>
    [ContentProperty("Options")]
    public class DictionaryDataTemplateSelector : DataTemplateSelector {
        public static readonly Type Default = typeof(DictionaryDataTemplateSelector);

        /// <inheritdoc/>
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // Key order decides ties: the first key the item is an instance of wins, so a base
            // type can shadow a derived one, and a null item matches no key.
            foreach (Type key in Options.Keys)
            {
                if (key.IsInstanceOfType(item))
                    return (DataTemplate)Options[key];
            }

            if (!Options.Contains(Default))
                return null;
            return (DataTemplate)Options[Default];
        }

        /// <summary>
        /// Типы шаблонов
        /// </summary>
        public IDictionary Options
        {
            get;
            set;
        }

    }
}
