/*
 * Model for one tab button of the kitchen display, holding its caption and checked state as
 * dependency properties.
 */
using System.Linq.Expressions;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    // Класс страницы кухонного дисплея
    class KdsTabButtonModel : DisposableModelBase<KdsTabButtonModel>, IKdsTabButtonModel
    {
        public KdsTabButtonModel(string displayName)
        {
            DisplayName = displayName;
        }

        /// <summary>
        /// DisplayName is registered read-only and its key is private, so it can only be set inside
        /// this class, which happens once in the constructor.
        /// </summary>
        private static readonly DependencyPropertyKey DisplayNamePropertyKey =
            RegisterReadOnly((KdsTabButtonModel o) => o.DisplayName);

        public static readonly DependencyProperty DisplayNameProperty =
            DisplayNamePropertyKey.DependencyProperty;

        public string DisplayName
        {
            get { return (string)GetValue(DisplayNameProperty); }
            private set { SetValue(DisplayNamePropertyKey, value); }
        }

        /// <summary>
        /// IsChecked, unlike DisplayName, can be set from outside.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            Register((KdsTabButtonModel o) => o.IsChecked);

        public bool IsChecked
        {
            get { return (bool) GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
    }
}
