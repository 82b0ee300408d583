using System;
using System.Windows;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Buttons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Common.Ui.MvcFramework {
    /// <summary>
    /// Включение глобальных событий MVC-компонент.
    /// </summary>
    public static partial class Events {
        /// <summary>
        /// Only the preview subscription is declared for SubstitutionCommentChangedKey in this
        /// file. Presenters attach here to see the event first, under the same key that RaiseEvent
        /// uses.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSubstitutionCommentChanged {
            add { AddPreviewHandler(SubstitutionCommentChangedKey, value); }
            remove { RemovePreviewHandler(SubstitutionCommentChangedKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением AddPrepayClick.
        /// Событие: добавить предоплату.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnAddPrepayClick(object sender, RoutedEventArgs e) {
            // Each event has an overload taking RoutedEventArgs so it can be wired directly as a
            // WPF handler. The one-argument overload uses the shared RoutedEventArgsEmpty instance
            // instead of allocating.
            RaiseEvent(AddPrepayClickKey, "AddPrepayClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением AddPrepayClick.
        /// Событие: добавить предоплату.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnAddPrepayClick(object sender) {
            RaiseEvent(AddPrepayClickKey, "AddPrepayClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: добавить предоплату.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AddPrepayClick {
            // Normal and Preview subscriptions share one key. RaiseEvent dispatches both lists
            // from it, with the preview list first so a presenter can intercept.
            add { AddHandler(AddPrepayClickKey, value); }
            remove { RemoveHandler(AddPrepayClickKey, value); }
        }

        /// <summary>
        /// Событие: добавить предоплату,  для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewAddPrepayClick {
            // Internal: only presenters in this assembly may intercept before the public
            // listeners.
            add { AddPreviewHandler(AddPrepayClickKey, value); }
            remove { RemovePreviewHandler(AddPrepayClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением SetExactPrepayClick.
        /// Событие: набрать точную сумму предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnSetExactPrepayClick(object sender, RoutedEventArgs e) {
            RaiseEvent(SetExactPrepayClickKey, "SetExactPrepayClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением SetExactPrepayClick.
        /// Событие: набрать точную сумму предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnSetExactPrepayClick(object sender) {
            RaiseEvent(SetExactPrepayClickKey, "SetExactPrepayClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: набрать точную сумму предоплаты.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SetExactPrepayClick {
            add { AddHandler(SetExactPrepayClickKey, value); }
            remove { RemoveHandler(SetExactPrepayClickKey, value); }
        }

        /// <summary>
        /// Событие: набрать точную сумму предоплаты, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSetExactPrepayClick {
            add { AddPreviewHandler(SetExactPrepayClickKey, value); }
            remove { RemovePreviewHandler(SetExactPrepayClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением PreliminaryPaymentsPayClick.
        /// Событие: нажатие кнопки "Оплатить".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnPreliminaryPaymentsPayClick(object sender, RoutedEventArgs e) {
            RaiseEvent(PreliminaryPaymentsPayClickKey, "PreliminaryPaymentsPayClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением PreliminaryPaymentsPayClick.
        /// Событие: нажатие кнопки "Оплатить".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnPreliminaryPaymentsPayClick(object sender) {
            RaiseEvent(PreliminaryPaymentsPayClickKey, "PreliminaryPaymentsPayClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажатие кнопки "Оплатить".
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PreliminaryPaymentsPayClick {
            add { AddHandler(PreliminaryPaymentsPayClickKey, value); }
            remove { RemoveHandler(PreliminaryPaymentsPayClickKey, value); }
        }

        /// <summary>
        /// Событие: нажатие кнопки "Оплатить", для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryPaymentsPayClick {
            add { AddPreviewHandler(PreliminaryPaymentsPayClickKey, value); }
            remove { RemovePreviewHandler(PreliminaryPaymentsPayClickKey, value); }
        }


		/// <summary>
		/// Оповещает сообщением ProcessItemClick.
		/// Событие: нажатие кнопки для обработки предварительной оплаты. Может быть использовано для вызова рассчета, отмены предоплаты или ввода данных.
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		/// <param name="e">Аргументы.</param>
		public static void OnProcessItemClick(object sender, RoutedEventArgs e)
		{
			// The same click key serves calculation, cancellation and data entry for a prepayment,
			// so listeners must tell the action apart from the sender or the arguments.
			RaiseEvent(ProcessItemClickKey, "ProcessItemClick", sender, e);
		}
		/// <summary>
		/// Оповещает сообщением ProcessItemClick.
		/// Событие: нажатие кнопки для обработки предварительной оплаты. Может быть использовано для вызова рассчета, отмены предоплаты или ввода данных.
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		public static void OnProcessItemClick(object sender)
		{
			RaiseEvent(ProcessItemClickKey, "ProcessItemClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Событие: нажатие кнопки для обработки предварительной оплаты. Может быть использовано для вызова рассчета, отмены предоплаты или ввода данных.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ProcessItemClick
		{
			add { AddHandler(ProcessItemClickKey, value); }
			remove { RemoveHandler(ProcessItemClickKey, value); }
		}

		/// <summary>
		/// Событие: нажатие кнопки для обработки предварительной оплаты. Может быть использовано для вызова рассчета, отмены предоплаты или ввода данных, для перехвата в презентере.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewProcessItemClick
		{
			add { AddPreviewHandler(ProcessItemClickKey, value); }
			remove { RemovePreviewHandler(ProcessItemClickKey, value); }
		}

		/// <summary>
		/// Оповещает сообщением PreliminaryItemEditClick.
		/// Событие: нажатие кнопки открытия для редактирования счета предварительной оплаты
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		/// <param name="e">Аргументы.</param>
		public static void OnPreliminaryItemEditClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(PreliminaryItemEditClickKey, "PreliminaryItemEditClick", sender, e);
		}
		/// <summary>
		/// Оповещает сообщением PreliminaryItemEditClick.
		/// Событие: нажатие кнопки открытия для редактирования счета предварительной оплаты
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие.</param>
		public static void OnPreliminaryItemEditClick(object sender)
		{
			RaiseEvent(PreliminaryItemEditClickKey, "PreliminaryItemEditClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Событие: нажатие кнопки открытия для редактирования счета предварительной оплаты
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PreliminaryItemEditClick
		{
			add { AddHandler(PreliminaryItemEditClickKey, value); }
			remove { RemoveHandler(PreliminaryItemEditClickKey, value); }
		}

		/// <summary>
		/// Событие: нажатие кнопки открытия для редактирования счета предварительной оплаты, для перехвата в презентере.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryItemEditClick
		{
			add { AddPreviewHandler(PreliminaryItemEditClickKey, value); }
			remove { RemovePreviewHandler(PreliminaryItemEditClickKey, value); }
		}

        /// <summary>
        /// Оповещает сообщением ClosePrepayPopup.
        /// Событие: закрытие формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnClosePrepayPopup(object sender, RoutedEventArgs e) {
            // The closing of the prepayment form is itself an event, so presenters can react to
            // the form closing without holding a reference to it.
            RaiseEvent(ClosePrepayPopupKey, "ClosePrepayPopup", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением ClosePrepayPopup.
        /// Событие: закрытие формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnClosePrepayPopup(object sender) {
            RaiseEvent(ClosePrepayPopupKey, "ClosePrepayPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: закрытие формы предоплаты.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ClosePrepayPopup {
            add { AddHandler(ClosePrepayPopupKey, value); }
            remove { RemoveHandler(ClosePrepayPopupKey, value); }
        }

        /// <summary>
        /// Событие: закрытие формы предоплаты, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewClosePrepayPopup {
            add { AddPreviewHandler(ClosePrepayPopupKey, value); }
            remove { RemovePreviewHandler(ClosePrepayPopupKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением DeletePrepayClick.
        /// Событие: удалить предоплату.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnDeletePrepayClick(object sender, RoutedEventArgs e) {
            RaiseEvent(DeletePrepayClickKey, "DeletePrepayClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением DeletePrepayClick.
        /// Событие: удалить предоплату.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnDeletePrepayClick(object sender) {
            RaiseEvent(DeletePrepayClickKey, "DeletePrepayClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: удалить предоплату.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeletePrepayClick {
            add { AddHandler(DeletePrepayClickKey, value); }
            remove { RemoveHandler(DeletePrepayClickKey, value); }
        }

        /// <summary>
        /// Событие: удалить предоплату, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeletePrepayClick {
            add { AddPreviewHandler(DeletePrepayClickKey, value); }
            remove { RemovePreviewHandler(DeletePrepayClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением OrganizationDetailsEditForPrepayClick.
        /// Событие: внести данные плательщика.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnOrganizationDetailsEditForPrepayClick(object sender, RoutedEventArgs e) {
            RaiseEvent(OrganizationDetailsEditForPrepayClickKey, "OrganizationDetailsEditForPrepayClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением OrganizationDetailsEditForPrepayClick.
        /// Событие: внести данные плательщика.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnOrganizationDetailsEditForPrepayClick(object sender) {
            RaiseEvent(OrganizationDetailsEditForPrepayClickKey, "OrganizationDetailsEditForPrepayClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: внести данные плательщика.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForPrepayClick {
            add { AddHandler(OrganizationDetailsEditForPrepayClickKey, value); }
            remove { RemoveHandler(OrganizationDetailsEditForPrepayClickKey, value); }
        }

        /// <summary>
        /// Событие: внести данные плательщика, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForPrepayClick {
            add { AddPreviewHandler(OrganizationDetailsEditForPrepayClickKey, value); }
            remove { RemovePreviewHandler(OrganizationDetailsEditForPrepayClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением PrepayPaymentTypeSelected.
        /// Событие: изменение типа оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnPrepayPaymentTypeSelected(object sender, PaymentTypeAndCurrency e) {
            // A plain PaymentTypeAndCurrency is wrapped in a new
            // ModelEventArgs<PaymentTypeAndCurrency>, so subscribers to PrepayPaymentTypeSelected
            // always receive the typed argument type they declared.
            RaiseEvent(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
        }
        /// <summary>
        /// Оповещает сообщением PrepayPaymentTypeSelected.
        /// Событие: изменение типа оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnPrepayPaymentTypeSelected(object sender, RoutedEventArgs e) {
            // The RoutedEventArgs overload goes through RaiseRoutedEvent<PaymentTypeAndCurrency>.
            // This lets a WPF handler be wired straight to this method while listeners still
            // subscribe with ModelEventArgs<PaymentTypeAndCurrency>; the generic argument has to
            // match the event's payload type.
            RaiseRoutedEvent<PaymentTypeAndCurrency>(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением PrepayPaymentTypeSelected.
        /// Событие: изменение типа оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnPrepayPaymentTypeSelected(object sender) {
            // This overload passes the shared RoutedEventArgsEmpty and not a
            // ModelEventArgs<PaymentTypeAndCurrency>. A handler typed for ModelEventArgs gets no
            // payload from this path, so handlers must allow for it.
            RaiseEvent(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: изменение типа оплаты для формы предоплаты.
        /// </summary>
        public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PrepayPaymentTypeSelected {
            // The event is typed ModelEventArgs<PaymentTypeAndCurrency>, while the key and the
            // raise name are shared with the Preview accessor below. Renaming the key or the
            // string on one side only splits preview and normal listeners.
            add { AddHandler(PrepayPaymentTypeSelectedKey, value); }
            remove { RemoveHandler(PrepayPaymentTypeSelectedKey, value); }
        }

        /// <summary>
        /// Событие: изменение типа оплаты для формы предоплаты, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewPrepayPaymentTypeSelected {
            add { AddPreviewHandler(PrepayPaymentTypeSelectedKey, value); }
            remove { RemovePreviewHandler(PrepayPaymentTypeSelectedKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением SetPrepayPaymentTypeInView.
        /// Событие: установить тип оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnSetPrepayPaymentTypeInView(object sender, PaymentTypeAndCurrency e) {
            // SetPrepayPaymentTypeInView mirrors PrepayPaymentTypeSelected with its own key.
            // Selected reports a choice made in the view; this one pushes a value into the view.
            // Keep the two keys distinct, or a view update would loop back as a selection.
            RaiseEvent(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
        }
        /// <summary>
        /// Оповещает сообщением SetPrepayPaymentTypeInView.
        /// Событие: установить тип оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnSetPrepayPaymentTypeInView(object sender, RoutedEventArgs e) {
            // The generic argument must stay PaymentTypeAndCurrency to match the event's
            // ModelEventArgs<PaymentTypeAndCurrency> subscribers.
            RaiseRoutedEvent<PaymentTypeAndCurrency>(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением SetPrepayPaymentTypeInView.
        /// Событие: установить тип оплаты для формы предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnSetPrepayPaymentTypeInView(object sender) {
            // This raises with RoutedEventArgsEmpty, so no payment type reaches handlers through
            // this overload.
            RaiseEvent(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: установить тип оплаты для формы предоплаты.
        /// </summary>
        public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> SetPrepayPaymentTypeInView {
            add { AddHandler(SetPrepayPaymentTypeInViewKey, value); }
            remove { RemoveHandler(SetPrepayPaymentTypeInViewKey, value); }
        }

        /// <summary>
        /// Событие: установить тип оплаты для формы предоплаты, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewSetPrepayPaymentTypeInView {
            add { AddPreviewHandler(SetPrepayPaymentTypeInViewKey, value); }
            remove { RemovePreviewHandler(SetPrepayPaymentTypeInViewKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением UpdatePrepayViewPaymentTypes.
        /// Событие: обновить список типов оплаты в форме предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnUpdatePrepayViewPaymentTypes(object sender, RoutedEventArgs e) {
            RaiseEvent(UpdatePrepayViewPaymentTypesKey, "UpdatePrepayViewPaymentTypes", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением UpdatePrepayViewPaymentTypes.
        /// Событие: обновить список типов оплаты в форме предоплаты.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnUpdatePrepayViewPaymentTypes(object sender) {
            RaiseEvent(UpdatePrepayViewPaymentTypesKey, "UpdatePrepayViewPaymentTypes", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: обновить список типов оплаты в форме предоплаты.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> UpdatePrepayViewPaymentTypes {
            add { AddHandler(UpdatePrepayViewPaymentTypesKey, value); }
            remove { RemoveHandler(UpdatePrepayViewPaymentTypesKey, value); }
        }

        /// <summary>
        /// Событие: обновить список типов оплаты в форме предоплаты, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewUpdatePrepayViewPaymentTypes {
            add { AddPreviewHandler(UpdatePrepayViewPaymentTypesKey, value); }
            remove { RemovePreviewHandler(UpdatePrepayViewPaymentTypesKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением <see cref="ChangeAccountingDateForReserves"/>.
        /// Событие: изменение дня учета для резервов.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnChangeAccountingDateForReserves(object sender, IReservesSectionSchemaModel e) {
            // The reserves schema model travels as the payload, so listeners read the new
            // accounting day from the model instance passed here rather than from shared state.
            RaiseEvent(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, new ModelEventArgs<IReservesSectionSchemaModel>(e));
        }
        /// <summary>
        /// Оповещает сообщением <see cref="ChangeAccountingDateForReserves"/>.
        /// Событие: изменение дня учета для резервов.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnChangeAccountingDateForReserves(object sender, RoutedEventArgs e) {
            // The type argument IReservesSectionSchemaModel must match the event declared below,
            // or routed raises will not line up with typed subscribers.
            RaiseRoutedEvent<IReservesSectionSchemaModel>(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением <see cref="ChangeAccountingDateForReserves"/>.
        /// Событие: изменение дня учета для резервов.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnChangeAccountingDateForReserves(object sender) {
            // This carries no schema model, only the shared empty arguments.
            RaiseEvent(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: изменение дня учета для резервов.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReservesSectionSchemaModel>> ChangeAccountingDateForReserves {
            add { AddHandler(ChangeAccountingDateForReservesKey, value); }
            remove { RemoveHandler(ChangeAccountingDateForReservesKey, value); }
        }

        /// <summary>
        /// Событие: изменение дня учета для резервов, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReservesSectionSchemaModel>> PreviewChangeAccountingDateForReserves {
            add { AddPreviewHandler(ChangeAccountingDateForReservesKey, value); }
            remove { RemovePreviewHandler(ChangeAccountingDateForReservesKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением <see cref="ShowReservesForPreviousDay"/>.
        /// Событие: переход к предыдущему периоду.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnShowReservesForPreviousDay(object sender, RoutedEventArgs e) {
            // Previous and next day use separate keys with no argument. The presenter that owns
            // the current date works out the target day itself.
            RaiseEvent(ShowReservesForPreviousDayKey, "ShowReservesForPreviousDay", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением <see cref="ShowReservesForPreviousDay"/>.
        /// Событие: переход к предыдущему периоду.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnShowReservesForPreviousDay(object sender) {
            RaiseEvent(ShowReservesForPreviousDayKey, "ShowReservesForPreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: переход к предыдущему периоду.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowReservesForPreviousDay {
            add { AddHandler(ShowReservesForPreviousDayKey, value); }
            remove { RemoveHandler(ShowReservesForPreviousDayKey, value); }
        }

        /// <summary>
        /// Событие: переход к предыдущему периоду, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowReservesForPreviousDay {
            add { AddPreviewHandler(ShowReservesForPreviousDayKey, value); }
            remove { RemovePreviewHandler(ShowReservesForPreviousDayKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением <see cref="ShowReservesForNextDay"/>.
        /// Событие: переход к следующему периоду.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnShowReservesForNextDay(object sender, RoutedEventArgs e) {
            // Next day mirrors the previous-day event. Any change to how one is raised should be
            // made to both.
            RaiseEvent(ShowReservesForNextDayKey, "ShowReservesForNextDay", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением <see cref="ShowReservesForNextDay"/>.
        /// Событие: переход к следующему периоду.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnShowReservesForNextDay(object sender) {
            RaiseEvent(ShowReservesForNextDayKey, "ShowReservesForNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: переход к следующему периоду.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowReservesForNextDay {
            add { AddHandler(ShowReservesForNextDayKey, value); }
            remove { RemoveHandler(ShowReservesForNextDayKey, value); }
        }

        /// <summary>
        /// Событие: переход к следующему периоду, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowReservesForNextDay {
            add { AddPreviewHandler(ShowReservesForNextDayKey, value); }
            remove { RemovePreviewHandler(ShowReservesForNextDayKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением <see cref="PopupButtonItemClick"/>.
        /// Событие: нажатие кнопки во всплывающей форме.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnPopupButtonItemClick(object sender, IButtonItemModel e) {
            // The clicked IButtonItemModel is the payload, so one popup event serves every button,
            // and handlers tell the buttons apart by the model they receive.
            RaiseEvent(PopupButtonItemClickKey, "PopupButtonItemClick", sender, new ModelEventArgs<IButtonItemModel>(e));
        }
        /// <summary>
        /// Оповещает сообщением <see cref="PopupButtonItemClick"/>.
        /// Событие: нажатие кнопки во всплывающей форме.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnPopupButtonItemClick(object sender, RoutedEventArgs e) {
            // The routed overload lets a XAML click handler be bound directly; its type argument
            // must stay IButtonItemModel.
            RaiseRoutedEvent<IButtonItemModel>(PopupButtonItemClickKey, "PopupButtonItemClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением <see cref="PopupButtonItemClick"/>.
        /// Событие: нажатие кнопки во всплывающей форме.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnPopupButtonItemClick(object sender) {
            // Raising without a model means handlers can receive the empty shared arguments
            // instead of a button model.
            RaiseEvent(PopupButtonItemClickKey, "PopupButtonItemClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажатие кнопки во всплывающей форме.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IButtonItemModel>> PopupButtonItemClick {
            add { AddHandler(PopupButtonItemClickKey, value); }
            remove { RemoveHandler(PopupButtonItemClickKey, value); }
        }

        /// <summary>
        /// Событие: нажатие кнопки во всплывающей форме, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IButtonItemModel>> PreviewPopupButtonItemClick {
            add { AddPreviewHandler(PopupButtonItemClickKey, value); }
            remove { RemovePreviewHandler(PopupButtonItemClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением MultipleChooserSelectAllButtonClick.
        /// Событие: использовать все доступные варианты выбора.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnMultipleChooserSelectAllButtonClick(object sender, RoutedEventArgs e) {
            // Select-all carries no payload, so the listening presenter decides which options
            // count as "all".
            RaiseEvent(MultipleChooserSelectAllButtonClickKey, "MultipleChooserSelectAllButtonClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением MultipleChooserSelectAllButtonClick.
        /// Событие: использовать все доступные варианты выбора.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnMultipleChooserSelectAllButtonClick(object sender) {
            RaiseEvent(MultipleChooserSelectAllButtonClickKey, "MultipleChooserSelectAllButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: использовать все доступные варианты выбора.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MultipleChooserSelectAllButtonClick {
            add { AddHandler(MultipleChooserSelectAllButtonClickKey, value); }
            remove { RemoveHandler(MultipleChooserSelectAllButtonClickKey, value); }
        }

        /// <summary>
        /// Событие: использовать все доступные варианты выбора, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultipleChooserSelectAllButtonClick {
            add { AddPreviewHandler(MultipleChooserSelectAllButtonClickKey, value); }
            remove { RemovePreviewHandler(MultipleChooserSelectAllButtonClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchItemSelected.
        /// Событие: выбран элемент в списке строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemSelected(object sender, Object e) {
            // The string-search events use Object payloads, so handlers must cast the selected
            // item themselves and expect whatever type the search list holds.
            RaiseEvent(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemSelected.
        /// Событие: выбран элемент в списке строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemSelected(object sender, RoutedEventArgs e) {
            // The RaiseRoutedEvent<Object> type argument matches the ModelEventArgs<Object> events
            // used throughout the string-search group.
            RaiseRoutedEvent<Object>(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemSelected.
        /// Событие: выбран элемент в списке строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchItemSelected(object sender) {
            // No item is carried here; handlers must tolerate the empty shared arguments.
            RaiseEvent(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: выбран элемент в списке строкового поиска.
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchItemSelected {
            add { AddHandler(StringSearchItemSelectedKey, value); }
            remove { RemoveHandler(StringSearchItemSelectedKey, value); }
        }

        /// <summary>
        /// Событие: выбран элемент в списке строкового поиска, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchItemSelected {
            add { AddPreviewHandler(StringSearchItemSelectedKey, value); }
            remove { RemovePreviewHandler(StringSearchItemSelectedKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchItemMouseHold.
        /// Событие: нажатие кнопки мыши и удержание на элементе пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemMouseHold(object sender, Object e) {
            // Mouse hold and touch hold are separate keys, so a presenter wanting both input paths
            // must subscribe to each.
            RaiseEvent(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemMouseHold.
        /// Событие: нажатие кнопки мыши и удержание на элементе пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemMouseHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemMouseHold.
        /// Событие: нажатие кнопки мыши и удержание на элементе пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchItemMouseHold(object sender) {
            RaiseEvent(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажатие кнопки мыши и удержание на элементе пользовательского интерфейса строкового поиска.
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchItemMouseHold {
            add { AddHandler(StringSearchItemMouseHoldKey, value); }
            remove { RemoveHandler(StringSearchItemMouseHoldKey, value); }
        }

        /// <summary>
        /// Событие: нажатие кнопки мыши и удержание на элементе пользовательского интерфейса строкового поиска, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchItemMouseHold {
            add { AddPreviewHandler(StringSearchItemMouseHoldKey, value); }
            remove { RemovePreviewHandler(StringSearchItemMouseHoldKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchItemTouchHold.
        /// Событие: длительное прикосновение к элементу пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemTouchHold(object sender, Object e) {
            // This is the touch counterpart of StringSearchItemMouseHold, with the same Object
            // payload convention.
            RaiseEvent(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemTouchHold.
        /// Событие: длительное прикосновение к элементу пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchItemTouchHold(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchItemTouchHold.
        /// Событие: длительное прикосновение к элементу пользовательского интерфейса строкового поиска.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchItemTouchHold(object sender) {
            RaiseEvent(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: длительное прикосновение к элементу пользовательского интерфейса строкового поиска.
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchItemTouchHold {
            add { AddHandler(StringSearchItemTouchHoldKey, value); }
            remove { RemoveHandler(StringSearchItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Событие: длительное прикосновение к элементу пользовательского интерфейса строкового поиска, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchItemTouchHold {
            add { AddPreviewHandler(StringSearchItemTouchHoldKey, value); }
            remove { RemovePreviewHandler(StringSearchItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchCustomButtonClick.
        /// Событие: нажата кнопка.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchCustomButtonClick(object sender, Object e) {
            // The custom button's meaning is defined by the listener; the payload is whatever
            // object the view attaches.
            RaiseEvent(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchCustomButtonClick.
        /// Событие: нажата кнопка.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchCustomButtonClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchCustomButtonClick.
        /// Событие: нажата кнопка.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchCustomButtonClick(object sender) {
            RaiseEvent(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажата кнопка.
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchCustomButtonClick {
            add { AddHandler(StringSearchCustomButtonClickKey, value); }
            remove { RemoveHandler(StringSearchCustomButtonClickKey, value); }
        }

        /// <summary>
        /// Событие: нажата кнопка, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchCustomButtonClick {
            add { AddPreviewHandler(StringSearchCustomButtonClickKey, value); }
            remove { RemovePreviewHandler(StringSearchCustomButtonClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchOkButtonClick.
        /// Событие: нажата кнопка ОК.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchOkButtonClick(object sender, Object e) {
            // The OK payload is typically the current search selection as an Object; the code
            // doesn't enforce it.
            RaiseEvent(StringSearchOkButtonClickKey, "StringSearchOkButtonClick", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchOkButtonClick.
        /// Событие: нажата кнопка ОК.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchOkButtonClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchOkButtonClickKey, "StringSearchOkButtonClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchOkButtonClick.
        /// Событие: нажата кнопка ОК.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchOkButtonClick(object sender) {
            RaiseEvent(StringSearchOkButtonClickKey, "StringSearchOkButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажата кнопка ОК.
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchOkButtonClick {
            add { AddHandler(StringSearchOkButtonClickKey, value); }
            remove { RemoveHandler(StringSearchOkButtonClickKey, value); }
        }

        /// <summary>
        /// Событие: нажата кнопка ОК, для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchOkButtonClick {
            add { AddPreviewHandler(StringSearchOkButtonClickKey, value); }
            remove { RemovePreviewHandler(StringSearchOkButtonClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchEditButtonClick.
        /// Событие: нажата кнопка "Редактировать".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchEditButtonClick(object sender, Object e) {
            RaiseEvent(StringSearchEditButtonClickKey, "StringSearchEditButtonClick", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchEditButtonClick.
        /// Событие: нажата кнопка "Редактировать".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchEditButtonClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchEditButtonClickKey, "StringSearchEditButtonClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchEditButtonClick.
        /// Событие: нажата кнопка "Редактировать".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchEditButtonClick(object sender) {
            RaiseEvent(StringSearchEditButtonClickKey, "StringSearchEditButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажата кнопка "Редактировать".
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchEditButtonClick {
            add { AddHandler(StringSearchEditButtonClickKey, value); }
            remove { RemoveHandler(StringSearchEditButtonClickKey, value); }
        }

        /// <summary>
        /// Событие: нажата кнопка "Редактировать", для перехвата в презентере.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<Object>> PreviewStringSearchEditButtonClick {
            add { AddPreviewHandler(StringSearchEditButtonClickKey, value); }
            remove { RemovePreviewHandler(StringSearchEditButtonClickKey, value); }
        }

        /// <summary>
        /// Оповещает сообщением StringSearchSkipButtonClick.
        /// Событие: нажата кнопка "Пропустить".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchSkipButtonClick(object sender, Object e) {
            // Skip still carries an Object payload, like the other string-search buttons, for
            // consistency of handler signatures.
            RaiseEvent(StringSearchSkipButtonClickKey, "StringSearchSkipButtonClick", sender, new ModelEventArgs<Object>(e));
        }
        /// <summary>
        /// Оповещает сообщением StringSearchSkipButtonClick.
        /// Событие: нажата кнопка "Пропустить".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы.</param>
        public static void OnStringSearchSkipButtonClick(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<Object>(StringSearchSkipButtonClickKey, "StringSearchSkipButtonClick", sender, e);
        }
        /// <summary>
        /// Оповещает сообщением StringSearchSkipButtonClick.
        /// Событие: нажата кнопка "Пропустить".
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        public static void OnStringSearchSkipButtonClick(object sender) {
            RaiseEvent(StringSearchSkipButtonClickKey, "StringSearchSkipButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Событие: нажата кнопка "Пропустить".
        /// </summary>
        public static event EventHandler<ModelEventArgs<Object>> StringSearchSkipButtonClick {
            // Unlike the other string-search events, Skip declares no Preview accessor here, so
            // presenters cannot intercept it first through this file.
            add { AddHandler(StringSearchSkipButtonClickKey, value); }
            remove { RemoveHandler(StringSearchSkipButtonClickKey, value); }
        }
    }
}
