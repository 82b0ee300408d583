/*
 * Declares, as part of the static Events class, app-wide UI notifications: a document type choice,
 * a set item marked not chosen, a string-search item choice, SMS or email cheque choices, a click
 * on a current order, edits to the fields of a refund cheque form, exits from the stop-list and
 * delivery settings, and an order service type choice. Each notification has a public event and an
 * internal Preview event. All but the first also have On... methods that raise it. All members of
 * one notification pass the same key field to shared helpers, and that key is what links
 * subscribers to raisers. Plain notifications carry RoutedEventArgs. Model notifications carry
 * ModelEventArgs<T> and have an extra raiser that takes the model and wraps it.
 */
using System;
using System.Windows;

using IxteMex.Common;
using IxteMex.Common.Legacy;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework
{
	public static partial class Events
	{

    #region PublicAdministrationDocumentTypeSelected

		/// <summary>
        /// Обработчик события выбора типа документа для перл. управления
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PublicAdministrationDocumentTypeSelected
		{
            // Subscribing goes through AddHandler with
            // PublicAdministrationDocumentTypeSelectedKey. Unsubscribing must use the same key
            // with RemoveHandler, so keep the add and remove accessors on one key when renaming or
            // copying a region.
            add { AddHandler(PublicAdministrationDocumentTypeSelectedKey, value); }
            remove { RemoveHandler(PublicAdministrationDocumentTypeSelectedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPublicAdministrationDocumentTypeSelected
		{
			// The Preview event reuses the public event's key. So the key alone does not separate
			// preview subscribers from normal ones; which helper is called does. Being internal,
			// it can only be subscribed from inside this assembly.
			add { AddPreviewHandler(PublicAdministrationDocumentTypeSelectedKey ,value); }
			remove { RemovePreviewHandler(PublicAdministrationDocumentTypeSelectedKey ,value); }
		}


		#endregion

		#region SetItemNotChosen

		/// <summary>
		///  Вызывает обработчик Events.SetItemNotChosen
		/// </summary>
		public static void OnSetItemNotChosen(object sender, RoutedEventArgs e)
		{
			// Forwards the caller's RoutedEventArgs unchanged. Every raiser in this file passes
			// its event's own name as the string literal, so renaming an event means changing the
			// literal too.
			RaiseEvent(SetItemNotChosenKey, "SetItemNotChosen" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.SetItemNotChosen
		/// </summary>
		public static void OnSetItemNotChosen(object sender)
		{
			// The sender-only overload passes the shared RoutedEventArgsEmpty instead of a fresh
			// args object, so callers with nothing to report need not build one.
			RaiseEvent(SetItemNotChosenKey, "SetItemNotChosen" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события отметки выбора состава позиции
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SetItemNotChosen
		{
			// Handlers get RoutedEventArgs, because this notification carries no model.
			add { AddHandler(SetItemNotChosenKey, value); }
			remove { RemoveHandler(SetItemNotChosenKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSetItemNotChosen
		{
			// This is the internal preview counterpart on the same SetItemNotChosenKey. It follows
			// the same pattern as the preview in every other region.
			add { AddPreviewHandler(SetItemNotChosenKey ,value); }
			remove { RemovePreviewHandler(SetItemNotChosenKey ,value); }
		}


		#endregion

		#region StringSearchItemChosen

		/// <summary>
		///  Вызывает обработчик Events.StringSearchItemChosen
		/// </summary>
		public static void OnStringSearchItemChosen(object sender, RoutedEventArgs e)
		{
			// Raised with the caller's args. Any data about the chosen search item reaches
			// handlers only through e or sender, since no model type is attached to this event.
			RaiseEvent(StringSearchItemChosenKey, "StringSearchItemChosen" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.StringSearchItemChosen
		/// </summary>
		public static void OnStringSearchItemChosen(object sender)
		{
			// Passes RoutedEventArgsEmpty, so handlers of this notification can only learn the
			// source from sender.
			RaiseEvent(StringSearchItemChosenKey, "StringSearchItemChosen" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события выбора элемента строкового поиска
		/// </summary>
		public static event EventHandler<RoutedEventArgs> StringSearchItemChosen
		{
			// Add and remove both go through StringSearchItemChosenKey; the handler type is plain
			// RoutedEventArgs.
			add { AddHandler(StringSearchItemChosenKey, value); }
			remove { RemoveHandler(StringSearchItemChosenKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewStringSearchItemChosen
		{
			add { AddPreviewHandler(StringSearchItemChosenKey ,value); }
			remove { RemovePreviewHandler(StringSearchItemChosenKey ,value); }
		}


		#endregion

		#region SmsChequeNeedSelected

		/// <summary>
		///  Вызывает обработчик Events.SmsChequeNeedSelected
		/// </summary>
		public static void OnSmsChequeNeedSelected(object sender, RoutedEventArgs e)
		{
			// The SMS and email cheque regions are built the same way and differ only in their key
			// field and name literal. Keeping the two in step avoids raising one and subscribing
			// to the other.
			RaiseEvent(SmsChequeNeedSelectedKey, "SmsChequeNeedSelected" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.SmsChequeNeedSelected
		/// </summary>
		public static void OnSmsChequeNeedSelected(object sender)
		{
			// Raised with RoutedEventArgsEmpty when the caller has no args of its own.
			RaiseEvent(SmsChequeNeedSelectedKey, "SmsChequeNeedSelected" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события выбора необходимости SMS-чека
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SmsChequeNeedSelected
		{
			// Handlers for the SMS cheque choice are stored under SmsChequeNeedSelectedKey.
			add { AddHandler(SmsChequeNeedSelectedKey, value); }
			remove { RemoveHandler(SmsChequeNeedSelectedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSmsChequeNeedSelected
		{
			add { AddPreviewHandler(SmsChequeNeedSelectedKey ,value); }
			remove { RemovePreviewHandler(SmsChequeNeedSelectedKey ,value); }
		}


		#endregion

		#region EmailChequeNeedSelected

		/// <summary>
		///  Вызывает обработчик Events.EmailChequeNeedSelected
		/// </summary>
		public static void OnEmailChequeNeedSelected(object sender, RoutedEventArgs e)
		{
			// Email cheque choice, raised with the caller's RoutedEventArgs passed through as
			// given.
			RaiseEvent(EmailChequeNeedSelectedKey, "EmailChequeNeedSelected" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.EmailChequeNeedSelected
		/// </summary>
		public static void OnEmailChequeNeedSelected(object sender)
		{
			// Sender-only form; it substitutes RoutedEventArgsEmpty.
			RaiseEvent(EmailChequeNeedSelectedKey, "EmailChequeNeedSelected" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события выбора необходимости чека по электронной почте
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EmailChequeNeedSelected
		{
			// Subscriptions are stored under EmailChequeNeedSelectedKey, separate from the SMS key
			// field.
			add { AddHandler(EmailChequeNeedSelectedKey, value); }
			remove { RemoveHandler(EmailChequeNeedSelectedKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewEmailChequeNeedSelected
		{
			add { AddPreviewHandler(EmailChequeNeedSelectedKey ,value); }
			remove { RemovePreviewHandler(EmailChequeNeedSelectedKey ,value); }
		}


		#endregion

		#region CurrentCafeSessionOrderClicked

		/// <summary>
		///  Вызывает обработчик Events.CurrentCafeSessionOrderClicked
		/// </summary>
		public static void OnCurrentCafeSessionOrderClicked(object sender, ICurrentCafeSessionOrderModel e)
		{
			// Wraps the order model in a new ModelEventArgs<ICurrentCafeSessionOrderModel> before
			// raising, so handlers read the clicked order from the args. A bare null argument
			// matches this overload and the RoutedEventArgs one equally and will not compile; cast
			// it to pick one.
			RaiseEvent(CurrentCafeSessionOrderClickedKey, "CurrentCafeSessionOrderClicked" ,sender, new ModelEventArgs<ICurrentCafeSessionOrderModel>(e));
		}

		/// <summary>
		///  Вызывает обработчик Events.CurrentCafeSessionOrderClicked
		/// </summary>
		public static void OnCurrentCafeSessionOrderClicked(object sender, RoutedEventArgs e)
		{
			// For callers that already hold a RoutedEventArgs. It goes through RaiseRoutedEvent,
			// with the model interface as the type argument, rather than through plain RaiseEvent.
			RaiseRoutedEvent<ICurrentCafeSessionOrderModel>(CurrentCafeSessionOrderClickedKey, "CurrentCafeSessionOrderClicked" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.CurrentCafeSessionOrderClicked
		/// </summary>
		public static void OnCurrentCafeSessionOrderClicked(object sender)
		{
			// Unlike the other two overloads, this one sends RoutedEventArgsEmpty through plain
			// RaiseEvent rather than a ModelEventArgs, so no order model is attached.
			RaiseEvent(CurrentCafeSessionOrderClickedKey, "CurrentCafeSessionOrderClicked" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события клика по заказу в списке
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICurrentCafeSessionOrderModel>> CurrentCafeSessionOrderClicked
		{
			// The type argument is written out on add, while remove infers it from value. Both
			// resolve to ModelEventArgs<ICurrentCafeSessionOrderModel>, which the handler
			// signature fixes.
			add { AddHandler<ModelEventArgs<ICurrentCafeSessionOrderModel>>(CurrentCafeSessionOrderClickedKey, value); }
			remove { RemoveHandler(CurrentCafeSessionOrderClickedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<ICurrentCafeSessionOrderModel>> PreviewCurrentCafeSessionOrderClicked
		{
			// The preview variant carries the same ModelEventArgs type and the same key as the
			// public event, and also names the type argument only on add.
			add { AddPreviewHandler<ModelEventArgs<ICurrentCafeSessionOrderModel>>(CurrentCafeSessionOrderClickedKey ,value); }
			remove { RemovePreviewHandler(CurrentCafeSessionOrderClickedKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditChequeType

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditChequeType
		/// </summary>
		public static void OnKzRefundChequeInfoEditChequeType(object sender, RoutedEventArgs e)
		{
			// This is the first of six refund cheque form regions: cheque type, date, time of day,
			// sum, fiscal sign and registration number. Each has its own key field and otherwise
			// the same shape, so adding a field means copying a region and changing its key and
			// literal together.
			RaiseEvent(KzRefundChequeInfoEditChequeTypeKey, "KzRefundChequeInfoEditChequeType" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditChequeType
		/// </summary>
		public static void OnKzRefundChequeInfoEditChequeType(object sender)
		{
			// Raises the cheque type edit with RoutedEventArgsEmpty; the edited value is not
			// carried in the args.
			RaiseEvent(KzRefundChequeInfoEditChequeTypeKey, "KzRefundChequeInfoEditChequeType" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Тип чека поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditChequeType
		{
			// Handlers for the cheque type field are kept under
			// KzRefundChequeInfoEditChequeTypeKey.
			add { AddHandler(KzRefundChequeInfoEditChequeTypeKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditChequeTypeKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditChequeType
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditChequeTypeKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditChequeTypeKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditDate

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditDate
		/// </summary>
		public static void OnKzRefundChequeInfoEditDate(object sender, RoutedEventArgs e)
		{
			// Date field edit, passing the caller's args through unchanged.
			RaiseEvent(KzRefundChequeInfoEditDateKey, "KzRefundChequeInfoEditDate" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditDate
		/// </summary>
		public static void OnKzRefundChequeInfoEditDate(object sender)
		{
			// Sender-only raise of the date edit with the shared empty args.
			RaiseEvent(KzRefundChequeInfoEditDateKey, "KzRefundChequeInfoEditDate" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Дата поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditDate
		{
			// Subscriptions for the date field use KzRefundChequeInfoEditDateKey.
			add { AddHandler(KzRefundChequeInfoEditDateKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditDateKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditDate
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditDateKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditDateKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditTimeOfDay

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditTimeOfDay
		/// </summary>
		public static void OnKzRefundChequeInfoEditTimeOfDay(object sender, RoutedEventArgs e)
		{
			// Time-of-day edit is raised separately from the date edit, each on its own key, so a
			// handler on one does not subscribe to the other.
			RaiseEvent(KzRefundChequeInfoEditTimeOfDayKey, "KzRefundChequeInfoEditTimeOfDay" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditTimeOfDay
		/// </summary>
		public static void OnKzRefundChequeInfoEditTimeOfDay(object sender)
		{
			// Sender-only raise of the time-of-day edit with RoutedEventArgsEmpty.
			RaiseEvent(KzRefundChequeInfoEditTimeOfDayKey, "KzRefundChequeInfoEditTimeOfDay" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Время поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditTimeOfDay
		{
			add { AddHandler(KzRefundChequeInfoEditTimeOfDayKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditTimeOfDayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditTimeOfDay
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditTimeOfDayKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditTimeOfDayKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditSum

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditSum
		/// </summary>
		public static void OnKzRefundChequeInfoEditSum(object sender, RoutedEventArgs e)
		{
			// Sum field edit; the amount itself is not part of the args here and must be read by
			// handlers from elsewhere, such as sender.
			RaiseEvent(KzRefundChequeInfoEditSumKey, "KzRefundChequeInfoEditSum" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditSum
		/// </summary>
		public static void OnKzRefundChequeInfoEditSum(object sender)
		{
			// Sender-only raise of the sum edit.
			RaiseEvent(KzRefundChequeInfoEditSumKey, "KzRefundChequeInfoEditSum" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Сумма поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditSum
		{
			// Handlers for the sum field are stored under KzRefundChequeInfoEditSumKey.
			add { AddHandler(KzRefundChequeInfoEditSumKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditSumKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditSum
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditSumKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditSumKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditFiscalSign

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditFiscalSign
		/// </summary>
		public static void OnKzRefundChequeInfoEditFiscalSign(object sender, RoutedEventArgs e)
		{
			// Fiscal sign field edit, with the caller's RoutedEventArgs passed through.
			RaiseEvent(KzRefundChequeInfoEditFiscalSignKey, "KzRefundChequeInfoEditFiscalSign" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditFiscalSign
		/// </summary>
		public static void OnKzRefundChequeInfoEditFiscalSign(object sender)
		{
			// Sender-only raise of the fiscal sign edit with the shared empty args.
			RaiseEvent(KzRefundChequeInfoEditFiscalSignKey, "KzRefundChequeInfoEditFiscalSign" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Фискальный признак поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditFiscalSign
		{
			add { AddHandler(KzRefundChequeInfoEditFiscalSignKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditFiscalSignKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditFiscalSign
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditFiscalSignKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditFiscalSignKey ,value); }
		}


		#endregion

		#region KzRefundChequeInfoEditRegistrationNumber

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditRegistrationNumber
		/// </summary>
		public static void OnKzRefundChequeInfoEditRegistrationNumber(object sender, RoutedEventArgs e)
		{
			// Registration number field edit is the last of the six refund form regions, with the
			// same pattern.
			RaiseEvent(KzRefundChequeInfoEditRegistrationNumberKey, "KzRefundChequeInfoEditRegistrationNumber" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.KzRefundChequeInfoEditRegistrationNumber
		/// </summary>
		public static void OnKzRefundChequeInfoEditRegistrationNumber(object sender)
		{
			// Sender-only raise of the registration number edit.
			RaiseEvent(KzRefundChequeInfoEditRegistrationNumberKey, "KzRefundChequeInfoEditRegistrationNumber" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события Регистрационный номер поле ввода
		/// </summary>
		public static event EventHandler<RoutedEventArgs> KzRefundChequeInfoEditRegistrationNumber
		{
			add { AddHandler(KzRefundChequeInfoEditRegistrationNumberKey, value); }
			remove { RemoveHandler(KzRefundChequeInfoEditRegistrationNumberKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewKzRefundChequeInfoEditRegistrationNumber
		{
			add { AddPreviewHandler(KzRefundChequeInfoEditRegistrationNumberKey ,value); }
			remove { RemovePreviewHandler(KzRefundChequeInfoEditRegistrationNumberKey ,value); }
		}


		#endregion

		#region StopListSettingsExitClicked

		/// <summary>
		///  Вызывает обработчик Events.StopListSettingsExitClicked
		/// </summary>
		public static void OnStopListSettingsExitClicked(object sender, IStopListSettingsModel e)
		{
			// Wraps the stop-list settings model in ModelEventArgs<IStopListSettingsModel>, so
			// exit handlers receive the settings being left. As with other model events, a bare
			// null argument is ambiguous between the two-argument overloads.
			RaiseEvent(StopListSettingsExitClickedKey, "StopListSettingsExitClicked" ,sender, new ModelEventArgs<IStopListSettingsModel>(e));
		}

		/// <summary>
		///  Вызывает обработчик Events.StopListSettingsExitClicked
		/// </summary>
		public static void OnStopListSettingsExitClicked(object sender, RoutedEventArgs e)
		{
			// Passes existing RoutedEventArgs through RaiseRoutedEvent with IStopListSettingsModel
			// as the type argument.
			RaiseRoutedEvent<IStopListSettingsModel>(StopListSettingsExitClickedKey, "StopListSettingsExitClicked" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.StopListSettingsExitClicked
		/// </summary>
		public static void OnStopListSettingsExitClicked(object sender)
		{
			// Sends RoutedEventArgsEmpty with no stop-list model attached.
			RaiseEvent(StopListSettingsExitClickedKey, "StopListSettingsExitClicked" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события нажатия кнопки выхода из настроек стоплиста
		/// </summary>
		public static event EventHandler<ModelEventArgs<IStopListSettingsModel>> StopListSettingsExitClicked
		{
			// The handler type is ModelEventArgs<IStopListSettingsModel>, stated explicitly on add
			// and inferred on remove.
			add { AddHandler<ModelEventArgs<IStopListSettingsModel>>(StopListSettingsExitClickedKey, value); }
			remove { RemoveHandler(StopListSettingsExitClickedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IStopListSettingsModel>> PreviewStopListSettingsExitClicked
		{
			// The preview variant on the same StopListSettingsExitClickedKey, with the same args
			// type.
			add { AddPreviewHandler<ModelEventArgs<IStopListSettingsModel>>(StopListSettingsExitClickedKey ,value); }
			remove { RemovePreviewHandler(StopListSettingsExitClickedKey ,value); }
		}


		#endregion

		#region DeliverySettingsExitClicked

		/// <summary>
		///  Вызывает обработчик Events.DeliverySettingsExitClicked
		/// </summary>
		public static void OnDeliverySettingsExitClicked(object sender, IDeliverySettingsModel e)
		{
			// Delivery settings exit mirrors the stop-list exit, using IDeliverySettingsModel and
			// its own key. Callers passing the model get it wrapped in a new ModelEventArgs.
			RaiseEvent(DeliverySettingsExitClickedKey, "DeliverySettingsExitClicked" ,sender, new ModelEventArgs<IDeliverySettingsModel>(e));
		}

		/// <summary>
		///  Вызывает обработчик Events.DeliverySettingsExitClicked
		/// </summary>
		public static void OnDeliverySettingsExitClicked(object sender, RoutedEventArgs e)
		{
			// Existing routed args are routed through RaiseRoutedEvent typed on
			// IDeliverySettingsModel.
			RaiseRoutedEvent<IDeliverySettingsModel>(DeliverySettingsExitClickedKey, "DeliverySettingsExitClicked" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.DeliverySettingsExitClicked
		/// </summary>
		public static void OnDeliverySettingsExitClicked(object sender)
		{
			// Raised with the empty args; handlers get no delivery settings model from this path.
			RaiseEvent(DeliverySettingsExitClickedKey, "DeliverySettingsExitClicked" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события нажатия кнопки выхода из настроек доставки
		/// </summary>
		public static event EventHandler<ModelEventArgs<IDeliverySettingsModel>> DeliverySettingsExitClicked
		{
			// Subscriptions for the delivery settings exit live under
			// DeliverySettingsExitClickedKey.
			add { AddHandler<ModelEventArgs<IDeliverySettingsModel>>(DeliverySettingsExitClickedKey, value); }
			remove { RemoveHandler(DeliverySettingsExitClickedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IDeliverySettingsModel>> PreviewDeliverySettingsExitClicked
		{
			add { AddPreviewHandler<ModelEventArgs<IDeliverySettingsModel>>(DeliverySettingsExitClickedKey ,value); }
			remove { RemovePreviewHandler(DeliverySettingsExitClickedKey ,value); }
		}


		#endregion

		#region OrderServiceTypeSelected

		/// <summary>
		///  Вызывает обработчик Events.OrderServiceTypeSelected
		/// </summary>
		public static void OnOrderServiceTypeSelected(object sender, IOrderServiceTypeItem e)
		{
			// Wraps the chosen service type item in ModelEventArgs<IOrderServiceTypeItem>, so
			// handlers learn which type was picked from the args rather than from sender.
			RaiseEvent(OrderServiceTypeSelectedKey, "OrderServiceTypeSelected" ,sender, new ModelEventArgs<IOrderServiceTypeItem>(e));
		}

		/// <summary>
		///  Вызывает обработчик Events.OrderServiceTypeSelected
		/// </summary>
		public static void OnOrderServiceTypeSelected(object sender, RoutedEventArgs e)
		{
			// Passes existing RoutedEventArgs through RaiseRoutedEvent typed on
			// IOrderServiceTypeItem.
			RaiseRoutedEvent<IOrderServiceTypeItem>(OrderServiceTypeSelectedKey, "OrderServiceTypeSelected" ,sender, e);
		}

		/// <summary>
		///  Вызывает обработчик Events.OrderServiceTypeSelected
		/// </summary>
		public static void OnOrderServiceTypeSelected(object sender)
		{
			// Sender-only form, which attaches no service type item.
			RaiseEvent(OrderServiceTypeSelectedKey, "OrderServiceTypeSelected" ,sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Обработчик события выбора типа у заказа (стандартный, PickUp, Курьер)
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderServiceTypeItem>> OrderServiceTypeSelected
		{
			// Handler type is ModelEventArgs<IOrderServiceTypeItem>. Explicit on add and inferred
			// on remove, it resolves to the same type.
			add { AddHandler<ModelEventArgs<IOrderServiceTypeItem>>(OrderServiceTypeSelectedKey, value); }
			remove { RemoveHandler(OrderServiceTypeSelectedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOrderServiceTypeItem>> PreviewOrderServiceTypeSelected
		{
			// Internal preview subscription on the same OrderServiceTypeSelectedKey as the public
			// event.
			add { AddPreviewHandler<ModelEventArgs<IOrderServiceTypeItem>>(OrderServiceTypeSelectedKey ,value); }
			remove { RemovePreviewHandler(OrderServiceTypeSelectedKey ,value); }
		}


		#endregion
	}

}
