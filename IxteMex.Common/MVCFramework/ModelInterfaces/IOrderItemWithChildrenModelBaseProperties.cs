/*
 * Exposes the WPF DependencyProperty behind PriceWithChildren.
 */
using System.Windows;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IOrderItemWithChildrenModelBaseProperties
    {
        DependencyProperty PriceWithChildren { get; }
    }
}
