using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MultiProps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuantityChanger;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Провайдер событий для MVC
    /// </summary>
    public static partial class Events
    {
        #region StringSearchSkipButtonClick

        /// <summary>
        /// Предварительное: Обработка клика по пропуску поиска строк
        /// </summary>
        internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchSkipButtonClick
        {
            // The preview accessors register on the same key as the public event, so one key holds
            // both the preview list and the main list. Adding and removing must use the same key,
            // or a handler can never be taken off.
            add => AddPreviewHandler( StringSearchSkipButtonClickKey, value );
            // Removal has to pass the same delegate instance that was added. A new lambda with the
            // same body is a different delegate and will not match.
            remove => RemovePreviewHandler( StringSearchSkipButtonClickKey, value );
        }

        #endregion

        #region MultiPropertyValueSelected

        /// <summary>
        /// Вызов события MultiPropertyValueSelected
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMultiPropertyValueSelected( object sender, ICustomerMultiPropertyValueEditModel e )
        {
            // The model is wrapped in a ModelEventArgs here, so subscribers get it through the
            // event arguments. The generic argument must match the type in the public event's
            // handler signature, which is ICustomerMultiPropertyValueEditModel.
            RaiseEvent<ICustomerMultiPropertyValueEditModel>( MultiPropertyValueSelectedKey, nameof( MultiPropertyValueSelected ), sender, new ModelEventArgs<ICustomerMultiPropertyValueEditModel>( e ) );
        }

        /// <summary>
        /// Вызов события MultiPropertyValueSelected
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMultiPropertyValueSelected( object sender, RoutedEventArgs e )
        {
            // This overload is for calls straight from a WPF handler. It forwards the
            // RoutedEventArgs unchanged to RaiseRoutedEvent, typed with the same model type as the
            // event, and does not build a ModelEventArgs itself.
            RaiseRoutedEvent<ICustomerMultiPropertyValueEditModel>( MultiPropertyValueSelectedKey, nameof( MultiPropertyValueSelected ), sender, e );
        }

        /// <summary>
        /// Вызов события MultiPropertyValueSelected
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnMultiPropertyValueSelected( object sender )
        {
            // This overload calls the non-generic RaiseEvent with RoutedEventArgsEmpty and no
            // model. Callers that need the model in the arguments must use the overload that takes
            // ICustomerMultiPropertyValueEditModel.
            RaiseEvent( MultiPropertyValueSelectedKey, nameof( MultiPropertyValueSelected ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие MultiPropertyValueSelected
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomerMultiPropertyValueEditModel>> MultiPropertyValueSelected
        {
            // The public event and its preview counterpart share MultiPropertyValueSelectedKey.
            // Giving this event a new key means changing all three raise overloads and both
            // accessor pairs together.
            add => AddHandler( MultiPropertyValueSelectedKey, value );
            remove => RemoveHandler( MultiPropertyValueSelectedKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка выбора значения кастомного списка.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomerMultiPropertyValueEditModel>> PreviewMultiPropertyValueSelected
        {
            // The preview event is internal, so only this assembly can subscribe ahead of the
            // public listeners. It uses the same handler type as the public event, so both lists
            // receive the same arguments.
            add => AddPreviewHandler( MultiPropertyValueSelectedKey, value );
            remove => RemovePreviewHandler( MultiPropertyValueSelectedKey, value );
        }

        #endregion

        #region MultiPropertyValueEdit


        /// <summary>
        /// Вызов события MultiPropertyValueEdit
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMultiPropertyValueEdit( object sender, ICustomerMultiPropertyValueEditModel e )
        {
            // nameof keeps the name string in step with the event member if it is renamed. The
            // key, not the name, is what the add and remove accessors use.
            RaiseEvent<ICustomerMultiPropertyValueEditModel>( MultiPropertyValueEditKey, nameof( MultiPropertyValueEdit ), sender, new ModelEventArgs<ICustomerMultiPropertyValueEditModel>( e ) );
        }

        /// <summary>
        /// Вызов события MultiPropertyValueEdit
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMultiPropertyValueEdit( object sender, RoutedEventArgs e )
        {
            // This forwards WPF RoutedEventArgs for an event whose subscribers expect
            // ModelEventArgs<ICustomerMultiPropertyValueEditModel>. The conversion is left to
            // RaiseRoutedEvent through its generic argument.
            RaiseRoutedEvent<ICustomerMultiPropertyValueEditModel>( MultiPropertyValueEditKey, nameof( MultiPropertyValueEdit ), sender, e );
        }

        /// <summary>
        /// Вызов события MultiPropertyValueEdit
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnMultiPropertyValueEdit( object sender )
        {
            // No model is passed. This overload uses the non-generic path with
            // RoutedEventArgsEmpty.
            RaiseEvent( MultiPropertyValueEditKey, nameof( MultiPropertyValueEdit ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие MultiPropertyValueEdit
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomerMultiPropertyValueEditModel>> MultiPropertyValueEdit
        {
            // Edit has its own key, separate from Selected, even though both carry
            // ICustomerMultiPropertyValueEditModel. Listeners for one do not receive the other.
            add => AddHandler( MultiPropertyValueEditKey, value );
            remove => RemoveHandler( MultiPropertyValueEditKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка редактирования кастомного списка.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomerMultiPropertyValueEditModel>> PreviewMultiPropertyValueEdit
        {
            // This preview event is registered under the edit key, matching the three
            // OnMultiPropertyValueEdit overloads.
            add => AddPreviewHandler( MultiPropertyValueEditKey, value );
            remove => RemovePreviewHandler( MultiPropertyValueEditKey, value );
        }

        #endregion

        #region MultiPropertyValueAdd


        /// <summary>
        /// Вызов события MultiPropertyValueAdd
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnMultiPropertyValueAdd( object sender, RoutedEventArgs e )
        {
            // Add carries no model. Its handlers take plain RoutedEventArgs, so the caller's
            // arguments go through unchanged on the non-generic path.
            RaiseEvent( MultiPropertyValueAddKey, nameof( MultiPropertyValueAdd ), sender, e );
        }

        /// <summary>
        /// Вызов события MultiPropertyValueAdd
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnMultiPropertyValueAdd( object sender )
        {
            // RoutedEventArgsEmpty stands in when there is no WPF event to forward. Handlers of
            // this event must accept it as their arguments.
            RaiseEvent( MultiPropertyValueAddKey, nameof( MultiPropertyValueAdd ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие MultiPropertyValueAdd
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MultiPropertyValueAdd
        {
            // The handler type is EventHandler<RoutedEventArgs>, unlike Selected and Edit, because
            // no model overload exists for Add.
            add => AddHandler( MultiPropertyValueAddKey, value );
            remove => RemoveHandler( MultiPropertyValueAddKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка добавления кастомного списка.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiPropertyValueAdd
        {
            // This preview event uses the same RoutedEventArgs handler type as the public
            // MultiPropertyValueAdd event.
            add => AddPreviewHandler( MultiPropertyValueAddKey, value );
            remove => RemovePreviewHandler( MultiPropertyValueAddKey, value );
        }

        #endregion

        #region QuantityChangerItemPlus

        /// <summary>
        /// Вызов события QuantityChangerItemPlus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemPlus( object sender, IQuantityChangerItemModel e )
        {
            // Plus, Minus and QuantityChange each have their own key, although all three carry
            // IQuantityChangerItemModel.
            RaiseEvent<IQuantityChangerItemModel>( QuantityChangerItemPlusKey, nameof( QuantityChangerItemPlus ), sender, new ModelEventArgs<IQuantityChangerItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemPlus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemPlus( object sender, RoutedEventArgs e )
        {
            // The generic argument must stay IQuantityChangerItemModel, the same type as in the
            // QuantityChangerItemPlus handler signature.
            RaiseRoutedEvent<IQuantityChangerItemModel>( QuantityChangerItemPlusKey, nameof( QuantityChangerItemPlus ), sender, e );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemPlus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnQuantityChangerItemPlus( object sender )
        {
            // The sender-only call supplies no item model.
            RaiseEvent( QuantityChangerItemPlusKey, nameof( QuantityChangerItemPlus ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие QuantityChangerItemPlus
        /// </summary>
        public static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> QuantityChangerItemPlus
        {
            // Subscribers receive ModelEventArgs<IQuantityChangerItemModel>. Changing this type
            // means changing the generic arguments of both raise overloads that use it.
            add => AddHandler( QuantityChangerItemPlusKey, value );
            remove => RemoveHandler( QuantityChangerItemPlusKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка плюса количества.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> PreviewQuantityChangerItemPlus
        {
            // This preview event is registered under QuantityChangerItemPlusKey, the same key as
            // the public event.
            add => AddPreviewHandler( QuantityChangerItemPlusKey, value );
            remove => RemovePreviewHandler( QuantityChangerItemPlusKey, value );
        }

        #endregion

        #region QuantityChangerItemMinus

        /// <summary>
        /// Вызов события QuantityChangerItemMinus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemMinus( object sender, IQuantityChangerItemModel e )
        {
            // Minus is raised on its own key, so Plus listeners are not called for it.
            RaiseEvent<IQuantityChangerItemModel>( QuantityChangerItemMinusKey, nameof( QuantityChangerItemMinus ), sender, new ModelEventArgs<IQuantityChangerItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemMinus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemMinus( object sender, RoutedEventArgs e )
        {
            // The routed form is typed with IQuantityChangerItemModel, matching the Minus event's
            // handler.
            RaiseRoutedEvent<IQuantityChangerItemModel>( QuantityChangerItemMinusKey, nameof( QuantityChangerItemMinus ), sender, e );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemMinus
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnQuantityChangerItemMinus( object sender )
        {
            // No item model is passed on this path.
            RaiseEvent( QuantityChangerItemMinusKey, nameof( QuantityChangerItemMinus ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие QuantityChangerItemMinus
        /// </summary>
        public static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> QuantityChangerItemMinus
        {
            // This shares QuantityChangerItemMinusKey with the preview accessor below.
            add => AddHandler( QuantityChangerItemMinusKey, value );
            remove => RemoveHandler( QuantityChangerItemMinusKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка минуса количества.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> PreviewQuantityChangerItemMinus
        {
            // Preview and public Minus handlers use the same key.
            add => AddPreviewHandler( QuantityChangerItemMinusKey, value );
            remove => RemovePreviewHandler( QuantityChangerItemMinusKey, value );
        }

        #endregion

        #region QuantityChangerItemQuantityChange

        /// <summary>
        /// Вызов события QuantityChangerItemQuantityChange
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemQuantityChange( object sender, IQuantityChangerItemModel e )
        {
            // QuantityChange is separate from the Plus and Minus events. A listener interested in
            // every quantity change must subscribe to all three.
            RaiseEvent<IQuantityChangerItemModel>( QuantityChangerItemQuantityChangeKey, nameof( QuantityChangerItemQuantityChange ), sender, new ModelEventArgs<IQuantityChangerItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemQuantityChange
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerItemQuantityChange( object sender, RoutedEventArgs e )
        {
            // The generic argument matches the item model type used by this event.
            RaiseRoutedEvent<IQuantityChangerItemModel>( QuantityChangerItemQuantityChangeKey, nameof( QuantityChangerItemQuantityChange ), sender, e );
        }

        /// <summary>
        /// Вызов события QuantityChangerItemQuantityChange
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnQuantityChangerItemQuantityChange( object sender )
        {
            // The sender-only overload raises the event with RoutedEventArgsEmpty.
            RaiseEvent( QuantityChangerItemQuantityChangeKey, nameof( QuantityChangerItemQuantityChange ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие QuantityChangerItemQuantityChange
        /// </summary>
        public static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> QuantityChangerItemQuantityChange
        {
            // This uses the same key as PreviewQuantityChangerItemQuantityChange.
            add => AddHandler( QuantityChangerItemQuantityChangeKey, value );
            remove => RemoveHandler( QuantityChangerItemQuantityChangeKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка изменения количества.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IQuantityChangerItemModel>> PreviewQuantityChangerItemQuantityChange
        {
            // Preview handlers are registered under the QuantityChange key.
            add => AddPreviewHandler( QuantityChangerItemQuantityChangeKey, value );
            remove => RemovePreviewHandler( QuantityChangerItemQuantityChangeKey, value );
        }

        #endregion

        #region QuantityChangerClear

        /// <summary>
        /// Вызов события QuantityChangerClear
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerClear( object sender, IQuantityChangerModel e )
        {
            // Clear carries the whole IQuantityChangerModel rather than one item model, so its
            // handlers use a different argument type from Plus, Minus and QuantityChange.
            RaiseEvent<IQuantityChangerModel>( QuantityChangerClearKey, nameof( QuantityChangerClear ), sender, new ModelEventArgs<IQuantityChangerModel>( e ) );
        }

        /// <summary>
        /// Вызов события QuantityChangerClear
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnQuantityChangerClear( object sender, RoutedEventArgs e )
        {
            // The generic argument is IQuantityChangerModel here, not the item model, to match the
            // Clear handler type.
            RaiseRoutedEvent<IQuantityChangerModel>( QuantityChangerClearKey, nameof( QuantityChangerClear ), sender, e );
        }

        /// <summary>
        /// Вызов события QuantityChangerClear
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnQuantityChangerClear( object sender )
        {
            // No model is passed on this path.
            RaiseEvent( QuantityChangerClearKey, nameof( QuantityChangerClear ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие QuantityChangerClear
        /// </summary>
        public static event EventHandler<ModelEventArgs<IQuantityChangerModel>> QuantityChangerClear
        {
            // The handler type must stay ModelEventArgs<IQuantityChangerModel>, consistent with
            // the raise overloads above.
            add => AddHandler( QuantityChangerClearKey, value );
            remove => RemoveHandler( QuantityChangerClearKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка очистки значения.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IQuantityChangerModel>> PreviewQuantityChangerClear
        {
            // The preview event shares QuantityChangerClearKey with the public event.
            add => AddPreviewHandler( QuantityChangerClearKey, value );
            remove => RemovePreviewHandler( QuantityChangerClearKey, value );
        }

        #endregion

        #region DeleteDiscountClick

        /// <summary>
        /// Вызов события DeleteDiscountClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnDeleteDiscountClick( object sender, RoutedEventArgs e )
        {
            // DeleteDiscountClick has no model overload. The routed arguments are forwarded as
            // received.
            RaiseEvent( DeleteDiscountClickKey, nameof( DeleteDiscountClick ), sender, e );
        }

        /// <summary>
        /// Вызов события DeleteDiscountClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnDeleteDiscountClick( object sender )
        {
            // RoutedEventArgsEmpty is used when the call does not come from a WPF event.
            RaiseEvent( DeleteDiscountClickKey, nameof( DeleteDiscountClick ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие DeleteDiscountClick
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeleteDiscountClick
        {
            // Handlers take plain RoutedEventArgs for this event.
            add => AddHandler( DeleteDiscountClickKey, value );
            remove => RemoveHandler( DeleteDiscountClickKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка удаления скидки.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeleteDiscountClick
        {
            // This preview event is registered on the same key as DeleteDiscountClick.
            add => AddPreviewHandler( DeleteDiscountClickKey, value );
            remove => RemovePreviewHandler( DeleteDiscountClickKey, value );
        }

        #endregion

        #region AvailableDiscountItemClick

        /// <summary>
        /// Вызов события AvailableDiscountItemClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnAvailableDiscountItemClick( object sender, IDiscountItemModel e )
        {
            // The discount item is wrapped in a ModelEventArgs for subscribers.
            RaiseEvent<IDiscountItemModel>( AvailableDiscountItemClickKey, nameof( AvailableDiscountItemClick ), sender, new ModelEventArgs<IDiscountItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события AvailableDiscountItemClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnAvailableDiscountItemClick( object sender, RoutedEventArgs e )
        {
            // The routed form is typed with IDiscountItemModel, matching the event signature.
            RaiseRoutedEvent<IDiscountItemModel>( AvailableDiscountItemClickKey, nameof( AvailableDiscountItemClick ), sender, e );
        }

        /// <summary>
        /// Вызов события AvailableDiscountItemClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnAvailableDiscountItemClick( object sender )
        {
            // No discount item is supplied on this path.
            RaiseEvent( AvailableDiscountItemClickKey, nameof( AvailableDiscountItemClick ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие AvailableDiscountItemClick
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDiscountItemModel>> AvailableDiscountItemClick
        {
            // This event shares AvailableDiscountItemClickKey with its preview counterpart.
            add => AddHandler( AvailableDiscountItemClickKey, value );
            remove => RemoveHandler( AvailableDiscountItemClickKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка клика доступной скидки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDiscountItemModel>> PreviewAvailableDiscountItemClick
        {
            // Preview handlers are registered under the available-discount key.
            add => AddPreviewHandler( AvailableDiscountItemClickKey, value );
            remove => RemovePreviewHandler( AvailableDiscountItemClickKey, value );
        }

        #endregion

        #region PriceCategoryClick

        /// <summary>
        /// Вызов события PriceCategoryClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnPriceCategoryClick( object sender, IPriceCategoryItemModel e )
        {
            // The price category item travels inside a ModelEventArgs.
            RaiseEvent<IPriceCategoryItemModel>( PriceCategoryClickKey, nameof( PriceCategoryClick ), sender, new ModelEventArgs<IPriceCategoryItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события PriceCategoryClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnPriceCategoryClick( object sender, RoutedEventArgs e )
        {
            // The generic argument matches IPriceCategoryItemModel in the event signature.
            RaiseRoutedEvent<IPriceCategoryItemModel>( PriceCategoryClickKey, nameof( PriceCategoryClick ), sender, e );
        }

        /// <summary>
        /// Вызов события PriceCategoryClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnPriceCategoryClick( object sender )
        {
            // No category item is passed here.
            RaiseEvent( PriceCategoryClickKey, nameof( PriceCategoryClick ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие PriceCategoryClick
        /// </summary>
        public static event EventHandler<ModelEventArgs<IPriceCategoryItemModel>> PriceCategoryClick
        {
            // This uses the same key as PreviewPriceCategoryClick.
            add => AddHandler( PriceCategoryClickKey, value );
            remove => RemoveHandler( PriceCategoryClickKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка клика по категории цен.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IPriceCategoryItemModel>> PreviewPriceCategoryClick
        {
            // Preview handlers are registered under PriceCategoryClickKey.
            add => AddPreviewHandler( PriceCategoryClickKey, value );
            remove => RemovePreviewHandler( PriceCategoryClickKey, value );
        }

        #endregion

        #region ManualConditionClick

        /// <summary>
        /// Вызов события ManualConditionClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnManualConditionClick( object sender, IManualConditionItemModel e )
        {
            // The manual condition item is wrapped for subscribers.
            RaiseEvent<IManualConditionItemModel>( ManualConditionClickKey, nameof( ManualConditionClick ), sender, new ModelEventArgs<IManualConditionItemModel>( e ) );
        }

        /// <summary>
        /// Вызов события ManualConditionClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnManualConditionClick( object sender, RoutedEventArgs e )
        {
            // The routed form is typed with IManualConditionItemModel.
            RaiseRoutedEvent<IManualConditionItemModel>( ManualConditionClickKey, nameof( ManualConditionClick ), sender, e );
        }

        /// <summary>
        /// Вызов события ManualConditionClick
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnManualConditionClick( object sender )
        {
            // No condition item is passed on this path.
            RaiseEvent( ManualConditionClickKey, nameof( ManualConditionClick ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие ManualConditionClick
        /// </summary>
        public static event EventHandler<ModelEventArgs<IManualConditionItemModel>> ManualConditionClick
        {
            // This shares ManualConditionClickKey with the preview accessor.
            add => AddHandler( ManualConditionClickKey, value );
            remove => RemoveHandler( ManualConditionClickKey, value );
        }

        /// <summary>
        /// Предварительное событие: Обработка клика по доп. условию.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IManualConditionItemModel>> PreviewManualConditionClick
        {
            // Preview handlers are registered under the manual condition key.
            add => AddPreviewHandler( ManualConditionClickKey, value );
            remove => RemovePreviewHandler( ManualConditionClickKey, value );
        }

        #endregion

        #region PriceListDocumentChooserOk


        /// <summary>
        /// Вызов события PriceListDocumentChooserOk
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnPriceListDocumentChooserOk( object sender, RoutedEventArgs e )
        {
            // The chooser's confirm event carries no model. The routed arguments pass through
            // unchanged.
            RaiseEvent( PriceListDocumentChooserOkKey, nameof( PriceListDocumentChooserOk ), sender, e );
        }

        /// <summary>
        /// Вызов события PriceListDocumentChooserOk
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnPriceListDocumentChooserOk( object sender )
        {
            // RoutedEventArgsEmpty is used when the call does not come from a WPF event.
            RaiseEvent( PriceListDocumentChooserOkKey, nameof( PriceListDocumentChooserOk ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Событие PriceListDocumentChooserOk
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PriceListDocumentChooserOk
        {
            // Handlers take plain RoutedEventArgs.
            add => AddHandler( PriceListDocumentChooserOkKey, value );
            remove => RemoveHandler( PriceListDocumentChooserOkKey, value );
        }

        /// <summary>
        /// Предварительное событие: обработка окончания выбора в селекторе документа прайс-листа
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPriceListDocumentChooserOk
        {
            // This preview event is registered on PriceListDocumentChooserOkKey.
            add => AddPreviewHandler( PriceListDocumentChooserOkKey, value );
            remove => RemovePreviewHandler( PriceListDocumentChooserOkKey, value );
        }

        #endregion

        #region Мастер настроек

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSettingsWizardNextStep( object sender, RoutedEventArgs e )
        {
            // The general wizard's Next and Previous events take plain RoutedEventArgs and are
            // separate from the custom report wizard events below.
            RaiseEvent( SettingsWizardNextStepKey, nameof( SettingsWizardNextStep ), sender, e );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnSettingsWizardNextStep( object sender )
        {
            // There is no model on this path.
            RaiseEvent( SettingsWizardNextStepKey, nameof( SettingsWizardNextStep ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SettingsWizardNextStep
        {
            // This uses the same key as PreviewSettingsWizardNextStep.
            add => AddHandler( SettingsWizardNextStepKey, value );
            remove => RemoveHandler( SettingsWizardNextStepKey, value );
        }

        /// <summary>
        /// Предварительное событие: обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSettingsWizardNextStep
        {
            // Preview handlers are registered under the Next key.
            add => AddPreviewHandler( SettingsWizardNextStepKey, value );
            remove => RemovePreviewHandler( SettingsWizardNextStepKey, value );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnSettingsWizardPreviousStep( object sender, RoutedEventArgs e )
        {
            // Previous has its own key, so Next listeners are not called for it.
            RaiseEvent( SettingsWizardPreviousStepKey, nameof( SettingsWizardPreviousStep ), sender, e );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnSettingsWizardPreviousStep( object sender )
        {
            // RoutedEventArgsEmpty is used here.
            RaiseEvent( SettingsWizardPreviousStepKey, nameof( SettingsWizardPreviousStep ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SettingsWizardPreviousStep
        {
            // This shares SettingsWizardPreviousStepKey with the preview accessor.
            add => AddHandler( SettingsWizardPreviousStepKey, value );
            remove => RemoveHandler( SettingsWizardPreviousStepKey, value );
        }

        /// <summary>
        /// Предварительное событие: обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSettingsWizardPreviousStep
        {
            // Preview handlers are registered under the Previous key.
            add => AddPreviewHandler( SettingsWizardPreviousStepKey, value );
            remove => RemovePreviewHandler( SettingsWizardPreviousStepKey, value );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCustomReportSettingsWizardNextStep( object sender, ICustomReportSettingsWizardModel e )
        {
            // The custom report wizard's Next event carries ICustomReportSettingsWizardModel,
            // unlike the general wizard's Next event.
            RaiseEvent<ICustomReportSettingsWizardModel>( CustomReportSettingsWizardNextStepKey, nameof( CustomReportSettingsWizardNextStep ), sender, new ModelEventArgs<ICustomReportSettingsWizardModel>( e ) );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCustomReportSettingsWizardNextStep( object sender, RoutedEventArgs e )
        {
            // The routed form is typed with ICustomReportSettingsWizardModel.
            RaiseRoutedEvent<ICustomReportSettingsWizardModel>( CustomReportSettingsWizardNextStepKey, nameof( CustomReportSettingsWizardNextStep ), sender, e );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnCustomReportSettingsWizardNextStep( object sender )
        {
            // No wizard model is passed on this path.
            RaiseEvent( CustomReportSettingsWizardNextStepKey, nameof( CustomReportSettingsWizardNextStep ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> CustomReportSettingsWizardNextStep
        {
            // This uses the same key as the preview accessor below.
            add => AddHandler( CustomReportSettingsWizardNextStepKey, value );
            remove => RemoveHandler( CustomReportSettingsWizardNextStepKey, value );
        }

        /// <summary>
        /// Предварительное событие: обработка перехода к следующему шагу в мастере настроек
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> PreviewCustomReportSettingsWizardNextStep
        {
            // Preview handlers are registered under CustomReportSettingsWizardNextStepKey.
            add => AddPreviewHandler( CustomReportSettingsWizardNextStepKey, value );
            remove => RemovePreviewHandler( CustomReportSettingsWizardNextStepKey, value );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCustomReportSettingsWizardPreviousStep( object sender, ICustomReportSettingsWizardModel e )
        {
            // Previous has its own key, separate from Next.
            RaiseEvent<ICustomReportSettingsWizardModel>( CustomReportSettingsWizardPreviousStepKey, nameof( CustomReportSettingsWizardPreviousStep ), sender, new ModelEventArgs<ICustomReportSettingsWizardModel>( e ) );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCustomReportSettingsWizardPreviousStep( object sender, RoutedEventArgs e )
        {
            // The routed form is typed with the wizard model.
            RaiseRoutedEvent<ICustomReportSettingsWizardModel>( CustomReportSettingsWizardPreviousStepKey, nameof( CustomReportSettingsWizardPreviousStep ), sender, e );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        public static void OnCustomReportSettingsWizardPreviousStep( object sender )
        {
            // No wizard model is passed here.
            RaiseEvent( CustomReportSettingsWizardPreviousStepKey, nameof( CustomReportSettingsWizardPreviousStep ), sender, RoutedEventArgsEmpty );
        }

        /// <summary>
        /// Обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> CustomReportSettingsWizardPreviousStep
        {
            // This shares its key with PreviewCustomReportSettingsWizardPreviousStep.
            add => AddHandler( CustomReportSettingsWizardPreviousStepKey, value );
            remove => RemoveHandler( CustomReportSettingsWizardPreviousStepKey, value );
        }

        /// <summary>
        /// Предварительное событие: обработка перехода к предыдущему шагу в мастере настроек
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> PreviewCustomReportSettingsWizardPreviousStep
        {
            // Preview handlers are registered under the Previous key.
            add => AddPreviewHandler( CustomReportSettingsWizardPreviousStepKey, value );
            remove => RemovePreviewHandler( CustomReportSettingsWizardPreviousStepKey, value );
        }

        /// <summary>
        /// Обработка завершения мастера настроек
        /// </summary>
        /// <param name="sender">Инициатор</param>
        /// <param name="e">Аргументы события</param>
        public static void OnCustomReportSettingsWizardComplete( object sender, ICustomReportSettingsWizardModel e )
        {
            // Completion is raised only with a wizard model. There is no routed or sender-only
            // overload for it.
            RaiseEvent<ICustomReportSettingsWizardModel>( CustomReportSettingsWizardCompleteKey, nameof( CustomReportSettingsWizardComplete ), sender, new ModelEventArgs<ICustomReportSettingsWizardModel>( e ) );
        }
        #endregion
    }
}
