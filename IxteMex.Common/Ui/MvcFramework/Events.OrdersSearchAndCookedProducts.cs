using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;

namespace IxteMex.Common.Ui.MvcFramework
{
	/// <summary>
	/// Класс с обработчиками событий для визуальных компонентов.
	/// </summary>
	public static partial class Events
	{
		/// <summary>
		/// Событие переключения гостя на таб "Список открытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SwitchToOpenOrders
		{
			// The public event and its internal preview counterpart are both registered under
			// SwitchToOpenOrdersKey. The key is what links the two stages, so both accessors must
			// use the same key.
			add { AddHandler<RoutedEventArgs>(SwitchToOpenOrdersKey, value); }
			// Removal goes through the same key as addition. A handler is only removed if the same
			// delegate is passed that was added.
			remove { RemoveHandler(SwitchToOpenOrdersKey, value); }
		}
		/// <summary>
		/// Превью-событие переключения гостя на таб "Список открытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToOpenOrders
		{
			// The preview stage is internal, so only code inside this assembly can subscribe to
			// it.
			add { AddPreviewHandler<RoutedEventArgs>(SwitchToOpenOrdersKey, value); }
			remove { RemovePreviewHandler(SwitchToOpenOrdersKey, value); }
		}

		/// <summary>
		/// Обработчик события переключения гостя на таб "Список закрытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToClosedOrders(object sender, RoutedEventArgs e)
		{
			// The event name is produced with nameof, so renaming the event updates the string
			// passed along with the raise.
			RaiseEvent(SwitchToClosedOrdersKey, nameof(SwitchToClosedOrders), sender, e);
		}
		/// <summary>
		/// Обработчик события переключения гостя на таб "Список закрытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToClosedOrders(object sender)
		{
			// This overload lets code that has no event arguments raise the event. It always
			// passes the shared RoutedEventArgsEmpty.
			RaiseEvent(SwitchToClosedOrdersKey, nameof(SwitchToClosedOrders), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие переключения гостя на таб "Список закрытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SwitchToClosedOrders
		{
			// The type argument given to AddHandler matches the declared handler type
			// RoutedEventArgs.
			add { AddHandler<RoutedEventArgs>(SwitchToClosedOrdersKey, value); }
			remove { RemoveHandler(SwitchToClosedOrdersKey, value); }
		}
		/// <summary>
		/// Превью-событие переключения гостя на таб "Список закрытых заказов" в табе "База клиентов" главного экрана
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToClosedOrders
		{
			// This preview subscription shares SwitchToClosedOrdersKey with the public event
			// above.
			add { AddPreviewHandler<RoutedEventArgs>(SwitchToClosedOrdersKey, value); }
			remove { RemovePreviewHandler(SwitchToClosedOrdersKey, value); }
		}

		/// <summary>
		/// Обработчик события переключения гостя на таб "Последняя активность" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToDocuments(object sender, RoutedEventArgs e)
		{
			// This raises the event for the tab "Последняя активность" under SwitchToDocumentsKey.
			RaiseEvent(SwitchToDocumentsKey, nameof(SwitchToDocuments), sender, e);
		}
		/// <summary>
		/// Обработчик события переключения гостя на таб "Последняя активность" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToDocuments(object sender)
		{
			RaiseEvent(SwitchToDocumentsKey, nameof(SwitchToDocuments), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие переключения гостя на таб "Последняя активность" в табе "База клиентов" главного экрана
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SwitchToDocuments
		{
			add { AddHandler<RoutedEventArgs>(SwitchToDocumentsKey, value); }
			remove { RemoveHandler(SwitchToDocumentsKey, value); }
		}
		/// <summary>
		/// Превью-событие переключения гостя на таб "Последняя активность" в табе "База клиентов" главного экрана
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToDocuments
		{
			// The preview subscription uses the same key as SwitchToDocuments.
			add { AddPreviewHandler<RoutedEventArgs>(SwitchToDocumentsKey, value); }
			remove { RemovePreviewHandler(SwitchToDocumentsKey, value); }
		}

		/// <summary>
		/// Обработчик события переключения гостя на таб "Список предварительных заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToPreliminaryOrders(object sender, RoutedEventArgs e)
		{
			// This raises the event for switching to the preliminary orders tab, using the
			// arguments supplied by the caller.
			RaiseEvent(SwitchToPreliminaryOrdersKey, nameof(SwitchToPreliminaryOrders), sender, e);
		}
		/// <summary>
		/// Обработчик события переключения гостя на таб "Список предварительных заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static void OnSwitchToPreliminaryOrders(object sender)
		{
			RaiseEvent(SwitchToPreliminaryOrdersKey, nameof(SwitchToPreliminaryOrders), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие переключения гостя на таб "Список предварительных заказов" в табе "База клиентов" главного экрана
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SwitchToPreliminaryOrders
		{
			add { AddHandler<RoutedEventArgs>(SwitchToPreliminaryOrdersKey, value); }
			remove { RemoveHandler(SwitchToPreliminaryOrdersKey, value); }
		}
		/// <summary>
		/// Превью-событие переключения гостя на таб "Список предварительных заказов" в табе "База клиентов" главного экрана
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToPreliminaryOrders
		{
			// The preview subscription is keyed by SwitchToPreliminaryOrdersKey, the same key as
			// the public event.
			add { AddPreviewHandler<RoutedEventArgs>(SwitchToPreliminaryOrdersKey, value); }
			remove { RemovePreviewHandler(SwitchToPreliminaryOrdersKey, value); }
		}

		/// <summary>
		/// Вызывает событие нажатия на документ в табе "Последняя активность"
		/// </summary>
		public static void OnDocumentClick(object sender, IDocumentInfoModel e)
		{
			// The model is wrapped in a new ModelEventArgs on every call, so each raise hands
			// subscribers their own argument object. This holds whether the model is null or not,
			// since the value is passed through as given.
			RaiseEvent(DocumentClickKey, nameof(DocumentClick), sender, new ModelEventArgs<IDocumentInfoModel>(e));
		}
		/// <summary>
		/// Вызывает событие нажатия на документ в табе "Последняя активность"
		/// </summary>
		public static void OnDocumentClick(object sender, RoutedEventArgs e)
		{
			// This overload takes plain RoutedEventArgs but goes through RaiseRoutedEvent with
			// IDocumentInfoModel as the type argument. That lets a XAML routed handler reach
			// subscribers that expect ModelEventArgs of that model type. The generic argument must
			// match the type used in the DocumentClick add accessor.
			RaiseRoutedEvent<IDocumentInfoModel>(DocumentClickKey, nameof(DocumentClick), sender, e);
		}
		/// <summary>
		/// Вызывает событие нажатия на документ в табе "Последняя активность"
		/// </summary>
		public static void OnDocumentClick(object sender)
		{
			// The parameterless overload passes the shared RoutedEventArgsEmpty instance instead
			// of a ModelEventArgs. This is the same value that every other parameterless raiser in
			// this class passes.
			RaiseEvent(DocumentClickKey, nameof(DocumentClick), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие нажатия на документ в табе "Последняя активность"
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDocumentInfoModel>> DocumentClick
		{
			// The add accessor stores the handler under DocumentClickKey with the ModelEventArgs
			// of IDocumentInfoModel type. Overloads that raise with other argument types still use
			// this one key.
			add { AddHandler<ModelEventArgs<IDocumentInfoModel>>(DocumentClickKey, value); }
			remove { RemoveHandler(DocumentClickKey, value); }
		}
		/// <summary>
		/// Превью-событие нажатия на документ в табе "Последняя активность"
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IDocumentInfoModel>> PreviewDocumentClick
		{
			// The preview handler uses the same argument type as DocumentClick, because both are
			// keyed by DocumentClickKey.
			add { AddPreviewHandler<ModelEventArgs<IDocumentInfoModel>>(DocumentClickKey, value); }
			remove { RemovePreviewHandler(DocumentClickKey, value); }
		}

		/// <summary>
		/// Вызывает событие нажатия на открытый заказ
		/// </summary>
		public static void OnOpenOrderClick(object sender, IOpenedOrderInfoModel e)
		{
			// This wraps the opened order model in a fresh ModelEventArgs before raising it under
			// OpenOrderClickKey.
			RaiseEvent(OpenOrderClickKey, nameof(OpenOrderClick), sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
		}
		/// <summary>
		/// Вызывает событие нажатия на открытый заказ
		/// </summary>
		public static void OnOpenOrderClick(object sender, RoutedEventArgs e)
		{
			// This routes a plain RoutedEventArgs to subscribers of OpenOrderClick. The type
			// argument IOpenedOrderInfoModel must stay in step with the ModelEventArgs type of the
			// OpenOrderClick event, or the raise and the subscription will disagree on the
			// argument type.
			RaiseRoutedEvent<IOpenedOrderInfoModel>(OpenOrderClickKey, nameof(OpenOrderClick), sender, e);
		}
		/// <summary>
		/// Вызывает событие нажатия на открытый заказ
		/// </summary>
		public static void OnOpenOrderClick(object sender)
		{
			// This sends the shared RoutedEventArgsEmpty under OpenOrderClickKey, so no model
			// instance is attached to the event.
			RaiseEvent(OpenOrderClickKey, nameof(OpenOrderClick), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие нажатия на открытый заказ
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> OpenOrderClick
		{
			// The handler type ModelEventArgs of IOpenedOrderInfoModel is shared with
			// PreviewOpenOrderClick below.
			add { AddHandler<ModelEventArgs<IOpenedOrderInfoModel>>(OpenOrderClickKey, value); }
			remove { RemoveHandler(OpenOrderClickKey, value); }
		}
		/// <summary>
		/// Превью-событие нажатия на открытый заказ
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewOpenOrderClick
		{
			// The preview stage of OpenOrderClick uses OpenOrderClickKey.
			add { AddPreviewHandler<ModelEventArgs<IOpenedOrderInfoModel>>(OpenOrderClickKey, value); }
			remove { RemovePreviewHandler(OpenOrderClickKey, value); }
		}

		/// <summary>
		/// Вызывает событие нажатия на закрытый заказ
		/// </summary>
		public static void OnClosedOrderClick(object sender, IClosedOrderBaseModel e)
		{
			// This wraps the closed order model in a fresh ModelEventArgs, typed to
			// IClosedOrderBaseModel.
			RaiseEvent(ClosedOrderClickKey, nameof(ClosedOrderClick), sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
		}
		/// <summary>
		/// Вызывает событие нажатия на закрытый заказ
		/// </summary>
		public static void OnClosedOrderClick(object sender, RoutedEventArgs e)
		{
			// RaiseRoutedEvent is given IClosedOrderBaseModel here, which is the same model type
			// used by the ClosedOrderClick add accessor. Keep the two identical when changing
			// either one.
			RaiseRoutedEvent<IClosedOrderBaseModel>(ClosedOrderClickKey, nameof(ClosedOrderClick), sender, e);
		}
		/// <summary>
		/// Вызывает событие нажатия на закрытый заказ
		/// </summary>
		public static void OnClosedOrderClick(object sender)
		{
			RaiseEvent(ClosedOrderClickKey, nameof(ClosedOrderClick), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие нажатия на закрытый заказ
		/// </summary>
		public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> ClosedOrderClick
		{
			// The argument type here must match the one given to RaiseRoutedEvent in the
			// RoutedEventArgs overload above.
			add { AddHandler<ModelEventArgs<IClosedOrderBaseModel>>(ClosedOrderClickKey, value); }
			remove { RemoveHandler(ClosedOrderClickKey, value); }
		}
		/// <summary>
		/// Превью-событие нажатия на закрытый заказ
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewClosedOrderClick
		{
			add { AddPreviewHandler<ModelEventArgs<IClosedOrderBaseModel>>(ClosedOrderClickKey, value); }
			remove { RemovePreviewHandler(ClosedOrderClickKey, value); }
		}

		/// <summary>
		/// Вызывает событие нажатия на предварительый заказ
		/// </summary>
		public static void OnPreliminaryOrderClick(object sender, IPreliminaryOrderModel e)
		{
			// This wraps the preliminary order model in a fresh ModelEventArgs before raising it.
			RaiseEvent(PreliminaryOrderClickKey, nameof(PreliminaryOrderClick), sender, new ModelEventArgs<IPreliminaryOrderModel>(e));
		}
		/// <summary>
		/// Вызывает событие нажатия на предварительый заказ
		/// </summary>
		public static void OnPreliminaryOrderClick(object sender, RoutedEventArgs e)
		{
			// The type argument IPreliminaryOrderModel must match the ModelEventArgs type in the
			// PreliminaryOrderClick and PreviewPreliminaryOrderClick accessors.
			RaiseRoutedEvent<IPreliminaryOrderModel>(PreliminaryOrderClickKey, nameof(PreliminaryOrderClick), sender, e);
		}
		/// <summary>
		/// Вызывает событие нажатия на предварительый заказ
		/// </summary>
		public static void OnPreliminaryOrderClick(object sender)
		{
			RaiseEvent(PreliminaryOrderClickKey, nameof(PreliminaryOrderClick), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие нажатия на предварительый заказ
		/// </summary>
		public static event EventHandler<ModelEventArgs<IPreliminaryOrderModel>> PreliminaryOrderClick
		{
			// This subscription and the preview one below share PreliminaryOrderClickKey and the
			// same argument type.
			add { AddHandler<ModelEventArgs<IPreliminaryOrderModel>>(PreliminaryOrderClickKey, value); }
			remove { RemoveHandler(PreliminaryOrderClickKey, value); }
		}
		/// <summary>
		/// Превью-событие нажатя на предварительый заказ
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IPreliminaryOrderModel>> PreviewPreliminaryOrderClick
		{
			add { AddPreviewHandler<ModelEventArgs<IPreliminaryOrderModel>>(PreliminaryOrderClickKey, value); }
			remove { RemovePreviewHandler(PreliminaryOrderClickKey, value); }
		}

		/// <summary>
		/// Вызывает событие изменения даты поиска в табах с закрытыми документами
		/// Вместе с ним передаётся выбранный месяц
		/// </summary>
		public static void OnChangeDateSearch(object sender, DateTime e)
		{
		    // DateTime is a value type, so the chosen month is copied into the ModelEventArgs.
		    // Changing the caller's variable afterwards does not affect what subscribers receive.
		    RaiseEvent(ChangeDateSearchKey, nameof(ChangeDateSearch), sender, new ModelEventArgs<DateTime>(e));
		}

		/// <summary>
		/// Вызывает событие изменения даты поиска в табах с закрытыми документами
		/// Вместе с ним передаётся выбранный месяц
		/// </summary>
		public static void OnChangeDateSearch(object sender, RoutedEventArgs e)
		{
			// This routes a plain RoutedEventArgs to ChangeDateSearch subscribers, with DateTime
			// as the model type. That matches ModelEventArgs of DateTime in the event accessors.
			RaiseRoutedEvent<DateTime>(ChangeDateSearchKey, nameof(ChangeDateSearch), sender, e);
		}

		/// <summary>
		/// Вызывает событие изменения даты поиска в табах с закрытыми документами
		/// Вместе с ним передаётся выбранный месяц
		/// </summary>
		public static void OnChangeDateSearch(object sender)
		{
			// No date is supplied here, and the shared RoutedEventArgsEmpty is passed instead.
			RaiseEvent(ChangeDateSearchKey, nameof(ChangeDateSearch), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Событие изменения даты поиска в табах с закрытыми документами
		/// Вместе с ним передаётся выбранный месяц
		/// </summary>
		public static event EventHandler<ModelEventArgs<DateTime>> ChangeDateSearch
		{
			// Subscribers receive the month inside ModelEventArgs of DateTime.
			add { AddHandler<ModelEventArgs<DateTime>>(ChangeDateSearchKey, value); }
			remove { RemoveHandler(ChangeDateSearchKey, value); }
		}

		/// <summary>
		/// Превью-событие изменения даты поиска в табах с закрытыми документами
		/// Вместе с ним передаётся выбранный месяц
		/// </summary>
		internal static event EventHandler<ModelEventArgs<DateTime>> PreviewChangeDateSearch
		{
			// The preview stage of ChangeDateSearch is keyed by ChangeDateSearchKey.
			add { AddPreviewHandler<ModelEventArgs<DateTime>>(ChangeDateSearchKey, value); }
			remove { RemovePreviewHandler(ChangeDateSearchKey, value); }
		}

		/// <summary>
		/// Обработчик события по отображению popup выбора в фильтра в базе клиентов
		/// </summary>
		public static void OnShowChooserOrdersSearchTypePopup(object sender, RoutedEventArgs e)
		{
			// This raises the request to show the popup for choosing the search type, passing on
			// the caller's arguments unchanged.
			RaiseEvent(ShowChooserOrdersSearchTypePopupKey, nameof(ShowChooserOrdersSearchTypePopup), sender, e);
		}

		/// <summary>
		/// Обработчик события по отображению popup выбора в фильтра в базе клиентов
		/// </summary>
		public static void OnShowChooserOrdersSearchTypePopup(object sender)
		{
			RaiseEvent(ShowChooserOrdersSearchTypePopupKey, nameof(ShowChooserOrdersSearchTypePopup), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Событие по отображению popup выбора в фильтра в базе клиентов
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowChooserOrdersSearchTypePopup
		{
			// The event is keyed by ShowChooserOrdersSearchTypePopupKey. It is kept apart from the
			// general filter popup event, which has a key of its own.
			add { AddHandler<RoutedEventArgs>(ShowChooserOrdersSearchTypePopupKey, value); }
			remove { RemoveHandler(ShowChooserOrdersSearchTypePopupKey, value); }
		}

		/// <summary>
		/// Превью-событие по отображению popup выбора в фильтра в базе клиентов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowChooserOrdersSearchTypePopup
		{
			add { AddPreviewHandler<RoutedEventArgs>(ShowChooserOrdersSearchTypePopupKey, value); }
			remove { RemovePreviewHandler(ShowChooserOrdersSearchTypePopupKey, value); }
		}

		/// <summary>
		/// Обработчик события по отображению popup с общим фильтром в базе клиентов
		/// </summary>
		public static void OnShowChooserOrdersFilterPopup(object sender, RoutedEventArgs e)
		{
			// This raises the request to show the general filter popup, using
			// ShowChooserOrdersFilterPopupKey.
			RaiseEvent(ShowChooserOrdersFilterPopupKey, nameof(ShowChooserOrdersFilterPopup), sender, e);
		}

		/// <summary>
		/// Обработчик события по отображению popup с общим фильтром в базе клиентов
		/// </summary>
		public static void OnShowChooserOrdersFilterPopup(object sender)
		{
			RaiseEvent(ShowChooserOrdersFilterPopupKey, nameof(ShowChooserOrdersFilterPopup), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Событие по отображению popup с общим фильтром в базе клиентов
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowChooserOrdersFilterPopup
		{
			add { AddHandler<RoutedEventArgs>(ShowChooserOrdersFilterPopupKey, value); }
			remove { RemoveHandler(ShowChooserOrdersFilterPopupKey, value); }
		}

		/// <summary>
		/// Превью-событие по отображению popup с общим фильтром в базе клиентов
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowChooserOrdersFilterPopup
		{
			add { AddPreviewHandler<RoutedEventArgs>(ShowChooserOrdersFilterPopupKey, value); }
			remove { RemovePreviewHandler(ShowChooserOrdersFilterPopupKey, value); }
		}

		/// <summary>
		/// Обработчик события выбора данных в диалоге ввода данных клиента
		/// </summary>
		public static void OnCustomerDataSelected(object sender, RoutedEventArgs e)
		{
			// This raises the selection event for the customer data dialog.
			RaiseEvent(CustomerDataSelectedKey, nameof(CustomerDataSelected), sender, e);
		}
		/// <summary>
		/// Обработчик события выбора данных в диалоге ввода данных клиента
		/// </summary>
		public static void OnCustomerDataSelected(object sender)
		{
			RaiseEvent(CustomerDataSelectedKey, nameof(CustomerDataSelected), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие выбора данных в диалоге ввода данных клиента
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CustomerDataSelected
		{
			add { AddHandler<RoutedEventArgs>(CustomerDataSelectedKey, value); }
			remove { RemoveHandler(CustomerDataSelectedKey, value); }
		}
		/// <summary>
		/// Превью-событие выбора данных в диалоге ввода данных клиента
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCustomerDataSelected
		{
			add { AddPreviewHandler<RoutedEventArgs>(CustomerDataSelectedKey, value); }
			remove { RemovePreviewHandler(CustomerDataSelectedKey, value); }
		}

		/// <summary>
		/// Обработчик события выбора данных в диалоге ввода данных организации
		/// </summary>
		public static void OnOrganizationDataSelected(object sender, RoutedEventArgs e)
		{
			// This raises the selection event for the organization data dialog, which has its own
			// key, separate from the customer dialog.
			RaiseEvent(OrganizationDataSelectedKey, nameof(OrganizationDataSelected), sender, e);
		}
		/// <summary>
		/// Обработчик события выбора данных в диалоге ввода данных организации
		/// </summary>
		public static void OnOrganizationDataSelected(object sender)
		{
			RaiseEvent(OrganizationDataSelectedKey, nameof(OrganizationDataSelected), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие выбора данных в диалоге ввода данных организации
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrganizationDataSelected
		{
			add { AddHandler<RoutedEventArgs>(OrganizationDataSelectedKey, value); }
			remove { RemoveHandler(OrganizationDataSelectedKey, value); }
		}
		/// <summary>
		/// Превью-событие выбора данных в диалоге ввода данных организации
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDataSelected
		{
			add { AddPreviewHandler<RoutedEventArgs>(OrganizationDataSelectedKey, value); }
			remove { RemovePreviewHandler(OrganizationDataSelectedKey, value); }
		}

		/// <summary>
		/// Обработчик события конвертации в заказ
		/// </summary>
		public static void OnConvertPreliminaryOrder(object sender, RoutedEventArgs e)
		{
			// This raises the request to convert a preliminary order into an order. No model is
			// attached, so subscribers have to work out the order from their own state or from the
			// sender.
			RaiseEvent(ConvertPreliminaryOrderKey, nameof(ConvertPreliminaryOrder), sender, e);
		}
		/// <summary>
		/// Обработчик события конвертации в заказ
		/// </summary>
		public static void OnConvertPreliminaryOrder(object sender)
		{
			RaiseEvent(ConvertPreliminaryOrderKey, nameof(ConvertPreliminaryOrder), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие конвертации в заказ
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ConvertPreliminaryOrder
		{
			add { AddHandler<RoutedEventArgs>(ConvertPreliminaryOrderKey, value); }
			remove { RemoveHandler(ConvertPreliminaryOrderKey, value); }
		}
		/// <summary>
		/// Превью-событие конвертации в заказ
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewConvertPreliminaryOrder
		{
			add { AddPreviewHandler<RoutedEventArgs>(ConvertPreliminaryOrderKey, value); }
			remove { RemovePreviewHandler(ConvertPreliminaryOrderKey, value); }
		}

		/// <summary>
		/// Обработчик события удаления предварительного заказа
		/// </summary>
		public static void OnDeletePreliminaryOrder(object sender, RoutedEventArgs e)
		{
			// This raises deletion of a preliminary order. As with conversion, no model is carried
			// in the arguments.
			RaiseEvent(DeletePreliminaryOrderKey, nameof(DeletePreliminaryOrder), sender, e);
		}
		/// <summary>
		/// Обработчик события удаления предварительного заказа
		/// </summary>
		public static void OnDeletePreliminaryOrder(object sender)
		{
			RaiseEvent(DeletePreliminaryOrderKey, nameof(DeletePreliminaryOrder), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие удаления предварительного заказа
		/// </summary>
		public static event EventHandler<RoutedEventArgs> DeletePreliminaryOrder
		{
			add { AddHandler<RoutedEventArgs>(DeletePreliminaryOrderKey, value); }
			remove { RemoveHandler(DeletePreliminaryOrderKey, value); }
		}
		/// <summary>
		/// Превью-событие удаления предварительного заказа
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDeletePreliminaryOrder
		{
			add { AddPreviewHandler<RoutedEventArgs>(DeletePreliminaryOrderKey, value); }
			remove { RemovePreviewHandler(DeletePreliminaryOrderKey, value); }
		}

		/// <summary>
		/// Обработчик события закрытия попапа приготовленных блюд
		/// </summary>
		public static void OnCookedProductsPopupHide(object sender, RoutedEventArgs e)
		{
			// Popup hiding has its own key, CookedProductsPopupHideKey, separate from the popup
			// show event further below.
			RaiseEvent(CookedProductsPopupHideKey, nameof(CookedProductsPopupHide), sender, e);
		}
		/// <summary>
		/// Обработчик события закрытия попапа приготовленных блюд
		/// </summary>
		public static void OnCookedProductsPopupHide(object sender)
		{
			RaiseEvent(CookedProductsPopupHideKey, nameof(CookedProductsPopupHide), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие закрытия попапа приготовленных блюд
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CookedProductsPopupHide
		{
			add { AddHandler<RoutedEventArgs>(CookedProductsPopupHideKey, value); }
			remove { RemoveHandler(CookedProductsPopupHideKey, value); }
		}
		/// <summary>
		/// Превью-событие закрытия попапа приготовленных блюд
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsPopupHide
		{
			add { AddPreviewHandler<RoutedEventArgs>(CookedProductsPopupHideKey, value); }
			remove { RemovePreviewHandler(CookedProductsPopupHideKey, value); }
		}

		/// <summary>
		/// Вызывает событие нажатия на блюдо
		/// </summary>
		public static void OnCookedProductClick(object sender, ICookedProductModel e)
		{
			// This wraps the cooked product model in a fresh ModelEventArgs typed to
			// ICookedProductModel.
			RaiseEvent(CookedProductClickKey, nameof(CookedProductClick), sender, new ModelEventArgs<ICookedProductModel>(e));
		}
		/// <summary>
		/// Вызывает событие нажатия на блюдо
		/// </summary>
		public static void OnCookedProductClick(object sender, RoutedEventArgs e)
		{
			// The type argument ICookedProductModel must match the ModelEventArgs type of
			// CookedProductClick, because both refer to the one key CookedProductClickKey.
			RaiseRoutedEvent<ICookedProductModel>(CookedProductClickKey, nameof(CookedProductClick), sender, e);
		}
		/// <summary>
		/// Вызывает событие нажатия на блюдо
		/// </summary>
		public static void OnCookedProductClick(object sender)
		{
			RaiseEvent(CookedProductClickKey, nameof(CookedProductClick), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие нажатия на блюдо
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICookedProductModel>> CookedProductClick
		{
			add { AddHandler<ModelEventArgs<ICookedProductModel>>(CookedProductClickKey, value); }
			remove { RemoveHandler(CookedProductClickKey, value); }
		}
		/// <summary>
		/// Превью-событие нажатия на блюдо
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ICookedProductModel>> PreviewCookedProductClick
		{
			add { AddPreviewHandler<ModelEventArgs<ICookedProductModel>>(CookedProductClickKey, value); }
			remove { RemovePreviewHandler(CookedProductClickKey, value); }
		}

		/// <summary>
		/// Обработчик события закрытия попапа-нотификации
		/// </summary>
		public static void OnCookedProductsNotificationClose(object sender, RoutedEventArgs e)
		{
			// Closing the notification popup is a separate event from hiding the cooked products
			// popup, and each has its own key.
			RaiseEvent(CookedProductsNotificationCloseKey, nameof(CookedProductsNotificationClose), sender, e);
		}
		/// <summary>
		/// Обработчик события закрытия попапа-нотификации
		/// </summary>
		public static void OnCookedProductsNotificationClose(object sender)
		{
			RaiseEvent(CookedProductsNotificationCloseKey, nameof(CookedProductsNotificationClose), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие закрытия попапа-нотификации
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CookedProductsNotificationClose
		{
			add { AddHandler<RoutedEventArgs>(CookedProductsNotificationCloseKey, value); }
			remove { RemoveHandler(CookedProductsNotificationCloseKey, value); }
		}
		/// <summary>
		/// Превью-событие закрытия попапа-нотификации
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsNotificationClose
		{
			add { AddPreviewHandler<RoutedEventArgs>(CookedProductsNotificationCloseKey, value); }
			remove { RemovePreviewHandler(CookedProductsNotificationCloseKey, value); }
		}

		/// <summary>
		/// Обработчик события открытия попапа приготовленных блюд
		/// </summary>
		public static void OnCookedProductsPopupShow(object sender, RoutedEventArgs e)
		{
			// This raises the show event of the cooked products popup, paired with
			// CookedProductsPopupHide.
			RaiseEvent(CookedProductsPopupShowKey, nameof(CookedProductsPopupShow), sender, e);
		}
		/// <summary>
		/// Обработчик события открытия попапа приготовленных блюд
		/// </summary>
		public static void OnCookedProductsPopupShow(object sender)
		{
			RaiseEvent(CookedProductsPopupShowKey, nameof(CookedProductsPopupShow), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие открытия попапа приготовленных блюд
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CookedProductsPopupShow
		{
			add { AddHandler<RoutedEventArgs>(CookedProductsPopupShowKey, value); }
			remove { RemoveHandler(CookedProductsPopupShowKey, value); }
		}
		/// <summary>
		/// Превью-событие открытия попапа приготовленных блюд
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCookedProductsPopupShow
		{
			add { AddPreviewHandler<RoutedEventArgs>(CookedProductsPopupShowKey, value); }
			remove { RemovePreviewHandler(CookedProductsPopupShowKey, value); }
		}

		/// <summary>
		/// Вызывает событие подачи блюда
		/// </summary>
		public static void OnCookedProductServing(object sender, CookedProductServingEventArgs e)
		{
			// Unlike most raisers here, this event has only one overload. A
			// CookedProductServingEventArgs instance must be provided every time it is raised.
			RaiseEvent(CookedProductServingKey, nameof(CookedProductServing), sender, e);
		}
		/// <summary>
		/// Событие подачи блюда
		/// </summary>
		public static event EventHandler<CookedProductServingEventArgs> CookedProductServing
		{
			// The handler type is CookedProductServingEventArgs, and it must stay the same as the
			// type used in the preview accessor below.
			add { AddHandler<CookedProductServingEventArgs>(CookedProductServingKey, value); }
			remove { RemoveHandler(CookedProductServingKey, value); }
		}
		/// <summary>
		/// Превью-событие подачи блюда
		/// </summary>
		internal static event EventHandler<CookedProductServingEventArgs> PreviewCookedProductServing
		{
			add { AddPreviewHandler<CookedProductServingEventArgs>(CookedProductServingKey, value); }
			remove { RemovePreviewHandler(CookedProductServingKey, value); }
		}



		/// <summary>
		/// Обработчик события подтверждения заказа вторым гостем из панели
		/// </summary>
		public static void OnGuestOrderAccepted(object sender, RoutedEventArgs e)
		{
			// This raises acceptance of the order by the second guest from the panel.
			RaiseEvent(GuestOrderAcceptedKey, nameof(GuestOrderAccepted), sender, e);
		}
		/// <summary>
		/// Обработчик события подтверждения заказа вторым гостем из панели
		/// </summary>
		public static void OnGuestOrderAccepted(object sender)
		{
			RaiseEvent(GuestOrderAcceptedKey, nameof(GuestOrderAccepted), sender, RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Событие подтверждения заказа вторым гостем из панели
		/// </summary>
		public static event EventHandler<RoutedEventArgs> GuestOrderAccepted
		{
			add { AddHandler<RoutedEventArgs>(GuestOrderAcceptedKey, value); }
			remove { RemoveHandler(GuestOrderAcceptedKey, value); }
		}
		/// <summary>
		/// The preview stage of guest order acceptance is internal, like the other preview events
		/// in this class.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewGuestOrderAccepted
		{
			add { AddPreviewHandler<RoutedEventArgs>(GuestOrderAcceptedKey, value); }
			remove { RemovePreviewHandler(GuestOrderAcceptedKey, value); }
		}

		/// <summary>
		/// The guest cancellation event follows the same pattern as the acceptance event above it.
		/// The key GuestOrderCancelledKey ties together this raiser, the public subscription and
		/// the internal preview subscription.
		/// </summary>
		public static void OnGuestOrderCancelled(object sender, RoutedEventArgs e)
		{
			RaiseEvent(GuestOrderCancelledKey, nameof(GuestOrderCancelled), sender, e);
		}
		public static void OnGuestOrderCancelled(object sender)
		{
			RaiseEvent(GuestOrderCancelledKey, nameof(GuestOrderCancelled), sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> GuestOrderCancelled
		{
			add { AddHandler<RoutedEventArgs>(GuestOrderCancelledKey, value); }
			remove { RemoveHandler(GuestOrderCancelledKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewGuestOrderCancelled
		{
			add { AddPreviewHandler<RoutedEventArgs>(GuestOrderCancelledKey, value); }
			remove { RemovePreviewHandler(GuestOrderCancelledKey, value); }
		}

		/// <summary>
		/// This raises the guest balance request. As with the other raisers, the event name is
		/// passed through nameof, so renaming the event also renames the string that goes with the
		/// raise.
		/// </summary>
		public static void OnGuestBalanceRequested(object sender, RoutedEventArgs e)
		{
			RaiseEvent(GuestBalanceRequestedKey, nameof(GuestBalanceRequested), sender, e);
		}
		public static void OnGuestBalanceRequested(object sender)
		{
			RaiseEvent(GuestBalanceRequestedKey, nameof(GuestBalanceRequested), sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> GuestBalanceRequested
		{
			add { AddHandler<RoutedEventArgs>(GuestBalanceRequestedKey, value); }
			remove { RemoveHandler(GuestBalanceRequestedKey, value); }
		}
		internal static event EventHandler<RoutedEventArgs> PreviewGuestBalanceRequested
		{
			add { AddPreviewHandler<RoutedEventArgs>(GuestBalanceRequestedKey, value); }
			remove { RemovePreviewHandler(GuestBalanceRequestedKey, value); }
		}

		/// <summary>
		/// This raises the event for an order item deleted by a guest. It is keyed by
		/// OrderItemDeleteByGuestKey, and a subscriber must use that key to receive it.
		/// </summary>
		public static void OnOrderItemDeleteByGuest(object sender, RoutedEventArgs e)
		{
			RaiseEvent(OrderItemDeleteByGuestKey, nameof(OrderItemDeleteByGuest), sender, e);
		}
		public static void OnOrderItemDeleteByGuest(object sender)
		{
			RaiseEvent(OrderItemDeleteByGuestKey, nameof(OrderItemDeleteByGuest), sender, RoutedEventArgsEmpty);
		}
		public static event EventHandler<RoutedEventArgs> OrderItemDeleteByGuest
		{
			add { AddHandler<RoutedEventArgs>(OrderItemDeleteByGuestKey, value); }
			remove { RemoveHandler(OrderItemDeleteByGuestKey, value); }
		}
	}
}
