using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление редактирования блюд заказа доставки
    /// </summary>
    public sealed partial class DeliveryOrderEditView
    {
        #region TopBarExpanded

        /// <summary>
        /// DependencyProperty для <see cref="TopBarExpanded"/>.
        /// </summary>
        public static readonly DependencyProperty TopBarExpandedProperty = DependencyPropertyHelper<DeliveryOrderEditView>.Register(o => o.TopBarExpanded, false);

        /// <summary>
        /// Верхняя панель развернута или свернута.
        /// </summary>
        public bool TopBarExpanded
        {
            get
            {
                return (bool)GetValue(TopBarExpandedProperty); 
            }
            set
            {
                SetValue(TopBarExpandedProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveryOrderEditView"/> class. 
        /// </summary>
        public DeliveryOrderEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обработчик события внешней мыши
        /// </summary>
        /// <param name="e">Аргументы события</param>
        protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks on the show-prices or set-count buttons are excluded so the prices and
            // stop-list panel is not hidden by the very press that toggles it.
            if (!btnShowPrices.IsMouseOver && !btnSetCount.IsMouseOver)
            {
                Events.OnHideDishPricesAndStopListButton(this);
            }

            // Runs on every preview mouse down so the tooltip sees clicks anywhere in the view,
            // including ones a child control later handles.
            tooltip.OnExternalMouseDown(e);

            // Called last, so the panel and tooltip react before the normal tunnelling continues
            // to child elements.
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Нажата кнопка свернуть панель сверху
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="routedEventArgs">Аргументы события</param>
        private void btnCollapseTopBar_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // The XAML trigger on this property swaps the top bar to its collapsed template.
            TopBarExpanded = false; 
        }

        /// <summary>
        /// Нажата кнопка развернуть панель сверху
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="routedEventArgs">Аргументы события</param>
        private void btnExpandTopBar_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            TopBarExpanded = true;  
        }

        /// <summary>
        /// Выполняется при нажатии на кнопку "Добавить гостя"
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void btnAddGuest_Click(object sender, RoutedEventArgs e)
        {
            // The scroll runs after the guest is added, so the list reaches the new last entry.
            OnAddGuest(sender, e);
            lstOrder.ScrollToBottom();
        }

        /// <summary>
        /// Инициализация представления
        /// </summary>
        public void Init()
        {
            // Must be called explicitly by the owner; the constructor does not initialise the
            // nested delivery data editor.
            deliveryDataEditView.Init();
        }
    }
}
