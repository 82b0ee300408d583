/*
 * Declares a batch of static, application-wide events for the numpad, date stepping, table
 * selection and compound order item editing, all as members of the partial Events class. Each
 * event is tied to a key field, and that key is the only link between the On… raisers, which call
 * RaiseEvent or RaiseRoutedEvent<T>, the public event, whose accessors call AddHandler and
 * RemoveHandler, and an internal Preview event, whose accessors call AddPreviewHandler and
 * RemovePreviewHandler. The raiser overloads differ only in how the argument object is built. A
 * model value is wrapped in a new ModelEventArgs<T>, a RoutedEventArgs is forwarded as given, and
 * a sender-only call passes RoutedEventArgsEmpty. Each event declared here pairs a public event
 * with an internal Preview event under the same key.
 */
using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

namespace IxteMex.Common.MVCFramework
{
    /// <summary> События View-/ViewModel(/Model). </summary>
    public static partial class Events
    {
        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateNumpadValueSelected(object sender)
        {
            // Passes RoutedEventArgsEmpty in place of caller-supplied arguments. The string
            // literal repeats the event name by hand rather than through nameof, so renaming the
            // event leaves this text unchanged.
            RaiseEvent(DateNumpadValueSelectedKey, "DateNumpadValueSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> DateNumpadValueSelected
        {
            // There is no backing delegate field. The handler goes to AddHandler under
            // DateNumpadValueSelectedKey, the same key the raiser passes to RaiseEvent, and that
            // shared key is all that connects subscribers to OnDateNumpadValueSelected.
            add { AddHandler(DateNumpadValueSelectedKey, value); }
            remove { RemoveHandler(DateNumpadValueSelectedKey, value); }
        }


        /// <summary>
        /// Being internal, only code in this assembly can subscribe. It uses the same key as the
        /// public event but goes through AddPreviewHandler and RemovePreviewHandler instead of
        /// AddHandler and RemoveHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDateNumpadValueSelected
        {
            add { AddPreviewHandler(DateNumpadValueSelectedKey, value); }
            remove { RemovePreviewHandler(DateNumpadValueSelectedKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnShowGenericNumpadClick(object sender, RoutedEventArgs e)
        {
            // Its (object, RoutedEventArgs) signature matches RoutedEventHandler, so it can be
            // attached directly to a WPF Click. The caller's arguments, including any state such
            // as Handled, reach RaiseEvent unchanged.
            RaiseEvent(ShowGenericNumpadClickKey, "ShowGenericNumpadClick", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnShowGenericNumpadClick(object sender)
        {
            // Convenience overload for code that has no event arguments at hand. It raises the
            // same ShowGenericNumpadClickKey as the overload above, so subscribers cannot tell the
            // two call paths apart by key.
            RaiseEvent(ShowGenericNumpadClickKey, "ShowGenericNumpadClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие просмотра цифровой клавиатуры. </summary>
        public static event EventHandler<RoutedEventArgs> ShowGenericNumpadClick
        {
            // Subscriptions are keyed by ShowGenericNumpadClickKey. Removing a handler goes
            // through RemoveHandler with the same key, so add and remove have to use matching keys
            // for a handler to be detached.
            add { AddHandler(ShowGenericNumpadClickKey, value); }
            remove { RemoveHandler(ShowGenericNumpadClickKey, value); }
        }


        /// <summary>
        /// Shares ShowGenericNumpadClickKey with the public event but registers through the preview
        /// pair of methods.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowGenericNumpadClick
        {
            add { AddPreviewHandler(ShowGenericNumpadClickKey, value); }
            remove { RemovePreviewHandler(ShowGenericNumpadClickKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnAdditionalOrderSelected(object sender, RoutedEventArgs e)
        {
            // Forwards the caller's RoutedEventArgs to RaiseEvent under
            // AdditionalOrderSelectedKey. This event carries no model payload, so the handler type
            // stays EventHandler<RoutedEventArgs>.
            RaiseEvent(AdditionalOrderSelectedKey, "AdditionalOrderSelected", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnAdditionalOrderSelected(object sender)
        {
            // Sender-only raiser. The argument object is RoutedEventArgsEmpty, not a new
            // RoutedEventArgs.
            RaiseEvent(AdditionalOrderSelectedKey, "AdditionalOrderSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> AdditionalOrderSelected
        {
            // Handlers are stored through AddHandler against AdditionalOrderSelectedKey. The event
            // name and key must stay paired with the raisers above.
            add { AddHandler(AdditionalOrderSelectedKey, value); }
            remove { RemoveHandler(AdditionalOrderSelectedKey, value); }
        }


        /// <summary>
        /// Internal preview counterpart, registered under the same AdditionalOrderSelectedKey
        /// through the preview methods.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewAdditionalOrderSelected
        {
            add { AddPreviewHandler(AdditionalOrderSelectedKey, value); }
            remove { RemovePreviewHandler(AdditionalOrderSelectedKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimeChangeDate(object sender, RoutedEventArgs e)
        {
            // The three date events each use their own key: DateTimeChangeDateKey,
            // DateTimePreviousDayKey and DateTimeNextDayKey. A group copied from another that kept
            // the old key would join the raisers of one event to the handlers of another.
            RaiseEvent(DateTimeChangeDateKey, "DateTimeChangeDate", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimeChangeDate(object sender)
        {
            // Same key and name as the overload above, with RoutedEventArgsEmpty instead of
            // caller-supplied arguments.
            RaiseEvent(DateTimeChangeDateKey, "DateTimeChangeDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие выбора даты. </summary>
        public static event EventHandler<RoutedEventArgs> DateTimeChangeDate
        {
            // Handler registration for DateTimeChangeDate goes through AddHandler with
            // DateTimeChangeDateKey.
            add { AddHandler(DateTimeChangeDateKey, value); }
            remove { RemoveHandler(DateTimeChangeDateKey, value); }
        }


        /// <summary>
        /// Preview registration for DateTimeChangeDate uses the same key through AddPreviewHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeChangeDate
        {
            add { AddPreviewHandler(DateTimeChangeDateKey, value); }
            remove { RemovePreviewHandler(DateTimeChangeDateKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimePreviousDay(object sender, RoutedEventArgs e)
        {
            // Raises under DateTimePreviousDayKey with the name DateTimePreviousDay. Both values
            // must match the event declared below.
            RaiseEvent(DateTimePreviousDayKey, "DateTimePreviousDay", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimePreviousDay(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(DateTimePreviousDayKey, "DateTimePreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие выбора даты. </summary>
        public static event EventHandler<RoutedEventArgs> DateTimePreviousDay
        {
            // The summary matches the one on DateTimeChangeDate, but this event is keyed
            // separately, by DateTimePreviousDayKey.
            add { AddHandler(DateTimePreviousDayKey, value); }
            remove { RemoveHandler(DateTimePreviousDayKey, value); }
        }


        /// <summary>
        /// Internal preview event for DateTimePreviousDay, sharing its key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDateTimePreviousDay
        {
            add { AddPreviewHandler(DateTimePreviousDayKey, value); }
            remove { RemovePreviewHandler(DateTimePreviousDayKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimeNextDay(object sender, RoutedEventArgs e)
        {
            // Raises under DateTimeNextDayKey. This is the counterpart of OnDateTimePreviousDay
            // with a different key and name string.
            RaiseEvent(DateTimeNextDayKey, "DateTimeNextDay", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnDateTimeNextDay(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(DateTimeNextDayKey, "DateTimeNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие выбора даты. </summary>
        public static event EventHandler<RoutedEventArgs> DateTimeNextDay
        {
            // Handlers for DateTimeNextDay are registered through AddHandler with
            // DateTimeNextDayKey.
            add { AddHandler(DateTimeNextDayKey, value); }
            remove { RemoveHandler(DateTimeNextDayKey, value); }
        }


        /// <summary>
        /// Preview handlers for DateTimeNextDay share DateTimeNextDayKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeNextDay
        {
            add { AddPreviewHandler(DateTimeNextDayKey, value); }
            remove { RemovePreviewHandler(DateTimeNextDayKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnTableNumberSelected(object sender, decimal e)
        {
            // The decimal is wrapped in a new ModelEventArgs<decimal> before raising. For example,
            // OnTableNumberSelected(sender, 12m) raises TableNumberSelectedKey with new
            // ModelEventArgs<decimal>(12m), the argument type the TableNumberSelected handlers are
            // declared to take.
            RaiseEvent(TableNumberSelectedKey, "TableNumberSelected", sender, new ModelEventArgs<decimal>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnTableNumberSelected(object sender, RoutedEventArgs e)
        {
            // When handed a plain RoutedEventArgs, this overload calls RaiseRoutedEvent<decimal>
            // rather than RaiseEvent. The type argument states the payload type of the event,
            // while the arguments object is passed on as given.
            RaiseRoutedEvent<decimal>(TableNumberSelectedKey, "TableNumberSelected", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnTableNumberSelected(object sender)
        {
            // Passes RoutedEventArgsEmpty, a RoutedEventArgs rather than a
            // ModelEventArgs<decimal>, through RaiseEvent. That is the same route the untyped
            // events use, not the RaiseRoutedEvent<decimal> route of the overload above.
            RaiseEvent(TableNumberSelectedKey, "TableNumberSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<decimal>> TableNumberSelected
        {
            // Unlike the events above, the handler type is EventHandler<ModelEventArgs<decimal>>,
            // so AddHandler receives a delegate typed for the decimal payload.
            add { AddHandler(TableNumberSelectedKey, value); }
            remove { RemoveHandler(TableNumberSelectedKey, value); }
        }


        /// <summary>
        /// Typed preview event. Its handler type must match the public event's,
        /// ModelEventArgs&lt;decimal&gt;, because both register under TableNumberSelectedKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<decimal>> PreviewTableNumberSelected
        {
            add { AddPreviewHandler(TableNumberSelectedKey, value); }
            remove { RemovePreviewHandler(TableNumberSelectedKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnShowTableSchemaClick(object sender, RoutedEventArgs e)
        {
            // Forwards the caller's RoutedEventArgs under ShowTableSchemaClickKey. The signature
            // fits a RoutedEventHandler, so it can be attached to a button Click.
            RaiseEvent(ShowTableSchemaClickKey, "ShowTableSchemaClick", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnShowTableSchemaClick(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(ShowTableSchemaClickKey, "ShowTableSchemaClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие просмотра схемы столов. </summary>
        public static event EventHandler<RoutedEventArgs> ShowTableSchemaClick
        {
            // Handler registration for ShowTableSchemaClick goes through AddHandler with
            // ShowTableSchemaClickKey.
            add { AddHandler(ShowTableSchemaClickKey, value); }
            remove { RemoveHandler(ShowTableSchemaClickKey, value); }
        }


        /// <summary>
        /// Preview registration under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewShowTableSchemaClick
        {
            add { AddPreviewHandler(ShowTableSchemaClickKey, value); }
            remove { RemovePreviewHandler(ShowTableSchemaClickKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCommentedChooseOk(object sender, RoutedEventArgs e)
        {
            // Raises CommentedChooseOkKey with the caller's arguments. No model value travels with
            // this event.
            RaiseEvent(CommentedChooseOkKey, "CommentedChooseOk", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCommentedChooseOk(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CommentedChooseOkKey, "CommentedChooseOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> CommentedChooseOk
        {
            // Handlers for CommentedChooseOk are keyed by CommentedChooseOkKey.
            add { AddHandler(CommentedChooseOkKey, value); }
            remove { RemoveHandler(CommentedChooseOkKey, value); }
        }


        /// <summary>
        /// Internal preview event sharing CommentedChooseOkKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCommentedChooseOk
        {
            add { AddPreviewHandler(CommentedChooseOkKey, value); }
            remove { RemovePreviewHandler(CommentedChooseOkKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSave(object sender, RoutedEventArgs e)
        {
            // Save, Split and Merge for compound items are three untyped events with separate
            // keys. They follow the same pattern as the date events, carrying no model payload.
            RaiseEvent(CompoundItemSaveKey, "CompoundItemSave", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSave(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemSaveKey, "CompoundItemSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> CompoundItemSave
        {
            // Handlers are registered through AddHandler under CompoundItemSaveKey.
            add { AddHandler(CompoundItemSaveKey, value); }
            remove { RemoveHandler(CompoundItemSaveKey, value); }
        }


        /// <summary>
        /// Preview registration under CompoundItemSaveKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemSave
        {
            add { AddPreviewHandler(CompoundItemSaveKey, value); }
            remove { RemovePreviewHandler(CompoundItemSaveKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSplit(object sender, RoutedEventArgs e)
        {
            // Raises CompoundItemSplitKey with the caller's RoutedEventArgs.
            RaiseEvent(CompoundItemSplitKey, "CompoundItemSplit", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSplit(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemSplitKey, "CompoundItemSplit", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> CompoundItemSplit
        {
            // Handlers for CompoundItemSplit are keyed by CompoundItemSplitKey.
            add { AddHandler(CompoundItemSplitKey, value); }
            remove { RemoveHandler(CompoundItemSplitKey, value); }
        }


        /// <summary>
        /// Preview registration sharing CompoundItemSplitKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemSplit
        {
            add { AddPreviewHandler(CompoundItemSplitKey, value); }
            remove { RemovePreviewHandler(CompoundItemSplitKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemMerge(object sender, RoutedEventArgs e)
        {
            // Raises CompoundItemMergeKey with the caller's RoutedEventArgs.
            RaiseEvent(CompoundItemMergeKey, "CompoundItemMerge", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemMerge(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemMergeKey, "CompoundItemMerge", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<RoutedEventArgs> CompoundItemMerge
        {
            // Handlers for CompoundItemMerge are keyed by CompoundItemMergeKey.
            add { AddHandler(CompoundItemMergeKey, value); }
            remove { RemoveHandler(CompoundItemMergeKey, value); }
        }


        /// <summary>
        /// Preview registration sharing CompoundItemMergeKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCompoundItemMerge
        {
            add { AddPreviewHandler(CompoundItemMergeKey, value); }
            remove { RemovePreviewHandler(CompoundItemMergeKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemChangeSize(object sender, IProductSizeModel e)
        {
            // The chosen size model is wrapped in a new ModelEventArgs<IProductSizeModel>, so
            // handlers typed for that payload are the ones registered for this key.
            RaiseEvent(CompoundItemChangeSizeKey, "CompoundItemChangeSize", sender, new ModelEventArgs<IProductSizeModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemChangeSize(object sender, RoutedEventArgs e)
        {
            // The RoutedEventArgs overload goes through RaiseRoutedEvent<IProductSizeModel>,
            // naming the payload type the event's handlers are declared with.
            RaiseRoutedEvent<IProductSizeModel>(CompoundItemChangeSizeKey, "CompoundItemChangeSize", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemChangeSize(object sender)
        {
            // Passes RoutedEventArgsEmpty through RaiseEvent, not a
            // ModelEventArgs<IProductSizeModel>.
            RaiseEvent(CompoundItemChangeSizeKey, "CompoundItemChangeSize", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<IProductSizeModel>> CompoundItemChangeSize
        {
            // The handler type carries IProductSizeModel, matching the wrapper built by the first
            // overload.
            add { AddHandler(CompoundItemChangeSizeKey, value); }
            remove { RemoveHandler(CompoundItemChangeSizeKey, value); }
        }


        /// <summary>
        /// Typed preview event. Its handler type matches the public event's because both are stored
        /// under CompoundItemChangeSizeKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductSizeModel>> PreviewCompoundItemChangeSize
        {
            add { AddPreviewHandler(CompoundItemChangeSizeKey, value); }
            remove { RemovePreviewHandler(CompoundItemChangeSizeKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplacePrimaryProduct(object sender, IProductModel e)
        {
            // Primary and secondary replacement both carry an IProductModel. Only the key and name
            // string tell them apart, so swapping the keys between the two groups would route a
            // primary replacement to secondary handlers.
            RaiseEvent(CompoundItemReplacePrimaryProductKey, "CompoundItemReplacePrimaryProduct", sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplacePrimaryProduct(object sender, RoutedEventArgs e)
        {
            // Routes through RaiseRoutedEvent<IProductModel> when only a RoutedEventArgs is
            // available.
            RaiseRoutedEvent<IProductModel>(CompoundItemReplacePrimaryProductKey, "CompoundItemReplacePrimaryProduct", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplacePrimaryProduct(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty through RaiseEvent.
            RaiseEvent(CompoundItemReplacePrimaryProductKey, "CompoundItemReplacePrimaryProduct", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> CompoundItemReplacePrimaryProduct
        {
            // Handlers for primary replacement are keyed by CompoundItemReplacePrimaryProductKey.
            add { AddHandler(CompoundItemReplacePrimaryProductKey, value); }
            remove { RemoveHandler(CompoundItemReplacePrimaryProductKey, value); }
        }


        /// <summary>
        /// Preview registration under the primary replacement key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewCompoundItemReplacePrimaryProduct
        {
            add { AddPreviewHandler(CompoundItemReplacePrimaryProductKey, value); }
            remove { RemovePreviewHandler(CompoundItemReplacePrimaryProductKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplaceSecondaryProduct(object sender, IProductModel e)
        {
            // Wraps the replacement product in a new ModelEventArgs<IProductModel> under
            // CompoundItemReplaceSecondaryProductKey.
            RaiseEvent(CompoundItemReplaceSecondaryProductKey, "CompoundItemReplaceSecondaryProduct", sender, new ModelEventArgs<IProductModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplaceSecondaryProduct(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload, going through RaiseRoutedEvent<IProductModel>.
            RaiseRoutedEvent<IProductModel>(CompoundItemReplaceSecondaryProductKey, "CompoundItemReplaceSecondaryProduct", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemReplaceSecondaryProduct(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemReplaceSecondaryProductKey, "CompoundItemReplaceSecondaryProduct", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<IProductModel>> CompoundItemReplaceSecondaryProduct
        {
            // Handlers for secondary replacement are keyed by
            // CompoundItemReplaceSecondaryProductKey.
            add { AddHandler(CompoundItemReplaceSecondaryProductKey, value); }
            remove { RemoveHandler(CompoundItemReplaceSecondaryProductKey, value); }
        }


        /// <summary>
        /// Preview registration under the secondary replacement key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductModel>> PreviewCompoundItemReplaceSecondaryProduct
        {
            add { AddPreviewHandler(CompoundItemReplaceSecondaryProductKey, value); }
            remove { RemovePreviewHandler(CompoundItemReplaceSecondaryProductKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierClick(object sender, ICompoundItemModifierModel e)
        {
            // ModifierClick, ModifierRemoveOne, SingularModifierClick, MouseHold and TouchHold all
            // wrap an ICompoundItemModifierModel. A handler written for one fits the delegate type
            // of the others, but it is invoked only for the key it was added under.
            RaiseEvent(CompoundItemModifierClickKey, "CompoundItemModifierClick", sender, new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierClick(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload, going through
            // RaiseRoutedEvent<ICompoundItemModifierModel>.
            RaiseRoutedEvent<ICompoundItemModifierModel>(CompoundItemModifierClickKey, "CompoundItemModifierClick", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierClick(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemModifierClickKey, "CompoundItemModifierClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemModifierClick
        {
            // Handlers for CompoundItemModifierClick are keyed by CompoundItemModifierClickKey.
            add { AddHandler(CompoundItemModifierClickKey, value); }
            remove { RemoveHandler(CompoundItemModifierClickKey, value); }
        }


        /// <summary>
        /// Preview registration for modifier clicks.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemModifierClick
        {
            add { AddPreviewHandler(CompoundItemModifierClickKey, value); }
            remove { RemovePreviewHandler(CompoundItemModifierClickKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierRemoveOne(object sender, ICompoundItemModifierModel e)
        {
            // Raises CompoundItemModifierRemoveOneKey with the modifier wrapped in a new
            // ModelEventArgs<ICompoundItemModifierModel>.
            RaiseEvent(CompoundItemModifierRemoveOneKey, "CompoundItemModifierRemoveOne", sender, new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierRemoveOne(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload with the modifier payload type as the type argument.
            RaiseRoutedEvent<ICompoundItemModifierModel>(CompoundItemModifierRemoveOneKey, "CompoundItemModifierRemoveOne", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemModifierRemoveOne(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemModifierRemoveOneKey, "CompoundItemModifierRemoveOne", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemModifierRemoveOne
        {
            // Handlers for CompoundItemModifierRemoveOne are keyed by
            // CompoundItemModifierRemoveOneKey.
            add { AddHandler(CompoundItemModifierRemoveOneKey, value); }
            remove { RemoveHandler(CompoundItemModifierRemoveOneKey, value); }
        }


        /// <summary>
        /// Preview registration sharing CompoundItemModifierRemoveOneKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemModifierRemoveOne
        {
            add { AddPreviewHandler(CompoundItemModifierRemoveOneKey, value); }
            remove { RemovePreviewHandler(CompoundItemModifierRemoveOneKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSingularModifierClick(object sender, ICompoundItemModifierModel e)
        {
            // Same payload type as OnCompoundItemModifierClick, but raised under
            // CompoundItemSingularModifierClickKey, so its subscribers are a separate set.
            RaiseEvent(CompoundItemSingularModifierClickKey, "CompoundItemSingularModifierClick", sender, new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSingularModifierClick(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload, going through
            // RaiseRoutedEvent<ICompoundItemModifierModel>.
            RaiseRoutedEvent<ICompoundItemModifierModel>(CompoundItemSingularModifierClickKey, "CompoundItemSingularModifierClick", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemSingularModifierClick(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemSingularModifierClickKey, "CompoundItemSingularModifierClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemSingularModifierClick
        {
            // Handlers for CompoundItemSingularModifierClick are keyed by
            // CompoundItemSingularModifierClickKey.
            add { AddHandler(CompoundItemSingularModifierClickKey, value); }
            remove { RemoveHandler(CompoundItemSingularModifierClickKey, value); }
        }


        /// <summary>
        /// Preview registration for singular modifier clicks.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemSingularModifierClick
        {
            add { AddPreviewHandler(CompoundItemSingularModifierClickKey, value); }
            remove { RemovePreviewHandler(CompoundItemSingularModifierClickKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemResetModifiers(object sender, ICompoundItemComponentEditModel e)
        {
            // The payload here is the component edit model, not a single modifier. Handlers
            // therefore receive ModelEventArgs<ICompoundItemComponentEditModel>.
            RaiseEvent(CompoundItemResetModifiersKey, "CompoundItemResetModifiers", sender, new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemResetModifiers(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload, with ICompoundItemComponentEditModel as the payload type.
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(CompoundItemResetModifiersKey, "CompoundItemResetModifiers", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemResetModifiers(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemResetModifiersKey, "CompoundItemResetModifiers", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemResetModifiers
        {
            // The handler type differs from the modifier events, matching the component edit
            // payload.
            add { AddHandler(CompoundItemResetModifiersKey, value); }
            remove { RemoveHandler(CompoundItemResetModifiersKey, value); }
        }


        /// <summary>
        /// Typed preview event for the reset, sharing CompoundItemResetModifiersKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemResetModifiers
        {
            add { AddPreviewHandler(CompoundItemResetModifiersKey, value); }
            remove { RemovePreviewHandler(CompoundItemResetModifiersKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemMouseHold(object sender, ICompoundItemModifierModel e)
        {
            // Mouse and touch holds use separate keys while carrying the same modifier payload, so
            // a subscriber that wants both must register with each.
            RaiseEvent(CompoundItemMouseHoldKey, "CompoundItemMouseHold", sender, new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemMouseHold(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload for mouse holds.
            RaiseRoutedEvent<ICompoundItemModifierModel>(CompoundItemMouseHoldKey, "CompoundItemMouseHold", sender, e);
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemMouseHold(object sender)
        {
            // Sender-only form, passing RoutedEventArgsEmpty.
            RaiseEvent(CompoundItemMouseHoldKey, "CompoundItemMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary> Событие. </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemMouseHold
        {
            // Handlers for CompoundItemMouseHold are keyed by CompoundItemMouseHoldKey.
            add { AddHandler(CompoundItemMouseHoldKey, value); }
            remove { RemoveHandler(CompoundItemMouseHoldKey, value); }
        }


        /// <summary>
        /// Preview registration for mouse holds.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemMouseHold
        {
            add { AddPreviewHandler(CompoundItemMouseHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemMouseHoldKey, value); }
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemTouchHold(object sender, ICompoundItemModifierModel e)
        {
            // Touch-hold raiser. It wraps the modifier in a new
            // ModelEventArgs<ICompoundItemModifierModel> under CompoundItemTouchHoldKey, which is
            // kept apart from the mouse-hold key.
            RaiseEvent(CompoundItemTouchHoldKey, "CompoundItemTouchHold", sender, new ModelEventArgs<ICompoundItemModifierModel>(e));
        }

        /// <summary> Метод, инициирующий событие. </summary>
        public static void OnCompoundItemTouchHold(object sender, RoutedEventArgs e)
        {
            // RoutedEventArgs overload for touch holds. It names ICompoundItemModifierModel as the
            // payload type for RaiseRoutedEvent.
            RaiseRoutedEvent<ICompoundItemModifierModel>(CompoundItemTouchHoldKey, "CompoundItemTouchHold", sender, e);
        }
    }
}
