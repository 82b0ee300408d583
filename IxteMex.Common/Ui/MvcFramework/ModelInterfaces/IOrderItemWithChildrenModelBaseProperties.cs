/*
 * Supplies a WPF DependencyProperty named for the price-with-children value.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IOrderItemWithChildrenModelBaseProperties
    {
        DependencyProperty PriceWithChildren { get; }
    }
}
