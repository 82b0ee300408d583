namespace IxteMex.Model.Kitchen
{
    using Common.Ui.MvcFramework;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.Kitchen;

    /// <summary>
    /// Модель атрибутов фильтрации.
    /// </summary>
    internal sealed class KitchenOrderDataFilterModel : DisposableModelBase<KitchenOrderDataFilterModel>,
        IActionLogDisplayable, Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenOrderDataFilterModel
    {
        /// <summary>
        /// Атрибут фильтра.
        /// </summary>
        public static readonly System.Windows.DependencyProperty OrderDataProperty =
            Register(o => o.OrderData);

        /// <summary>
        /// Отметка о выборе фильтра.
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsCheckedProperty =
            Register(o => o.IsChecked);

        /// <summary>
        /// Название фильтра.
        /// </summary>
        public static readonly System.Windows.DependencyProperty NameProperty =
            Register(o => o.Name);

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="orderData">Атрибут фильтра.</param>
        public KitchenOrderDataFilterModel(KitchenOrderDataFilter orderData)
        {
            // The constructor reads orderData through an extension method; the shown code does not
            // check it for null.
            OrderData = orderData;
            // The name is taken once from the filter given here; assigning OrderData later leaves
            // Name unchanged.
            Name = orderData.GetLocalizedKitchenFilterName();
        }

        /// <summary>
        /// Атрибут фильтра.
        /// </summary>
        public KitchenOrderDataFilter OrderData
        {
            get { return (KitchenOrderDataFilter)GetValue(OrderDataProperty); }
            set { SetValue(OrderDataProperty, value); }
        }

        /// <summary>
        /// Отметка о выборе фильтра.
        /// </summary>
        public bool IsChecked
        {
            // Starts false from the dependency property default until the view or a caller sets
            // it.
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Название фильтра.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Представление объекта (для алгоритма логгирования действий пользователя).
        /// </summary>
        public string ToActionLogString()
        {
            // Example: a filter named "Hot" that is selected gives "Hot, checked=True"; bool
            // formats as True/False, and a null Name gives ", checked=False".
            return $"{this.Name}, checked={this.IsChecked}";
        }
    }
}
