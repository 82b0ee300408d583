/*
 * Declares one part of the static Events hub: app-wide UI events for fast-menu groups, loyalty
 * actions, combos, menu product filters, quick payment, tabs, guests, mark scanning and modifiers,
 * each tied to a named key. The events declared here come in pairs: a public event and an internal
 * Preview twin. Their add and remove accessors keep no delegate field; they store the handler
 * through AddHandler or AddPreviewHandler under that key. Controls publish through On* methods,
 * which pass the key, the event name and the sender into RaiseEvent or RaiseRoutedEvent. Where a
 * model-carrying event has raise methods, there are three overloads: a model wrapped in
 * ModelEventArgs, a RoutedEventArgs form that fits a WPF handler, and a sender-only form.
 */
using System;
using System.Windows;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;

namespace IxteMex.Common.Ui.MvcFramework
{
	/// <summary>
	/// События для различных контролов.
	/// </summary>
	public static partial class Events
	{
		#region  Событие для FastMenuItemProductGroupControl

		/// <summary>
		/// Событие нажатия на группу быстрого меню.
		/// </summary>
		[UsedImplicitly]
		public static event EventHandler<ModelEventArgs<IFastMenuItemProductGroupModel>> FastMenuProductGroupSelected
		{
			// Subscribing stores the handler under FastMenuProductGroupSelectedKey rather than in
			// a field of this class, so removal must use the same key and delegate for the handler
			// to be found again.
			add { AddHandler(FastMenuProductGroupSelectedKey, value); }
			remove { RemoveHandler(FastMenuProductGroupSelectedKey, value); }
		}

		/// <summary>
		/// The internal Preview twin uses the same key as the public event, so both handler lists
		/// belong to one event slot. Being internal, it can be subscribed only from inside this
		/// assembly. No On* raise method for this event appears in this region.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IFastMenuItemProductGroupModel>> PreviewFastMenuProductGroupSelected
		{
			// AddPreviewHandler, unlike AddHandler, keeps these handlers apart from the public
			// subscribers while still filing them under FastMenuProductGroupSelectedKey.
			add { AddPreviewHandler(FastMenuProductGroupSelectedKey, value); }
			remove { RemovePreviewHandler(FastMenuProductGroupSelectedKey, value); }
		}
		#endregion

		#region LoyaltyActionWithProductItemSelected

		/// <summary>
		/// Вызывает событие <see cref="LoyaltyActionWithProductItemSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранная действие.</param>
		public static void OnLoyaltyActionWithProductItemSelected(object sender, ILoyaltyActionWithProductModel e)
		{
			// The model is wrapped in a new ModelEventArgs so handlers receive it typed as
			// ILoyaltyActionWithProductModel. nameof gives the event name as a string that stays
			// correct if the event is renamed. If a caller passes a literal null as the second
			// argument, the call does not compile: null matches both this overload and the
			// RoutedEventArgs overload, so it must be cast to pick one.
			RaiseEvent(LoyaltyActionWithProductItemSelectedKey, nameof(LoyaltyActionWithProductItemSelected), sender,
				new ModelEventArgs<ILoyaltyActionWithProductModel>(e));
		}

		/// <summary>
		/// With the signature (object, RoutedEventArgs), this overload can be attached directly as
		/// a WPF routed-event handler, for example to a button Click. The args are passed as they
		/// are to RaiseRoutedEvent, and the type argument states the model type that this event's
		/// handlers expect.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemSelectedKey, nameof(LoyaltyActionWithProductItemSelected), sender, e);

		/// <summary>
		/// Used when a caller has only the sender. It raises with RoutedEventArgsEmpty instead of
		/// building args or a model.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemSelected(object sender) =>
			RaiseEvent(LoyaltyActionWithProductItemSelectedKey, nameof(LoyaltyActionWithProductItemSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе действия.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemSelected
		{
			// The public subscription point for a loyalty action item being chosen. It shares
			// LoyaltyActionWithProductItemSelectedKey with the three raise overloads above and
			// with the Preview twin below.
			add { AddHandler(LoyaltyActionWithProductItemSelectedKey, value); }
			remove { RemoveHandler(LoyaltyActionWithProductItemSelectedKey, value); }
		}

		/// <summary>
		/// The internal Preview counterpart, filed under the same key through the preview add and
		/// remove helpers.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemSelected
		{
			add { AddPreviewHandler(LoyaltyActionWithProductItemSelectedKey, value); }
			remove { RemovePreviewHandler(LoyaltyActionWithProductItemSelectedKey, value); }
		}
		#endregion

		#region LoyaltyActionWithProductItemMouseHold

		/// <summary>
		/// Вызывает событие <see cref="LoyaltyActionWithProductItemMouseHold"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранная действие.</param>
		public static void OnLoyaltyActionWithProductItemMouseHold(object sender, ILoyaltyActionWithProductModel e)
		{
			// Works like the Selected raise above, with the same model wrapping, but uses the
			// mouse-hold key and name. Holding an item and tapping it therefore reach different
			// subscriber lists.
			RaiseEvent(LoyaltyActionWithProductItemMouseHoldKey, nameof(LoyaltyActionWithProductItemMouseHold), sender,
				new ModelEventArgs<ILoyaltyActionWithProductModel>(e));
		}

		/// <summary>
		/// This is the form that matches a WPF handler signature. The routed args are forwarded
		/// with the ILoyaltyActionWithProductModel type argument, the same type the ModelEventArgs
		/// overload carries.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemMouseHold(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemMouseHoldKey, nameof(LoyaltyActionWithProductItemMouseHold), sender, e);

		/// <summary>
		/// The sender-only raise for mouse hold, sent with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemMouseHold(object sender) =>
			RaiseEvent(LoyaltyActionWithProductItemMouseHoldKey, nameof(LoyaltyActionWithProductItemMouseHold), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе действия.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemMouseHold
		{
			// Handlers here are keyed by LoyaltyActionWithProductItemMouseHoldKey. They do not
			// fire for the Selected or TouchHold raises, which use other keys.
			add { AddHandler(LoyaltyActionWithProductItemMouseHoldKey, value); }
			remove { RemoveHandler(LoyaltyActionWithProductItemMouseHoldKey, value); }
		}

		/// <summary>
		/// The internal preview list for mouse hold shares the public event's key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemMouseHold
		{
			add { AddPreviewHandler(LoyaltyActionWithProductItemMouseHoldKey, value); }
			remove { RemovePreviewHandler(LoyaltyActionWithProductItemMouseHoldKey, value); }
		}
		#endregion

		#region LoyaltyActionWithProductItemTouchHold

		/// <summary>
		/// Вызывает событие <see cref="LoyaltyActionWithProductItemTouchHold"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранная действие.</param>
		public static void OnLoyaltyActionWithProductItemTouchHold(object sender, ILoyaltyActionWithProductModel e)
		{
			// The touch-hold counterpart of the mouse-hold raise. It carries the same model type,
			// but the key is separate, so subscribers can tell touch input from mouse input.
			RaiseEvent(LoyaltyActionWithProductItemTouchHoldKey, nameof(LoyaltyActionWithProductItemTouchHold), sender,
				new ModelEventArgs<ILoyaltyActionWithProductModel>(e));
		}

		/// <summary>
		/// Forwards WPF routed args unchanged to RaiseRoutedEvent under the touch-hold key.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemTouchHold(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<ILoyaltyActionWithProductModel>(LoyaltyActionWithProductItemTouchHoldKey, nameof(LoyaltyActionWithProductItemTouchHold), sender, e);

		/// <summary>
		/// The sender-only raise for touch hold, sent with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnLoyaltyActionWithProductItemTouchHold(object sender) =>
			RaiseEvent(LoyaltyActionWithProductItemTouchHoldKey, nameof(LoyaltyActionWithProductItemTouchHold), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе действия.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemTouchHold
		{
			// Subscribes to touch-hold raises only, keyed by
			// LoyaltyActionWithProductItemTouchHoldKey.
			add { AddHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
			remove { RemoveHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
		}

		/// <summary>
		/// The internal preview list for touch hold, under the same key as the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemTouchHold
		{
			add { AddPreviewHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
			remove { RemovePreviewHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
		}
		#endregion

		#region LoyaltyActionComboSelected

		/// <summary>
		/// Вызывает событие <see cref="LoyaltyActionComboSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранное действие.</param>
		public static void OnLoyaltyActionComboSelected(object sender, IActionCreateComboModel e)
		{
			// Wraps an IActionCreateComboModel, a different model type from the
			// loyalty-action-with-product events, so handlers of this event receive ModelEventArgs
			// of that type.
			RaiseEvent(LoyaltyActionComboSelectedKey, nameof(LoyaltyActionComboSelected), sender, new ModelEventArgs<IActionCreateComboModel>(e));
		}

		/// <summary>
		/// WPF-compatible overload. The type argument IActionCreateComboModel must stay in step
		/// with the event's declared args type.
		/// </summary>
		public static void OnLoyaltyActionComboSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IActionCreateComboModel>(LoyaltyActionComboSelectedKey, nameof(LoyaltyActionComboSelected), sender, e);

		/// <summary>
		/// The sender-only raise for combo selection.
		/// </summary>
		public static void OnLoyaltyActionComboSelected(object sender) =>
			RaiseEvent(LoyaltyActionComboSelectedKey, nameof(LoyaltyActionComboSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе действия.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IActionCreateComboModel>> LoyaltyActionComboSelected
		{
			// Uses LoyaltyActionComboSelectedKey, which is different from the key of the
			// available-combo action event further down.
			add { AddHandler(LoyaltyActionComboSelectedKey, value); }
			remove { RemoveHandler(LoyaltyActionComboSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for combo action selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IActionCreateComboModel>> PreviewLoyaltyActionComboSelected
		{
			add { AddPreviewHandler(LoyaltyActionComboSelectedKey, value); }
			remove { RemovePreviewHandler(LoyaltyActionComboSelectedKey, value); }
		}
		#endregion

		#region LoyaltyActionAvailableComboSelected

		/// <summary>
		/// Вызывает событие <see cref="LoyaltyActionAvailableComboSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранное действие.</param>
		public static void OnLoyaltyActionAvailableComboSelected(object sender, IBaseAddComboActionModel e)
		{
			// Carries an IBaseAddComboActionModel, the model for choosing an available combo
			// action, wrapped in ModelEventArgs.
			RaiseEvent(LoyaltyActionAvailableComboSelectedKey, nameof(LoyaltyActionAvailableComboSelected), sender,
				new ModelEventArgs<IBaseAddComboActionModel>(e));
		}

		/// <summary>
		/// Forwards routed args with IBaseAddComboActionModel as the type argument, the same model
		/// type as the overload above.
		/// </summary>
		public static void OnLoyaltyActionAvailableComboSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IBaseAddComboActionModel>(LoyaltyActionAvailableComboSelectedKey, nameof(LoyaltyActionAvailableComboSelected), sender, e);

		/// <summary>
		/// The sender-only raise for available combo action selection.
		/// </summary>
		public static void OnLoyaltyActionAvailableComboSelected(object sender) =>
			RaiseEvent(LoyaltyActionAvailableComboSelectedKey, nameof(LoyaltyActionAvailableComboSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе действия.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IBaseAddComboActionModel>> LoyaltyActionAvailableComboSelected
		{
			// Subscribers get ModelEventArgs of IBaseAddComboActionModel, keyed by
			// LoyaltyActionAvailableComboSelectedKey.
			add { AddHandler(LoyaltyActionAvailableComboSelectedKey, value); }
			remove { RemoveHandler(LoyaltyActionAvailableComboSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for available combo action selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IBaseAddComboActionModel>> PreviewLoyaltyActionAvailableComboSelected
		{
			add { AddPreviewHandler(LoyaltyActionAvailableComboSelectedKey, value); }
			remove { RemovePreviewHandler(LoyaltyActionAvailableComboSelectedKey, value); }
		}
		#endregion

		#region ComboSelected

		/// <summary>
		/// Вызывает событие <see cref="ComboSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранное комбо.</param>
		public static void OnComboSelected(object sender, ValueTuple<ComboSpecification, Guid> e)
		{
			// The payload is a value tuple of a ComboSpecification and a Guid. As a value type,
			// the tuple is copied into the ModelEventArgs, so later changes to the caller's
			// variable do not affect the args. A literal null second argument cannot convert to
			// the tuple, so it binds to the RoutedEventArgs overload instead.
			RaiseEvent(ComboSelectedKey, nameof(ComboSelected), sender, new ModelEventArgs<ValueTuple<ComboSpecification, Guid>>(e));
		}

		/// <summary>
		/// WPF-compatible overload. The tuple type in the type argument must match exactly the one
		/// in the ComboSelected event signature.
		/// </summary>
		public static void OnComboSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<ValueTuple<ComboSpecification, Guid>>(ComboSelectedKey, nameof(ComboSelected), sender, e);

		/// <summary>
		/// The sender-only raise for combo selection.
		/// </summary>
		public static void OnComboSelected(object sender) =>
			RaiseEvent(ComboSelectedKey, nameof(ComboSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе комбо.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ValueTuple<ComboSpecification, Guid>>> ComboSelected
		{
			// Handlers read the combo and Guid from the ModelEventArgs tuple, keyed by
			// ComboSelectedKey.
			add { AddHandler(ComboSelectedKey, value); }
			remove { RemoveHandler(ComboSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for combo selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ValueTuple<ComboSpecification, Guid>>> PreviewComboSelected
		{
			add { AddPreviewHandler(ComboSelectedKey, value); }
			remove { RemovePreviewHandler(ComboSelectedKey, value); }
		}

		#endregion

		#region AvailableComboSelected

		/// <summary>
		/// Вызывает событие <see cref="AvailableComboSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранное доступное комбо.</param>
		public static void OnAvailableComboSelected(object sender, ValueTuple<AvailableCombo, ComboSpecification, Guid> e)
		{
			// Same pattern as ComboSelected, but the tuple adds an AvailableCombo in front:
			// (AvailableCombo, ComboSpecification, Guid). It is copied by value into the args.
			RaiseEvent(AvailableComboSelectedKey, nameof(AvailableComboSelected), sender, new ModelEventArgs<ValueTuple<AvailableCombo, ComboSpecification, Guid>>(e));
		}

		/// <summary>
		/// Forwards routed args. The three-element tuple type must match the AvailableComboSelected
		/// signature exactly.
		/// </summary>
		public static void OnAvailableComboSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<ValueTuple<AvailableCombo, ComboSpecification, Guid>>(AvailableComboSelectedKey, nameof(AvailableComboSelected), sender, e);

		/// <summary>
		/// The sender-only raise for available combo selection.
		/// </summary>
		public static void OnAvailableComboSelected(object sender) =>
			RaiseEvent(AvailableComboSelectedKey, nameof(AvailableComboSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе доступного комбо.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ValueTuple<AvailableCombo, ComboSpecification, Guid>>> AvailableComboSelected
		{
			// Keyed by AvailableComboSelectedKey, separate from ComboSelectedKey, so the two combo
			// events never share subscribers.
			add { AddHandler(AvailableComboSelectedKey, value); }
			remove { RemoveHandler(AvailableComboSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for available combo selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<ValueTuple<AvailableCombo, ComboSpecification, Guid>>> PreviewAvailableComboSelected
		{
			add { AddPreviewHandler(AvailableComboSelectedKey, value); }
			remove { RemovePreviewHandler(AvailableComboSelectedKey, value); }
		}

		#endregion

		#region ShowAllProducts

		/// <summary>
		/// Вызывает событие <see cref="ShowAllProductsInMenu"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Аргументы события.</param>
		public static void OnShowAllProductsInMenu(object sender, RoutedEventArgs e)
		{
			// This event carries no model, so the caller's RoutedEventArgs go straight to
			// RaiseEvent and there is no ModelEventArgs wrapping and no RaiseRoutedEvent call.
			RaiseEvent(ShowAllProductsInMenuKey, nameof(ShowAllProductsInMenu), sender, e);
		}

		/// <summary>
		/// Вызывает событие <see cref="ShowAllProductsInMenu"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		public static void OnShowAllProductsInMenu(object sender) => RaiseEvent(ShowAllProductsInMenuKey, nameof(ShowAllProductsInMenu), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при показе всех продуктов в меню.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowAllProductsInMenu
		{
			// The handler type is EventHandler<RoutedEventArgs>, the same args type the raise
			// methods pass.
			add { AddHandler(ShowAllProductsInMenuKey, value); }
			remove { RemoveHandler(ShowAllProductsInMenuKey, value); }
		}

		/// <summary>
		/// The internal preview list for the show-all filter, under ShowAllProductsInMenuKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowAllProductsInMenu
		{
			add { AddPreviewHandler(ShowAllProductsInMenuKey, value); }
			remove { RemovePreviewHandler(ShowAllProductsInMenuKey, value); }
		}
		#endregion

		#region ShowOnlyOnOfferProductsInMenu

		/// <summary>
		/// Вызывает событие <see cref="ShowOnlyOnOfferProductsInMenu"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Аргументы события.</param>
		public static void OnShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs e)
		{
			// The paired filter to show-all. It is raised the same way, with the caller's args
			// passed on unchanged, but under its own key.
			RaiseEvent(ShowOnlyOnOfferProductsInMenuKey, nameof(ShowOnlyOnOfferProductsInMenu), sender, e);
		}

		/// <summary>
		/// Вызывает событие <see cref="ShowOnlyOnOfferProductsInMenu"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		public static void OnShowOnlyOnOfferProductsInMenu(object sender) => RaiseEvent(ShowOnlyOnOfferProductsInMenuKey, nameof(ShowOnlyOnOfferProductsInMenu), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при показе продуктов, которые есть в наличии.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowOnlyOnOfferProductsInMenu
		{
			// Subscribers to the on-offer filter, keyed by ShowOnlyOnOfferProductsInMenuKey.
			add { AddHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
			remove { RemoveHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
		}

		/// <summary>
		/// The internal preview list for the on-offer filter.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowOnlyOnOfferProductsInMenu
		{
			add { AddPreviewHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
			remove { RemovePreviewHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
		}
		#endregion

		#region Quick Payment

		/// <summary>
		/// Вызывает событие <see cref="QuickPayment"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранная кнопка способа оплаты.</param>
		public static void OnQuickPayment(object sender, IQuickPaymentButtonModel e)
		{
			// Wraps the tapped payment button model so handlers can tell which payment method was
			// chosen.
			RaiseEvent(QuickPaymentKey, nameof(QuickPayment), sender, new ModelEventArgs<IQuickPaymentButtonModel>(e));
		}

		/// <summary>
		/// WPF-compatible overload that forwards routed args with IQuickPaymentButtonModel as the
		/// type argument.
		/// </summary>
		public static void OnQuickPayment(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IQuickPaymentButtonModel>(QuickPaymentKey, nameof(QuickPayment), sender, e);

		/// <summary>
		/// The sender-only raise for quick payment.
		/// </summary>
		public static void OnQuickPayment(object sender) => RaiseEvent(QuickPaymentKey, nameof(QuickPayment), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при нажатии на способ быстрой оплаты.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IQuickPaymentButtonModel>> QuickPayment
		{
			// Subscribers receive ModelEventArgs of IQuickPaymentButtonModel, keyed by
			// QuickPaymentKey.
			add { AddHandler(QuickPaymentKey, value); }
			remove { RemoveHandler(QuickPaymentKey, value); }
		}

		/// <summary>
		/// The internal preview list for quick payment.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IQuickPaymentButtonModel>> PreviewQuickPayment
		{
			add { AddPreviewHandler(QuickPaymentKey, value); }
			remove { RemovePreviewHandler(QuickPaymentKey, value); }
		}

		#endregion

		#region SetOrderAsTab

		/// <summary>
		/// Вызывает событие <see cref="SetOrderAsTab"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Аргументы события.</param>
		public static void OnSetOrderAsTab(object sender, RoutedEventArgs e) =>
			RaiseEvent(SetOrderAsTabKey, nameof(SetOrderAsTab), sender, e);

		/// <summary>
		/// Вызывает событие <see cref="SetOrderAsTab"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		public static void OnSetOrderAsTab(object sender) => RaiseEvent(SetOrderAsTabKey, nameof(SetOrderAsTab), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при нажатии на кнопку Открыть счет.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SetOrderAsTab
		{
			// A model-free event. Both raise overloads pass RoutedEventArgs, either the caller's
			// or RoutedEventArgsEmpty.
			add { AddHandler(SetOrderAsTabKey, value); }
			remove { RemoveHandler(SetOrderAsTabKey, value); }
		}

		/// <summary>
		/// The internal preview list for SetOrderAsTab.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSetOrderAsTab
		{
			add { AddPreviewHandler(SetOrderAsTabKey, value); }
			remove { RemovePreviewHandler(SetOrderAsTabKey, value); }
		}

		#endregion

		#region AddGuest

		/// <summary>
		/// Вызывает событие <see cref="AddGuest"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Аргументы события.</param>
		public static void OnAddGuest(object sender, RoutedEventArgs e)
		{
			// Passes the caller's routed args to RaiseEvent without wrapping, because AddGuest
			// carries no model.
			RaiseEvent(AddGuestKey, nameof(AddGuest), sender, e);
		}

		/// <summary>
		/// Вызывает событие <see cref="AddGuest"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		public static void OnAddGuest(object sender) => RaiseEvent(AddGuestKey, nameof(AddGuest), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при нажатии на кнопку добавление гостя.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> AddGuest
		{
			// Keyed by AddGuestKey. It is a different event from GuestSelected below, which
			// carries a guest model.
			add { AddHandler(AddGuestKey, value); }
			remove { RemoveHandler(AddGuestKey, value); }
		}

		/// <summary>
		/// The internal preview list for AddGuest.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewAddGuest
		{
			add { AddPreviewHandler(AddGuestKey, value); }
			remove { RemovePreviewHandler(AddGuestKey, value); }
		}
		#endregion

		#region ScanMark 

		/// <summary>
		/// Вызывает событие <see cref="ScanMark"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Аргументы события.</param>
		public static void OnScanMark(object sender, RoutedEventArgs e)
		{
			// A model-free raise. The scan button's args are forwarded as they are.
			RaiseEvent(ScanMarkKey, nameof(ScanMark), sender, e);
		}

		/// <summary>
		/// Вызывает событие <see cref="ScanMark"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		public static void OnScanMark(object sender) => RaiseEvent(ScanMarkKey, nameof(ScanMark), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при нажатии на кнопку сканирования марки товара.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ScanMark
		{
			// Keyed by ScanMarkKey, with handlers typed for plain RoutedEventArgs.
			add { AddHandler(ScanMarkKey, value); }
			remove { RemoveHandler(ScanMarkKey, value); }
		}

		/// <summary>
		/// The internal preview list for ScanMark.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewScanMark
		{
			add { AddPreviewHandler(ScanMarkKey, value); }
			remove { RemovePreviewHandler(ScanMarkKey, value); }
		}
		#endregion
		#region GuestSelected

		/// <summary>
		/// Вызывает событие <see cref="GuestSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол с событием.</param>
		/// <param name="e">Аргументы события, содержащие моедль добавленного гостя.</param>
		public static void OnGuestSelected(object sender, IOrderItemGuestModel e)
		{
			// Wraps the chosen IOrderItemGuestModel in ModelEventArgs under GuestSelectedKey.
			RaiseEvent(GuestSelectedKey, nameof(GuestSelected), sender, new ModelEventArgs<IOrderItemGuestModel>(e));
		}

		/// <summary>
		/// WPF-compatible overload with IOrderItemGuestModel as the type argument.
		/// </summary>
		public static void OnGuestSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IOrderItemGuestModel>(GuestSelectedKey, nameof(GuestSelected), sender, e);

		/// <summary>
		/// The sender-only raise for guest selection.
		/// </summary>
		public static void OnGuestSelected(object sender) => RaiseEvent(GuestSelectedKey, nameof(GuestSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе гостя.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> GuestSelected
		{
			// Subscribers receive the guest model, keyed by GuestSelectedKey.
			add { AddHandler(GuestSelectedKey, value); }
			remove { RemoveHandler(GuestSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for guest selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> PreviewGuestSelected
		{
			add { AddPreviewHandler(GuestSelectedKey, value); }
			remove { RemovePreviewHandler(GuestSelectedKey, value); }
		}
		#endregion
		#region ModifierSelected

		/// <summary>
		/// Вызывает событие <see cref="ModifierSelected"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранный модификатор.</param>
		public static void OnModifierSelected(object sender, IAvailableModifierModelBase e)
		{
			// Wraps the chosen modifier, typed as IAvailableModifierModelBase, so handlers work
			// with the base modifier type.
			RaiseEvent(ModifierSelectedKey, nameof(ModifierSelected), sender, new ModelEventArgs<IAvailableModifierModelBase>(e));
		}

		/// <summary>
		/// WPF-compatible overload with IAvailableModifierModelBase as the type argument.
		/// </summary>
		public static void OnModifierSelected(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedKey, nameof(ModifierSelected), sender, e);

		/// <summary>
		/// The sender-only raise for modifier selection.
		/// </summary>
		public static void OnModifierSelected(object sender) => RaiseEvent(ModifierSelectedKey, nameof(ModifierSelected), sender, RoutedEventArgsEmpty);

		/// <summary>
		/// Возникает при выборе модификатора.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelected
		{
			// Keyed by ModifierSelectedKey. The mouse-hold raises below use a different key and do
			// not reach these handlers.
			add { AddHandler(ModifierSelectedKey, value); }
			remove { RemoveHandler(ModifierSelectedKey, value); }
		}

		/// <summary>
		/// The internal preview list for modifier selection.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelected
		{
			add { AddPreviewHandler(ModifierSelectedKey, value); }
			remove { RemovePreviewHandler(ModifierSelectedKey, value); }
		}
		#endregion
		#region ModifierSelectedMouseHold

		/// <summary>
		/// Вызывает событие <see cref="ModifierSelectedMouseHold"/>.
		/// </summary>
		/// <param name="sender">Контрол.</param>
		/// <param name="e">Выбранный модификатор.</param>
		public static void OnModifierSelectedMouseHold(object sender, IAvailableModifierModelBase e)
		{
			// Carries the same modifier model type as ModifierSelected, but under
			// ModifierSelectedMouseHoldKey, so a held modifier is told apart from a tapped one.
			RaiseEvent(ModifierSelectedMouseHoldKey, nameof(ModifierSelectedMouseHold), sender, new ModelEventArgs<IAvailableModifierModelBase>(e));
		}

		/// <summary>
		/// Forwards WPF routed args under the mouse-hold key, typed for
		/// IAvailableModifierModelBase.
		/// </summary>
		public static void OnModifierSelectedMouseHold(object sender, RoutedEventArgs e) =>
			RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedMouseHoldKey, nameof(ModifierSelectedMouseHold), sender, e);

		/// <summary>
		/// The sender-only raise for a held modifier, sent with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnModifierSelectedMouseHold(object sender) => RaiseEvent(ModifierSelectedMouseHoldKey, nameof(ModifierSelectedMouseHold), sender, RoutedEventArgsEmpty);

		#endregion
	}
}
