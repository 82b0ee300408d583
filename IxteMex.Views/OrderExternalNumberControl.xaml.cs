using System.Windows;

namespace IxteMex.Views
{
    /// <summary>
    /// Контрол для задания внешнего номера заказа.
    /// </summary>
    public sealed partial class OrderExternalNumberControl
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrderExternalNumberControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Получить или установить источник внешнего номера заказа.
        /// </summary>
        public string SourceKey
        {
            get { return (string)GetValue(SourceKeyProperty); }
            set { SetValue(SourceKeyProperty, value); }
        }

        /// <summary>
        /// Registered with no default metadata, so the value is null until a binding or caller sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty SourceKeyProperty =
            DependencyProperty.Register("SourceKey", typeof(string), typeof(OrderExternalNumberControl));

        /// <summary>
        /// Получить или установить внешний номер.
        /// </summary>
        public string ExternalNumber
        {
            get { return (string)GetValue(ExternalNumberProperty); }
            set { SetValue(ExternalNumberProperty, value); }
        }

        /// <summary>
        /// Also null by default; an empty number and no number are different values here.
        /// </summary>
        public static readonly DependencyProperty ExternalNumberProperty =
            DependencyProperty.Register("ExternalNumber", typeof(string), typeof(OrderExternalNumberControl));
    }
}
