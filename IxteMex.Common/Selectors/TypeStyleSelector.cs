/*
 * Picks a Style by scanning a dictionary keyed by Type for the first key the item is an instance
 * of, then falling back to the entry keyed by this selector's type.
 */
namespace IxteMex.Common.Selectors {
    using System;
    using System.Collections;
    using System.Windows;

    /// <summary>
    /// Выбирает стиль по типу элемента в словаре.
    /// </summary>
    /// <remarks>Наследует от <see cref="System.Windows.Controls.StyleSelector"/>.</remarks>
    public class TypeStyleSelector : System.Windows.Controls.StyleSelector
    {
        public static readonly Type Default = typeof(TypeStyleSelector);

        /// <inheritdoc/>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            foreach (Type key in Options.Keys)
            {
                if (key.IsInstanceOfType(item))
                    return (Style)Options[key];
            }

            // Without a default entry, unmatched items, null included, get null.
            if (!Options.Contains(Default))
                return null;
            return (Style)Options[Default];
        }

        public IDictionary Options
        {
            get; set;
        }
    }
}
