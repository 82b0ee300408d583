using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.MVCFramework
{
	public static partial class  Events
    {
		#region Cafe Session

		/// <summary>
        /// Повторная печать при открытии кофейной смены.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionRepeatPrint
		{
			// Only a preview accessor exists for OpenCafeSessionRepeatPrintKey in this file. It is
			// internal, so subscribers from outside the assembly cannot attach to it.
			add { AddPreviewHandler(OpenCafeSessionRepeatPrintKey, value); }
			remove { RemovePreviewHandler(OpenCafeSessionRepeatPrintKey, value); }
		}

		/// <summary>
		/// Окончание открытия кофейной смены. 
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnOpenCafeSessionFinish(Object sender, RoutedEventArgs e)
        {
            // Every On* method in this class passes a key and a string name together. Renaming the
            // event without updating the string leaves the two naming different things.
            RaiseEvent(OpenCafeSessionFinishKey, "OpenCafeSessionFinish", sender, e);
        }

        /// <summary>
        /// Окончание открытия кофейной смены. 
        /// </summary>
        public static void OnOpenCafeSessionFinish(Object sender)
        {
			// The argument-less overload exists so a caller without routed arguments can still
			// raise. It reuses the shared RoutedEventArgsEmpty instance and does not create new
			// arguments.
			RaiseEvent(OpenCafeSessionFinishKey, "OpenCafeSessionFinish", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
		/// Окончание открытия кофейной смены. 
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OpenCafeSessionFinish
		{
			// The regular and preview accessors for one event must use the same key. Changing the
			// key in only one place leaves the preview subscribers under a key that this raise
			// method no longer uses.
			add { AddHandler(OpenCafeSessionFinishKey, value); }
			remove { RemoveHandler(OpenCafeSessionFinishKey, value); }
		}
		/// <summary>
		/// Окончание открытия кофейной смены. 
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewOpenCafeSessionFinish
		{
			// Internal, so only code in this assembly can attach to the preview stage of this
			// event.
			add { AddPreviewHandler(OpenCafeSessionFinishKey, value); }
			remove { RemovePreviewHandler(OpenCafeSessionFinishKey, value); }
		}

		/// <summary>
		/// Отмена/закртытие окна закрытия кофейной смены.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionCancel(Object sender, RoutedEventArgs e)
        {
            // Cancelling and closing the close-shift window both arrive as this one event.
            // Subscribers cannot tell the two apart from the arguments.
            RaiseEvent(CloseCafeSessionCancelKey, "CloseCafeSessionCancel", sender, e);
        }

        /// <summary>
        /// Отмена/закртытие окна закрытия кофейной смены.
        /// </summary>
        public static void OnCloseCafeSessionCancel(Object sender)
        {
			RaiseEvent(CloseCafeSessionCancelKey, "CloseCafeSessionCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
		/// Отмена/закртытие окна закрытия кофейной смены.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionCancel
        {
			add { AddHandler(CloseCafeSessionCancelKey, value); }
			remove { RemoveHandler(CloseCafeSessionCancelKey, value); }
		}
		/// <summary>
		/// Отмена/закртытие окна закрытия кофейной смены.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionCancel
		{
			add { AddPreviewHandler(CloseCafeSessionCancelKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionCancelKey, value); }
		}

		/// <summary>
		/// переход с формы отчёта на форму CafeSessionCloseForm1
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionForward(Object sender, RoutedEventArgs e)
        {
            // Forward and Back have separate keys, so a subscriber to one does not receive the
            // other.
            RaiseEvent(CloseCafeSessionForwardKey, "CloseCafeSessionForward", sender, e);
        }

		/// <summary>
		/// переход с формы отчёта на форму CafeSessionCloseForm1
		/// </summary>
		public static void OnCloseCafeSessionForward(Object sender)
        {
			RaiseEvent(CloseCafeSessionForwardKey, "CloseCafeSessionForward", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// переход с формы отчёта на форму CafeSessionCloseForm1
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionForward
		{
			add { AddHandler(CloseCafeSessionForwardKey, value); }
			remove { RemoveHandler(CloseCafeSessionForwardKey, value); }
		}
		/// <summary>
		/// переход с формы отчёта на форму CafeSessionCloseForm1
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionForward
		{
			add { AddPreviewHandler(CloseCafeSessionForwardKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionForwardKey, value); }
		}

		/// <summary>
		/// переход с формы CafeSessionCloseForm1 на форму отчёта
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionBack(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CloseCafeSessionBackKey, "CloseCafeSessionBack", sender, e);
        }

		/// <summary>
		/// переход с формы CafeSessionCloseForm1 на форму отчёта
		/// </summary>
		public static void OnCloseCafeSessionBack(Object sender)
        {
			RaiseEvent(CloseCafeSessionBackKey, "CloseCafeSessionBack", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// переход с формы CafeSessionCloseForm1 на форму отчёта
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionBack
		{
			add { AddHandler(CloseCafeSessionBackKey, value); }
			remove { RemoveHandler(CloseCafeSessionBackKey, value); }
		}
		/// <summary>
		/// переход с формы CafeSessionCloseForm1 на форму отчёта
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionBack
		{
			add { AddPreviewHandler(CloseCafeSessionBackKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionBackKey, value); }
		}


        /// <summary>
        /// печать дополнительных чеков (метод вызывается из контрола с классом enumReportType)
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionPrint(Object sender, RoutedEventArgs e)
        {
            // The key is shared between the public event and its internal preview counterpart.
            RaiseEvent(CloseCafeSessionPrintKey, "CloseCafeSessionPrint", sender, e);
        }

        /// <summary>
        /// печать дополнительных чеков (метод вызывается из контрола с классом enumReportType)
        /// </summary>
        public static void OnCloseCafeSessionPrint(Object sender)
        {
			RaiseEvent(CloseCafeSessionPrintKey, "CloseCafeSessionPrint", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// печать дополнительных чеков (метод вызывается из контрола с классом enumReportType)
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseCafeSessionPrint
		{
			add { AddHandler(CloseCafeSessionPrintKey, value); }
			remove { RemoveHandler(CloseCafeSessionPrintKey, value); }
		}
        /// <summary>
        /// печать дополнительных чеков (метод вызывается из контрола с классом enumReportType)
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionPrint
		{
			add { AddPreviewHandler(CloseCafeSessionPrintKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionPrintKey, value); }
		}

		// переход к тем или иным отчетам событие встроенного отчета
		/// <summary>
		/// переход к формам заказов
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionGoToOrders(Object sender, RoutedEventArgs e)
        {
            // GoToOrders, GoToDebts and GoToDeliveries each use their own key, even though they
            // are raised from the same report form.
            RaiseEvent(CloseCafeSessionGoToOrdersKey, "CloseCafeSessionGoToOrders", sender, e);
        }

		/// <summary>
		/// переход к формам заказов
		/// </summary>
		public static void OnCloseCafeSessionGoToOrders(Object sender)
        {
			RaiseEvent(CloseCafeSessionGoToOrdersKey, "CloseCafeSessionGoToOrders", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// переход к формам заказов
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToOrders
		{
			add { AddHandler(CloseCafeSessionGoToOrdersKey, value); }
			remove { RemoveHandler(CloseCafeSessionGoToOrdersKey, value); }
		}
		/// <summary>
		/// переход к формам заказов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToOrders
		{
			add { AddPreviewHandler(CloseCafeSessionGoToOrdersKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionGoToOrdersKey, value); }
		}

		/// <summary>
		/// переход к формам долгов
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionGoToDebts(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CloseCafeSessionGoToDebtsKey, "CloseCafeSessionGoToDebts", sender, e);
        }

		/// <summary>
		/// переход к формам долгов
		/// </summary>
		public static void OnCloseCafeSessionGoToDebts(Object sender)
        {
			RaiseEvent(CloseCafeSessionGoToDebtsKey, "CloseCafeSessionGoToDebts", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// переход к формам долгов
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToDebts
		{
			add { AddHandler(CloseCafeSessionGoToDebtsKey, value); }
			remove { RemoveHandler(CloseCafeSessionGoToDebtsKey, value); }
		}
		/// <summary>
		/// переход к формам долгов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToDebts
		{
			add { AddPreviewHandler(CloseCafeSessionGoToDebtsKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionGoToDebtsKey, value); }
		}

		/// <summary>
		/// переход к формам доставок
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionGoToDeliveries(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(CloseCafeSessionGoToDeliveriesKey, "CloseCafeSessionGoToDeliveries", sender, e);
        }

		/// <summary>
		/// переход к формам доставок
		/// </summary>
		public static void OnCloseCafeSessionGoToDeliveries(Object sender)
        {
			RaiseEvent(CloseCafeSessionGoToDeliveriesKey, "CloseCafeSessionGoToDeliveries", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// переход к формам доставок
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseCafeSessionGoToDeliveries
		{
			add { AddHandler(CloseCafeSessionGoToDeliveriesKey, value); }
			remove { RemoveHandler(CloseCafeSessionGoToDeliveriesKey, value); }
		}
		/// <summary>
		/// переход к формам доставок
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseCafeSessionGoToDeliveries
		{
			add { AddPreviewHandler(CloseCafeSessionGoToDeliveriesKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionGoToDeliveriesKey, value); }
		}

		#region Report CafeSession Click

		/// <summary>
		/// с формы отчёта при нажатии на кнопки перехода к формам заказов, долгов, доставок, перехода к любой из персональных посменных сессий 
		/// поднимается этот эвент с итоговой посменной сессией кофейной смены для перехода на именно эту посменную сессию срытия кофейной смены, добавления своей информации и закрытия кофейной смены
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCloseCafeSessionPersonalSessionClick(Object sender, IPersonalSessionCloseInfoModel e)
        {
			// The model is wrapped in ModelEventArgs here so that subscribers typed as
			// EventHandler<ModelEventArgs<IPersonalSessionCloseInfoModel>> get it. The key and the
			// name string are the same ones the routed and argument-less overloads use, so all
			// three reach the same subscribers.
			RaiseEvent(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, new ModelEventArgs<IPersonalSessionCloseInfoModel>(e));
        }

		/// <summary>
		/// событие выбора персональной посменной сессии на форме CafeSessionCloseForm1 при закрытии кофейной смены
		/// </summary>
		public static void OnCloseCafeSessionPersonalSessionClick(Object sender, RoutedEventArgs e)
		{
			// This overload comes from a control's routed event. The type argument ties it to the
			// same model type that the subscribers of CloseCafeSessionPersonalSessionClick expect.
			// If the type argument and the event's model type differ, the two no longer describe
			// the same payload.
			RaiseRoutedEvent<IPersonalSessionCloseInfoModel>(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, e);
		}

		/// <summary>
		/// событие выбора персональной посменной сессии на форме CafeSessionCloseForm1 при закрытии кофейной смены
		/// </summary>
		public static void OnCloseCafeSessionPersonalSessionClick(Object sender)
        {
			// No model goes with this call. RoutedEventArgsEmpty is passed, while subscribers of
			// this key are declared for ModelEventArgs<IPersonalSessionCloseInfoModel>.
			RaiseEvent(CloseCafeSessionPersonalSessionClickKey, "CloseCafeSessionPersonalSessionClick", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// The add and remove accessors register under CloseCafeSessionPersonalSessionClickKey, the
		/// same key the three OnCloseCafeSessionPersonalSessionClick overloads raise. The handler
		/// type must stay ModelEventArgs&lt;IPersonalSessionCloseInfoModel&gt; so it matches what
		/// the model overload builds.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IPersonalSessionCloseInfoModel>>  CloseCafeSessionPersonalSessionClick
		{
			add { AddHandler(CloseCafeSessionPersonalSessionClickKey, value); }
			remove { RemoveHandler(CloseCafeSessionPersonalSessionClickKey, value); }
		}

		/// <summary>
		/// The preview accessors share the key with the public event. Preview and regular
		/// subscribers are therefore kept apart only by which helper they use, AddPreviewHandler or
		/// AddHandler, and not by the key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IPersonalSessionCloseInfoModel>> PreviewCloseCafeSessionPersonalSessionClick
		{
			add { AddPreviewHandler(CloseCafeSessionPersonalSessionClickKey, value); }
			remove { RemovePreviewHandler(CloseCafeSessionPersonalSessionClickKey, value); }
		}

		#endregion

		#endregion

		#region Product Search

		/// <summary>
        /// ok из формы выбора продуктов
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnProductSearchOk(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(ProductSearchOkKey, "ProductSearchOk", sender, e);
        }

        /// <summary>
        /// ok из формы выбора продуктов
        /// </summary>
        public static void OnProductSearchOk(Object sender)
        {
			RaiseEvent(ProductSearchOkKey, "ProductSearchOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// ok из формы выбора продуктов
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductSearchOk
		{
			add { AddHandler(ProductSearchOkKey, value); }
			remove { RemoveHandler(ProductSearchOkKey, value); }
		}
		/// <summary>
		/// ok из формы выбора продуктов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewProductSearchOk
		{
			add { AddPreviewHandler(ProductSearchOkKey, value); }
			remove { RemovePreviewHandler(ProductSearchOkKey, value); }
		}

		/// <summary>
		/// Клик по строке с продуктом в форме выбора продуктов
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnProductSearchProductClick(Object sender, IProductItemSearchModel e)
        {
			// Wrapping the product model here matches the
			// EventHandler<ModelEventArgs<IProductItemSearchModel>> signature of
			// ProductSearchProductClick.
			RaiseEvent(ProductSearchProductClickKey, "ProductSearchProductClick", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

		/// <summary>
		/// Клик по строке с продуктом в форме выбора продуктов
		/// </summary>
		public static void OnProductSearchProductClick(Object sender, RoutedEventArgs e)
        {
            // The routed overload names IProductItemSearchModel explicitly. It must stay the same
            // type as the one used by the model overload and the event declaration.
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchProductClickKey, "ProductSearchProductClick", sender, e);
        }

        /// <summary>
        /// Клик по строке с продуктом в форме выбора продуктов.
        /// </summary>
        public static void OnProductSearchProductClick(Object sender)
        {
			// Subscribers receive RoutedEventArgsEmpty through this path, not a ModelEventArgs
			// carrying a product.
			RaiseEvent(ProductSearchProductClickKey, "ProductSearchProductClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по строке с продуктом в форме выбора продуктов
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchProductClick
		{
			add { AddHandler(ProductSearchProductClickKey, value); }
			remove { RemoveHandler(ProductSearchProductClickKey, value); }
		}

		/// <summary>
		/// Клик по строке с продуктом в форме выбора продуктов
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchProductClick
		{
			add { AddPreviewHandler(ProductSearchProductClickKey, value); }
			remove { RemovePreviewHandler(ProductSearchProductClickKey, value); }
		}


        #region MouseTouchHold

        /// <summary>
        /// Клик по Item в форме выбора продуктов
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnProductSearchMouseHold(Object sender, IProductItemSearchModel e)
        {
			// The mouse-hold and touch-hold events have separate keys, ProductSearchMouseHoldKey
			// and ProductSearchTouchHoldKey. A subscriber to one is not reached when the other is
			// raised.
			RaiseEvent(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

		/// <summary>
		/// вызывается из контрола у которого задано действие на Item
		/// </summary>
		public static void OnProductSearchMouseHold(Object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, e);
        }

        /// <summary>
        /// Вызывается из контрола, у которого задано действие на Item.
        /// </summary>
        public static void OnProductSearchMouseHold(Object sender)
        {
			RaiseEvent(ProductSearchMouseHoldKey, "ProductSearchMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Клик по Item в форме выбора продуктов
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchMouseHold
		{
			add { AddHandler(ProductSearchMouseHoldKey, value); }
			remove { RemoveHandler(ProductSearchMouseHoldKey, value); }
		}

		/// <summary>
		/// Клик по Item в форме выбора продуктов
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchMouseHold
		{
			add { AddPreviewHandler(ProductSearchMouseHoldKey, value); }
			remove { RemovePreviewHandler(ProductSearchMouseHoldKey, value); }
		}

        /// <summary>
        /// Клик по Item в форме выбора продуктов
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnProductSearchTouchHold(Object sender, IProductItemSearchModel e)
        {
			// This mirrors OnProductSearchMouseHold but uses the touch key. Both wrap the same
			// IProductItemSearchModel type.
			RaiseEvent(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, new ModelEventArgs<IProductItemSearchModel>(e));
        }

		/// <summary>
		/// вызывается из контрола у которого задано действие на Item
		/// </summary>
		public static void OnProductSearchTouchHold(Object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductItemSearchModel>(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, e);
        }

		/// <summary>
		/// Вызывается из контрола, у которого задано действие на Item.
		/// </summary>
		public static void OnProductSearchTouchHold(Object sender)
        {
			RaiseEvent(ProductSearchTouchHoldKey, "ProductSearchTouchHold", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Клик по Item в форме выбора продуктов
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductItemSearchModel>> ProductSearchTouchHold
		{
			add { AddHandler(ProductSearchTouchHoldKey, value); }
			remove { RemoveHandler(ProductSearchTouchHoldKey, value); }
		}

		/// <summary>
		/// Клик по Item в форме выбора продуктов
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductItemSearchModel>> PreviewProductSearchTouchHold
		{
			add { AddPreviewHandler(ProductSearchTouchHoldKey, value); }
			remove { RemovePreviewHandler(ProductSearchTouchHoldKey, value); }
		}

		#endregion

		/// <summary>
		/// Нажатие на кнопку все фильтры в форме выбора продуктов
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnProductSearchAllFilters(Object sender, RoutedEventArgs e)
        {
            // This event follows the same key and name-string pairing as the other product search
            // events.
            RaiseEvent(ProductSearchAllFiltersKey, "ProductSearchAllFilters", sender, e);
        }

		/// <summary>
		/// Нажатие на кнопку все фильтры в форме выбора продуктов
		/// </summary>
		public static void OnProductSearchAllFilters(Object sender)
        {
			RaiseEvent(ProductSearchAllFiltersKey, "ProductSearchAllFilters", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Нажатие на кнопку все фильтры в форме выбора продуктов
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ProductSearchAllFilters
		{
			add { AddHandler(ProductSearchAllFiltersKey, value); }
			remove { RemoveHandler(ProductSearchAllFiltersKey, value); }
		}

		/// <summary>
		/// Нажатие на кнопку все фильтры в форме выбора продуктов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewProductSearchAllFilters
		{
			add { AddPreviewHandler(ProductSearchAllFiltersKey, value); }
			remove { RemovePreviewHandler(ProductSearchAllFiltersKey, value); }
		}

		#endregion
		/// <summary> создание нового элемента </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnCreateNewItem(Object sender, RoutedEventArgs e)
        {
            // CreateNewItem is declared outside the product search regions but follows the same
            // pattern: it has its own key and its own name string.
            RaiseEvent(CreateNewItemKey, "CreateNewItem", sender, e);
        }

        /// <summary>
        /// Создание нового элемента.
        /// </summary>
        public static void OnCreateNewItem(Object sender)
        {
			RaiseEvent(CreateNewItemKey, "CreateNewItem", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Создание нового элемента.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CreateNewItem
		{
			add { AddHandler(CreateNewItemKey, value); }
			remove { RemoveHandler(CreateNewItemKey, value); }
		}

		/// <summary>
		/// Создание нового элемента.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCreateNewItem
		{
			add { AddPreviewHandler(CreateNewItemKey, value); }
			remove { RemovePreviewHandler(CreateNewItemKey, value); }
		}

		#region Product Search

		/// <summary>
		/// Нажатие на кнопку перехода к простому поиску продукта
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnSwitchToSimpleProductSearch(Object sender, RoutedEventArgs e)
        {
            // Simple and advanced search switching use separate keys, so each needs its own
            // subscription.
            RaiseEvent(SwitchToSimpleProductSearchKey, "SwitchToSimpleProductSearch", sender, e);
        }

		/// <summary>
		/// Нажатие на кнопку перехода к простому поиску продукта
		/// </summary>
		public static void OnSwitchToSimpleProductSearch(Object sender)
        {
			RaiseEvent(SwitchToSimpleProductSearchKey, "SwitchToSimpleProductSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Нажатие на кнопку перехода к простому поиску продукта
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToSimpleProductSearch
		{
			add { AddHandler(SwitchToSimpleProductSearchKey, value); }
			remove { RemoveHandler(SwitchToSimpleProductSearchKey, value); }
		}

		/// <summary>
		/// Нажатие на кнопку перехода к простому поиску продукта
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToSimpleProductSearch
		{
			add { AddPreviewHandler(SwitchToSimpleProductSearchKey, value); }
			remove { RemovePreviewHandler(SwitchToSimpleProductSearchKey, value); }
		}

		/// <summary>
		/// Нажатие на кнопку перехода к расширенному поиску продукта
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnSwitchToAdvancedProductSearch(Object sender, RoutedEventArgs e)
        {
            RaiseEvent(SwitchToAdvancedProductSearchKey, "SwitchToAdvancedProductSearch", sender, e);
        }

		/// <summary>
		/// Нажатие на кнопку перехода к расширенному поиску продукта
		/// </summary>
		public static void OnSwitchToAdvancedProductSearch(Object sender)
        {
			RaiseEvent(SwitchToAdvancedProductSearchKey, "SwitchToAdvancedProductSearch", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Нажатие на кнопку перехода к расширенному поиску продукта
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToAdvancedProductSearch
		{
			add { AddHandler(SwitchToAdvancedProductSearchKey, value); }
			remove { RemoveHandler(SwitchToAdvancedProductSearchKey, value); }
		}

		/// <summary>
		/// Нажатие на кнопку перехода к расширенному поиску продукта
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAdvancedProductSearch
		{
			add { AddPreviewHandler(SwitchToAdvancedProductSearchKey, value); }
			remove { RemovePreviewHandler(SwitchToAdvancedProductSearchKey, value); }
		}

		/// <summary>
		/// Переход к редактору штрихкодов
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnGoToBarcodeEditor(Object sender, RoutedEventArgs e)
        {
            // This event carries plain RoutedEventArgs with no model.
            RaiseEvent(GoToBarcodeEditorKey, "GoToBarcodeEditor", sender, e);
        }

		/// <summary>
		/// Переход к редактору штрихкодов
		/// </summary>
		public static void OnGoToBarcodeEditor(Object sender)
        {
			RaiseEvent(GoToBarcodeEditorKey, "GoToBarcodeEditor", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Переход к редактору штрихкодов
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoToBarcodeEditor
		{
			add { AddHandler(GoToBarcodeEditorKey, value); }
			remove { RemoveHandler(GoToBarcodeEditorKey, value); }
		}

		/// <summary>
		/// Переход к редактору штрихкодов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewGoToBarcodeEditor
		{
			add { AddPreviewHandler(GoToBarcodeEditorKey, value); }
			remove { RemovePreviewHandler(GoToBarcodeEditorKey, value); }
		}

		#endregion

		#region Stop List

		/// <summary>
		/// Убрать выделенные блюда из стоп-листа
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnRemoveFromStopList(Object sender, IStopListItemModel e)
        {
            // Wrapping the stop list item here matches the RemoveFromStopList subscribers, which
            // are typed EventHandler<ModelEventArgs<IStopListItemModel>>.
            RaiseEvent(RemoveFromStopListKey, "RemoveFromStopList", sender, new ModelEventArgs<IStopListItemModel>(e));
        }

        /// <summary>
        /// Вызывается из контрола, у которого задано действие на Item.
        /// </summary>
        public static void OnRemoveFromStopList(Object sender, RoutedEventArgs e)
        {
			// The type argument must stay IStopListItemModel, the same model type used by the
			// event declaration below.
			RaiseRoutedEvent<IStopListItemModel>(RemoveFromStopListKey, "RemoveFromStopList", sender, e);
        }

		/// <summary>
		/// Вызывается из контрола, у которого задано действие на Item.
		/// </summary>
		public static void OnRemoveFromStopList(Object sender)
        {
			RaiseEvent(RemoveFromStopListKey, "RemoveFromStopList", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Убрать выделенные блюда из стоп-листа
		/// </summary>
		public static event EventHandler<ModelEventArgs<IStopListItemModel>> RemoveFromStopList
		{
			add { AddHandler(RemoveFromStopListKey, value); }
			remove { RemoveHandler(RemoveFromStopListKey, value); }
		}

		/// <summary>
		/// Убрать выделенные блюда из стоп-листа
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IStopListItemModel>> PreviewRemoveFromStopList
		{
			add { AddPreviewHandler(RemoveFromStopListKey, value); }
			remove { RemovePreviewHandler(RemoveFromStopListKey, value); }
		}

        /// <summary>
        /// Печать стоп-листа
        /// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnPrintStopList(Object sender, IStopListEditModel e)
        {
            // PrintStopList carries IStopListEditModel, which is a different model type from
            // IStopListItemModel used by RemoveFromStopList. Swapping one for the other would
            // break the subscribers' argument type.
            RaiseEvent(PrintStopListKey, "PrintStopList", sender, new ModelEventArgs<IStopListEditModel>(e));
        }

        /// <summary>
        /// Вызывается из контрола, у которого задано действие на Item.
        /// </summary>
        public static void OnPrintStopList(Object sender, RoutedEventArgs e)
        {
            // The type argument here is IStopListEditModel, the same type as the PrintStopList
            // event declaration.
            RaiseRoutedEvent<IStopListEditModel>(PrintStopListKey, "PrintStopList", sender, e);
        }
        /// <summary>
        /// Вызывается из контрола, у которого задано действие на Item.
        /// </summary>
        public static void OnPrintStopList(Object sender)
        {
			// No stop list model goes with this call, only RoutedEventArgsEmpty.
			RaiseEvent(PrintStopListKey, "PrintStopList", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Печать стоп-листа
        /// </summary>
        public static event EventHandler<ModelEventArgs<IStopListEditModel>> PrintStopList
		{
			add { AddHandler(PrintStopListKey, value); }
			remove { RemoveHandler(PrintStopListKey, value); }
		}

		/// <summary>
		/// Печать стоп-листа
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IStopListEditModel>> PreviewPrintStopList
		{
			add { AddPreviewHandler(PrintStopListKey, value); }
			remove { RemovePreviewHandler(PrintStopListKey, value); }
		}

		#endregion

		/// <summary>
		/// Входное событие для ввода карт лояльности
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnInputDiscountCardNumber(Object sender, RoutedEventArgs e)
        {
            // This event carries plain RoutedEventArgs. Any card number has to reach subscribers
            // through the routed arguments or the sender.
            RaiseEvent(InputDiscountCardNumberKey, "InputDiscountCardNumber", sender, e);
        }

		/// <summary>
		/// Входное событие для ввода карт лояльности
		/// </summary>
		public static void OnInputDiscountCardNumber(Object sender)
        {
			RaiseEvent(InputDiscountCardNumberKey, "InputDiscountCardNumber", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Входное событие для ввода карт лояльности
        /// </summary>
        public static event EventHandler<RoutedEventArgs> InputDiscountCardNumber
		{
			add { AddHandler(InputDiscountCardNumberKey, value); }
			remove { RemoveHandler(InputDiscountCardNumberKey, value); }
		}

		/// <summary>
		/// Входное событие для ввода карт лояльности
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewInputDiscountCardNumber
		{
			add { AddPreviewHandler(InputDiscountCardNumberKey, value); }
			remove { RemovePreviewHandler(InputDiscountCardNumberKey, value); }
		}

		#region Deliveries

		/// <summary>
		/// Очистка строки поиска в списке доставок, ожидающих курьера
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
		public static void OnWaitingToCourierDeliveriesClearFilterSearchString(Object sender, IWaitingForCourierDeliveriesListModel e)
        {
			// The deliveries list model is wrapped as
			// ModelEventArgs<IWaitingForCourierDeliveriesListModel> under
			// WaitingToCourierDeliveriesClearFilterSearchStringKey.
			RaiseEvent(WaitingToCourierDeliveriesClearFilterSearchStringKey, "WaitingToCourierDeliveriesClearFilterSearchString", sender, new ModelEventArgs<IWaitingForCourierDeliveriesListModel>(e));
        }

		/// <summary>
		/// Очистка строки поиска в списке доставок, ожидающих курьера
		/// </summary>
		public static void OnWaitingToCourierDeliveriesClearFilterSearchString(Object sender, RoutedEventArgs e)
        {
            // The type argument must match the model wrapped by the model overload above, so that
            // both paths give subscribers the same payload type.
            RaiseRoutedEvent<IWaitingForCourierDeliveriesListModel>(WaitingToCourierDeliveriesClearFilterSearchStringKey, "WaitingToCourierDeliveriesClearFilterSearchString", sender, e);
        }

		/// <summary>
		/// Очистка строки поиска в списке доставок, ожидающих курьера
		/// </summary>
		public static void OnWaitingToCourierDeliveriesClearFilterSearchString(Object sender)
        {
			// The argument-less path raises the same key with RoutedEventArgsEmpty and no list
			// model.
			RaiseEvent(WaitingToCourierDeliveriesClearFilterSearchStringKey, "WaitingToCourierDeliveriesClearFilterSearchString", sender, RoutedEventArgsEmpty);
        }

		#endregion

	}
}
