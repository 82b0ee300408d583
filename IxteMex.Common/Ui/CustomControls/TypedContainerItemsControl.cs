using System;
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// Items control whose item containers are of the type ItemContainerType (a FrameworkElement
    /// with a parameterless constructor, ContentPresenter by default); an item of that type is its
    /// own container.
    /// </summary>
    public class TypedContainerItemsControl : ItemsControl
    {
        public static readonly DependencyProperty ItemContainerTypeProperty =
            DependencyProperty.Register("ItemContainerType", typeof(Type), typeof(TypedContainerItemsControl),
                new FrameworkPropertyMetadata(typeof(ContentPresenter)),
                value => value == null || typeof(FrameworkElement).IsAssignableFrom((Type) value));

        public Type ItemContainerType
        {
            get { return (Type) GetValue(ItemContainerTypeProperty); }
            set { SetValue(ItemContainerTypeProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return ItemContainerType != null && ItemContainerType.IsInstanceOfType(item);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return ItemContainerType == null
                ? base.GetContainerForItemOverride()
                : (DependencyObject) Activator.CreateInstance(ItemContainerType);
        }
    }
}
