/*
 * Chooses the external-courier template only for courier search results whose matched object is
 * flagged IsExternalCourier; every other item, null included, gets the default template.
 */
namespace IxteMex.Common.Selectors {
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
	using System;
	using System.Windows;
	using System.Windows.Controls;

    /// <summary>
    /// Селектор шаблонов для <see cref="ItemSearchModel{TItem}"/>.
    /// </summary>
    public class SearchItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultDataTemplate
        {
            get;
            set;
        }

        public DataTemplate ExternalCourierDataTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The pattern test fails for null or non-courier items, so Matches.Object is read only
            // on a CourierSearchModel.
            if (item is CourierSearchModel courierSearchModel
                && courierSearchModel.Matches.Object.IsExternalCourier)
                return ExternalCourierDataTemplate;

            return DefaultDataTemplate;
        }
    }
}
