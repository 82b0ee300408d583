using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Events and actions dispatcher class.
    /// </summary>
    /// <remarks>Tunneling (Preview) events are visible only inside IxteMex.</remarks>
    public static partial class Events
    {
        #region Loyalty actions menu

        /// <summary>
        /// Generates event for click on action item in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnLoyaltyActionWithProductItemTouchHold(object sender)
        {
            // Each raise passes the key together with a name string equal to the event's name.
            // When you add or rename an event, keep the key, the string and the event name
            // consistent.
            RaiseEvent(LoyaltyActionWithProductItemTouchHoldKey, "LoyaltyActionWithProductItemTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The public event and its Preview twin register under the same key. Only the Add/Remove
        /// method differs, so one raise reaches both handler lists. A new event needs its own key,
        /// or it would fire the handlers of another event.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> LoyaltyActionWithProductItemTouchHold
        {
            // The add and remove accessors must use the same key. If they did not, unsubscribing
            // would leave the handler attached to the static event, and the subscriber would stay
            // reachable.
            add { AddHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
            remove { RemoveHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
        }
        /// <summary>
        /// This is internal, so code outside this assembly can subscribe only to the public event.
        /// It still uses the same key as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ILoyaltyActionWithProductModel>> PreviewLoyaltyActionWithProductItemTouchHold
        {
            add { AddPreviewHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
            remove { RemovePreviewHandler(LoyaltyActionWithProductItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Generates event for combo selecting in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Child combo model.</param>
        public static void OnLoyaltyActionComboSelected(object sender, IActionCreateComboModel e)
        {
            // The model is wrapped in ModelEventArgs of the same interface type that
            // LoyaltyActionComboSelected declares. That keeps the payload and the subscriber's
            // handler signature in agreement.
            RaiseEvent(LoyaltyActionComboSelectedKey, "LoyaltyActionComboSelected", sender, new ModelEventArgs<IActionCreateComboModel>(e));
        }

        /// <summary>
        /// Generates event for combo selecting in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnLoyaltyActionComboSelected(object sender, RoutedEventArgs e)
        {
            // This overload lets the method be wired straight to a WPF routed handler in XAML. The
            // generic argument names the model type expected inside the routed args, and it must
            // stay the same type that the ModelEventArgs overload wraps.
            RaiseRoutedEvent<IActionCreateComboModel>(LoyaltyActionComboSelectedKey, "LoyaltyActionComboSelected", sender, e);
        }

        /// <summary>
        /// Generates event for combo selecting in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnLoyaltyActionComboSelected(object sender)
        {
            // This sender-only overload raises with RoutedEventArgsEmpty, so no model is passed.
            // Handlers of this event should not assume the model is present.
            RaiseEvent(LoyaltyActionComboSelectedKey, "LoyaltyActionComboSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers receive ModelEventArgs of IActionCreateComboModel, the child combo, while
        /// LoyaltyActionAvailableComboSelected carries the parent IBaseAddComboActionModel. Do not
        /// mix the two handler types.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IActionCreateComboModel>> LoyaltyActionComboSelected
        {
            add { AddHandler(LoyaltyActionComboSelectedKey, value); }
            remove { RemoveHandler(LoyaltyActionComboSelectedKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IActionCreateComboModel>> PreviewLoyaltyActionComboSelected
        {
            add { AddPreviewHandler(LoyaltyActionComboSelectedKey, value); }
            remove { RemovePreviewHandler(LoyaltyActionComboSelectedKey, value); }
        }

        /// <summary>
        /// Generates event for button "Add combo" click in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Parent combo model.</param>
        public static void OnLoyaltyActionAvailableComboSelected(object sender, IBaseAddComboActionModel e)
        {
            // The payload is the parent combo model, as opposed to the child model sent by
            // LoyaltyActionComboSelected.
            RaiseEvent(LoyaltyActionAvailableComboSelectedKey, "LoyaltyActionAvailableComboSelected", sender, new ModelEventArgs<IBaseAddComboActionModel>(e));
        }

        /// <summary>
        /// Generates event for button "Add combo" click in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnLoyaltyActionAvailableComboSelected(object sender, RoutedEventArgs e)
        {
            // The type argument IBaseAddComboActionModel must match the type wrapped by the model
            // overload above.
            RaiseRoutedEvent<IBaseAddComboActionModel>(LoyaltyActionAvailableComboSelectedKey, "LoyaltyActionAvailableComboSelected", sender, e);
        }

        /// <summary>
        /// Generates event for button "Add combo" click in Loyalty actions menu.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnLoyaltyActionAvailableComboSelected(object sender)
        {
            RaiseEvent(LoyaltyActionAvailableComboSelectedKey, "LoyaltyActionAvailableComboSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// These add and remove accessors share LoyaltyActionAvailableComboSelectedKey with the
        /// internal Preview event below.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IBaseAddComboActionModel>> LoyaltyActionAvailableComboSelected
        {
            add { AddHandler(LoyaltyActionAvailableComboSelectedKey, value); }
            remove { RemoveHandler(LoyaltyActionAvailableComboSelectedKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IBaseAddComboActionModel>> PreviewLoyaltyActionAvailableComboSelected
        {
            add { AddPreviewHandler(LoyaltyActionAvailableComboSelectedKey, value); }
            remove { RemovePreviewHandler(LoyaltyActionAvailableComboSelectedKey, value); }
        }

        #endregion
        #region OrderPageLoyalty

        /// <summary>
        /// Генерация события нажатия комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Пара: спецификация комбо, Id выбранного предложения.</param>
        public static void OnComboSelected(object sender, (ComboSpecification, Guid) e)
        {
            // The tuple order (specification first, offer Id second) is part of the contract,
            // because handlers read the elements by position as Item1 and Item2. Reordering them
            // here means changing every subscriber too.
            RaiseEvent(ComboSelectedKey, "ComboSelected", sender, new ModelEventArgs<(ComboSpecification, Guid)>(e));
        }

        /// <summary>
        /// Генерация события нажатия комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Аргументы маршрутизированного события.</param>
        public static void OnComboSelected(object sender, RoutedEventArgs e)
        {
            // The generic argument must be the same tuple type as the payload raised by the typed
            // overload, including element order. Otherwise routed and direct raises of
            // ComboSelected carry different model types under one key.
            RaiseRoutedEvent<(ComboSpecification, Guid)>(ComboSelectedKey, "ComboSelected", sender, e);
        }

        /// <summary>
        /// Генерация события нажатия комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        public static void OnComboSelected(object sender)
        {
            RaiseEvent(ComboSelectedKey, "ComboSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handlers of this event are static and hold their subscribers. Subscribers must
        /// remove themselves with the same delegate they added.
        /// </summary>
        public static event EventHandler<ModelEventArgs<(ComboSpecification, Guid)>> ComboSelected
        {
            add { AddHandler(ComboSelectedKey, value); }
            remove { RemoveHandler(ComboSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<(ComboSpecification, Guid)>> PreviewComboSelected
        {
            add { AddPreviewHandler(ComboSelectedKey, value); }
            remove { RemovePreviewHandler(ComboSelectedKey, value); }
        }

        /// <summary>
        /// Генерация события нажатия кнопки "Выбрать" для выбора комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">
        /// Три элемента: выбранный из дочерних комбо вариант, 
        /// его родительская спецификация, id выбранного предложения акции.
        /// </param>
        public static void OnAvailableComboSelected(object sender, (AvailableCombo, ComboSpecification, Guid) e)
        {
            // Subscribers read the elements by position: Item1 is the chosen child combo, Item2
            // its parent specification and Item3 the offer Id. Keep this order in step with every
            // handler.
            RaiseEvent(AvailableComboSelectedKey, "AvailableComboSelected", sender, new ModelEventArgs<(AvailableCombo, ComboSpecification, Guid)>(e));
        }

        /// <summary>
        /// Генерация события нажатия кнопки "Выбрать" для выбора комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Аргументы маршрутизированного события.</param>
        public static void OnAvailableComboSelected(object sender, RoutedEventArgs e)
        {
            // The type argument here has to match the three-element tuple used by the typed
            // overload and by AvailableComboSelected. A mismatch would give the same key two
            // payload shapes.
            RaiseRoutedEvent<(AvailableCombo, ComboSpecification, Guid)>(AvailableComboSelectedKey, "AvailableComboSelected", sender, e);
        }

        /// <summary>
        /// Генерация события нажатия кнопки "Выбрать" для выбора комбо.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        public static void OnAvailableComboSelected(object sender)
        {
            RaiseEvent(AvailableComboSelectedKey, "AvailableComboSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handler type must keep the same tuple shape as both raising overloads above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<(AvailableCombo, ComboSpecification, Guid)>> AvailableComboSelected
        {
            add { AddHandler(AvailableComboSelectedKey, value); }
            remove { RemoveHandler(AvailableComboSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<(AvailableCombo, ComboSpecification, Guid)>> PreviewAvailableComboSelected
        {
            add { AddPreviewHandler(AvailableComboSelectedKey, value); }
            remove { RemovePreviewHandler(AvailableComboSelectedKey, value); }
        }
    
        #endregion
        #region OrderPage

        /// <summary>
        /// Generates event for "Go to all items" button click in SelectProductsView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnShowAllProductsInMenu(object sender, RoutedEventArgs e)
        {
            // Unlike model events, this event declares plain RoutedEventArgs. The incoming args
            // are therefore passed on as they are, through RaiseEvent, with no model wrapping and
            // no RaiseRoutedEvent.
            RaiseEvent(ShowAllProductsInMenuKey, "ShowAllProductsInMenu", sender, e);
        }

        /// <summary>
        /// Generates event for "Go to all items" button click in SelectProductsView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnShowAllProductsInMenu(object sender)
        {
            // This raises with RoutedEventArgsEmpty. Handlers of this button event get no model
            // either way.
            RaiseEvent(ShowAllProductsInMenuKey, "ShowAllProductsInMenu", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ShowAllProductsInMenu
        {
            add { AddHandler(ShowAllProductsInMenuKey, value); }
            remove { RemoveHandler(ShowAllProductsInMenuKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowAllProductsInMenu
        {
            add { AddPreviewHandler(ShowAllProductsInMenuKey, value); }
            remove { RemovePreviewHandler(ShowAllProductsInMenuKey, value); }
        }

        /// <summary>
        /// Generates event for button "Go to promotional items" click in SelectProductsView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnShowOnlyOnOfferProductsInMenu(object sender, RoutedEventArgs e)
        {
            // The args are forwarded unchanged, because the event type is EventHandler of
            // RoutedEventArgs.
            RaiseEvent(ShowOnlyOnOfferProductsInMenuKey, "ShowOnlyOnOfferProductsInMenu", sender, e);
        }


        /// <summary>
        /// Generates event for button "Go to promotional items" click in SelectProductsView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnShowOnlyOnOfferProductsInMenu(object sender)
        {
            // Same key and name as the overload that takes args, so both overloads reach the same
            // subscribers.
            RaiseEvent(ShowOnlyOnOfferProductsInMenuKey, "ShowOnlyOnOfferProductsInMenu", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ShowOnlyOnOfferProductsInMenu
        {
            add { AddHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
            remove { RemoveHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewShowOnlyOnOfferProductsInMenu
        {
            add { AddPreviewHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
            remove { RemovePreviewHandler(ShowOnlyOnOfferProductsInMenuKey, value); }
        }


        /// <summary>
        /// Generates event for "Place on tab.." button click.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnSetOrderAsTab(object sender, RoutedEventArgs e)
        {
            // This is a plain routed-args event: there is no payload, and handlers must look up
            // the current order themselves.
            RaiseEvent(SetOrderAsTabKey, "SetOrderAsTab", sender, e);
        }

        /// <summary>
        /// Generates event for "Place on tab.." button click.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnSetOrderAsTab(object sender)
        {
            RaiseEvent(SetOrderAsTabKey, "SetOrderAsTab", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> SetOrderAsTab
        {
            add { AddHandler(SetOrderAsTabKey, value); }
            remove { RemoveHandler(SetOrderAsTabKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewSetOrderAsTab
        {
            add { AddPreviewHandler(SetOrderAsTabKey, value); }
            remove { RemovePreviewHandler(SetOrderAsTabKey, value); }
        }

        /// <summary>
        /// Generates event for "Add guest" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnAddGuest(object sender, RoutedEventArgs e)
        {
            // The incoming routed args are forwarded unchanged to AddGuest subscribers.
            RaiseEvent(AddGuestKey, "AddGuest", sender, e);
        }

        /// <summary>
        /// Generates event for "Add guest" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnAddGuest(object sender)
        {
            RaiseEvent(AddGuestKey, "AddGuest", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> AddGuest
        {
            add { AddHandler(AddGuestKey, value); }
            remove { RemoveHandler(AddGuestKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewAddGuest
        {
            add { AddPreviewHandler(AddGuestKey, value); }
            remove { RemovePreviewHandler(AddGuestKey, value); }
        }

        /// <summary>
        /// Generates event on choosing the guest in the list of guests in the guest selection element at the top of the screen.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Selected guest model.</param>
        public static void OnGuestSelected(object sender, IOrderItemGuestModel e)
        {
            // The selected guest is wrapped as ModelEventArgs of IOrderItemGuestModel, matching
            // the GuestSelected handler type.
            RaiseEvent(GuestSelectedKey, "GuestSelected", sender, new ModelEventArgs<IOrderItemGuestModel>(e));
        }

        /// <summary>
        /// Generates event on choosing the guest in the list of guests in the guest selection element at the top of the screen.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnGuestSelected(object sender, RoutedEventArgs e)
        {
            // The type argument must stay IOrderItemGuestModel so that routed raises agree with
            // the typed overload.
            RaiseRoutedEvent<IOrderItemGuestModel>(GuestSelectedKey, "GuestSelected", sender, e);
        }

        /// <summary>
        /// Generates event on choosing the guest in the list of guests in the guest selection element at the top of the screen.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnGuestSelected(object sender)
        {
            // This raises with no guest model. Handlers should tolerate the empty args.
            RaiseEvent(GuestSelectedKey, "GuestSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> GuestSelected
        {
            add { AddHandler(GuestSelectedKey, value); }
            remove { RemoveHandler(GuestSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IOrderItemGuestModel>> PreviewGuestSelected
        {
            add { AddPreviewHandler(GuestSelectedKey, value); }
            remove { RemovePreviewHandler(GuestSelectedKey, value); }
        }

        /// <summary>
        /// Generates event for selecting modifier in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Selected modifier model.</param>
        public static void OnModifierSelected(object sender, IAvailableModifierModelBase e)
        {
            // The modifier is wrapped with its base interface IAvailableModifierModelBase.
            // Handlers receive the base type, whatever concrete modifier was picked.
            RaiseEvent(ModifierSelectedKey, "ModifierSelected", sender, new ModelEventArgs<IAvailableModifierModelBase>(e));
        }

        /// <summary>
        /// Generates event for selecting modifier in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnModifierSelected(object sender, RoutedEventArgs e)
        {
            // The type argument IAvailableModifierModelBase matches the typed overload and
            // ModifierSelected.
            RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedKey, "ModifierSelected", sender, e);
        }

        /// <summary>
        /// Generates event for selecting modifier in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnModifierSelected(object sender)
        {
            RaiseEvent(ModifierSelectedKey, "ModifierSelected", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelected
        {
            add { AddHandler(ModifierSelectedKey, value); }
            remove { RemoveHandler(ModifierSelectedKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelected
        {
            add { AddPreviewHandler(ModifierSelectedKey, value); }
            remove { RemovePreviewHandler(ModifierSelectedKey, value); }
        }

        /// <summary>
        /// Generates event for mouse holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Held modifier model.</param>
        public static void OnModifierSelectedMouseHold(object sender, IAvailableModifierModelBase e)
        {
            // Mouse hold has its own key, separate from ModifierSelected and the touch-hold event,
            // so a hold does not reach the plain selection subscribers through this call.
            RaiseEvent(ModifierSelectedMouseHoldKey, "ModifierSelectedMouseHold", sender, new ModelEventArgs<IAvailableModifierModelBase>(e));
        }

        /// <summary>
        /// Generates event for mouse holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnModifierSelectedMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedMouseHoldKey, "ModifierSelectedMouseHold", sender, e);
        }

        /// <summary>
        /// Generates event for mouse holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnModifierSelectedMouseHold(object sender)
        {
            RaiseEvent(ModifierSelectedMouseHoldKey, "ModifierSelectedMouseHold", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelectedMouseHold
        {
            add { AddHandler(ModifierSelectedMouseHoldKey, value); }
            remove { RemoveHandler(ModifierSelectedMouseHoldKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelectedMouseHold
        {
            add { AddPreviewHandler(ModifierSelectedMouseHoldKey, value); }
            remove { RemovePreviewHandler(ModifierSelectedMouseHoldKey, value); }
        }

        /// <summary>
        /// Generates event for finger holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Held modifier model.</param>
        public static void OnModifierSelectedTouchHold(object sender, IAvailableModifierModelBase e)
        {
            // Touch hold uses ModifierSelectedTouchHoldKey. It carries the same payload type as
            // the mouse-hold event, but the subscriber lists are separate.
            RaiseEvent(ModifierSelectedTouchHoldKey, "ModifierSelectedTouchHold", sender, new ModelEventArgs<IAvailableModifierModelBase>(e));
        }

        /// <summary>
        /// Generates event for finger holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnModifierSelectedTouchHold(object sender, RoutedEventArgs e)
        {
            // This type argument must match the IAvailableModifierModelBase wrapped by the typed
            // overload.
            RaiseRoutedEvent<IAvailableModifierModelBase>(ModifierSelectedTouchHoldKey, "ModifierSelectedTouchHold", sender, e);
        }

        /// <summary>
        /// Generates event for finger holding a intemmodifier object in modifiers selection grid.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnModifierSelectedTouchHold(object sender)
        {
            RaiseEvent(ModifierSelectedTouchHoldKey, "ModifierSelectedTouchHold", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> ModifierSelectedTouchHold
        {
            add { AddHandler(ModifierSelectedTouchHoldKey, value); }
            remove { RemoveHandler(ModifierSelectedTouchHoldKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IAvailableModifierModelBase>> PreviewModifierSelectedTouchHold
        {
            add { AddPreviewHandler(ModifierSelectedTouchHoldKey, value); }
            remove { RemovePreviewHandler(ModifierSelectedTouchHoldKey, value); }
        }

        /// <summary>
        /// Generates event for "Comment" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnEditProductComment(object sender, RoutedEventArgs e)
        {
            // There is no payload: comment-editing handlers work out the target item themselves.
            RaiseEvent(EditProductCommentKey, "EditProductComment", sender, e);
        }

        /// <summary>
        /// Generates event for "Comment" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnEditProductComment(object sender)
        {
            RaiseEvent(EditProductCommentKey, "EditProductComment", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EditProductComment
        {
            add { AddHandler(EditProductCommentKey, value); }
            remove { RemoveHandler(EditProductCommentKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEditProductComment
        {
            add { AddPreviewHandler(EditProductCommentKey, value); }
            remove { RemovePreviewHandler(EditProductCommentKey, value); }
        }

        /// <summary>
        /// Generates event for "Open price" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnEditProductOpenPrice(object sender, RoutedEventArgs e)
        {
            // This is forwarded as plain routed args under EditProductOpenPriceKey.
            RaiseEvent(EditProductOpenPriceKey, "EditProductOpenPrice", sender, e);
        }

        /// <summary>
        /// Generates event for "Open price" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnEditProductOpenPrice(object sender)
        {
            RaiseEvent(EditProductOpenPriceKey, "EditProductOpenPrice", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EditProductOpenPrice
        {
            add { AddHandler(EditProductOpenPriceKey, value); }
            remove { RemoveHandler(EditProductOpenPriceKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEditProductOpenPrice
        {
            add { AddPreviewHandler(EditProductOpenPriceKey, value); }
            remove { RemovePreviewHandler(EditProductOpenPriceKey, value); }
        }

        /// <summary>
        /// Generates event for editing a compound item in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnEditCompoundItem(object sender, RoutedEventArgs e)
        {
            // This is forwarded as plain routed args under EditCompoundItemKey.
            RaiseEvent(EditCompoundItemKey, "EditCompoundItem", sender, e);
        }

        /// <summary>
        /// Generates event for editing a compound item in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnEditCompoundItem(object sender)
        {
            RaiseEvent(EditCompoundItemKey, "EditCompoundItem", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> EditCompoundItem
        {
            add { AddHandler(EditCompoundItemKey, value); }
            remove { RemoveHandler(EditCompoundItemKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewEditCompoundItem
        {
            add { AddPreviewHandler(EditCompoundItemKey, value); }
            remove { RemovePreviewHandler(EditCompoundItemKey, value); }
        }

        /// <summary>
        /// Generates event for "Change size" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnChangeProductSize(object sender, RoutedEventArgs e)
        {
            // This is forwarded as plain routed args under ChangeProductSizeKey.
            RaiseEvent(ChangeProductSizeKey, "ChangeProductSize", sender, e);
        }

        /// <summary>
        /// Generates event for "Change size" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnChangeProductSize(object sender)
        {
            RaiseEvent(ChangeProductSizeKey, "ChangeProductSize", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ChangeProductSize
        {
            add { AddHandler(ChangeProductSizeKey, value); }
            remove { RemoveHandler(ChangeProductSizeKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewChangeProductSize
        {
            add { AddPreviewHandler(ChangeProductSizeKey, value); }
            remove { RemovePreviewHandler(ChangeProductSizeKey, value); }
        }

        /// <summary>
        /// Generates event for "Mix" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnMixClick(object sender, RoutedEventArgs e)
        {
            // This is forwarded as plain routed args under MixClickKey.
            RaiseEvent(MixClickKey, "MixClick", sender, e);
        }

        /// <summary>
        /// Generates event for "Mix" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnMixClick(object sender)
        {
            RaiseEvent(MixClickKey, "MixClick", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> MixClick
        {
            add { AddHandler(MixClickKey, value); }
            remove { RemoveHandler(MixClickKey, value); }
        }
        internal static event EventHandler<RoutedEventArgs> PreviewMixClick
        {
            add { AddPreviewHandler(MixClickKey, value); }
            remove { RemovePreviewHandler(MixClickKey, value); }
        }

        /// <summary>
        /// Generates event for "add &lt;ORDER NAME&gt;" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Order model.</param>
        public static void OnAddOrder(object sender, IOrderModel e)
        {
            // The order model is wrapped as ModelEventArgs of IOrderModel, matching the AddOrder
            // handler type.
            RaiseEvent(AddOrderKey, "AddOrder", sender, new ModelEventArgs<IOrderModel>(e));
        }

        /// <summary>
        /// Generates event for "add &lt;ORDER NAME&gt;" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnAddOrder(object sender, RoutedEventArgs e)
        {
            // The type argument IOrderModel must agree with the typed overload.
            RaiseRoutedEvent<IOrderModel>(AddOrderKey, "AddOrder", sender, e);
        }

        /// <summary>
        /// Generates event for "add &lt;ORDER NAME&gt;" button click in OrderView.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnAddOrder(object sender)
        {
            // This raises AddOrder without an order model.
            RaiseEvent(AddOrderKey, "AddOrder", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IOrderModel>> AddOrder
        {
            add { AddHandler(AddOrderKey, value); }
            remove { RemoveHandler(AddOrderKey, value); }
        }
        internal static event EventHandler<ModelEventArgs<IOrderModel>> PreviewAddOrder
        {
            add { AddPreviewHandler(AddOrderKey, value); }
            remove { RemovePreviewHandler(AddOrderKey, value); }
        }

        /// <summary>
        /// Generates event for selection another order on same table.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Selected order info model.</param>
        public static void OnSelectAnotherOrderOnSameTable(object sender, IOpenedOrderInfoModel e)
        {
            // The payload is the opened-order info of the chosen order, wrapped under
            // SelectAnotherOrderOnSameTableKey.
            RaiseEvent(SelectAnotherOrderOnSameTableKey, "SelectAnotherOrderOnSameTable", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
        }
    
        /// <summary>
        /// Generates event for selection another order on same table.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        /// <param name="e">Routed event args.</param>
        public static void OnSelectAnotherOrderOnSameTable(object sender, RoutedEventArgs e)
        {
            // The type argument IOpenedOrderInfoModel must match the payload of the typed
            // overload.
            RaiseRoutedEvent<IOpenedOrderInfoModel>(SelectAnotherOrderOnSameTableKey, "SelectAnotherOrderOnSameTable", sender, e);
        }

        /// <summary>
        /// Generates event for selection another order on same table.
        /// </summary>
        /// <param name="sender">Initiator of event.</param>
        public static void OnSelectAnotherOrderOnSameTable(object sender)
        {
            // This raises with RoutedEventArgsEmpty, so no order info reaches the handlers.
            RaiseEvent(SelectAnotherOrderOnSameTableKey, "SelectAnotherOrderOnSameTable", sender, RoutedEventArgsEmpty);
        }
    
        #endregion
    }

}
