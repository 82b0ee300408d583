using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Вспомогательный класс для конструирования событий.
    /// </summary>
    public static partial class Events
    {
        #region ReplenishBraratroNetCard

        /// <summary>
        /// Инициирует событие ReplenishBraratroNetCard.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnReplenishBraratroNetCard(object sender)
        {
            // This event has no overload that takes arguments, so every raise carries
            // RoutedEventArgsEmpty and handlers get no payload beyond the sender.
            RaiseEvent(ReplenishBraratroNetCardKey, "ReplenishBraratroNetCard", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит когда пользователь кликает по кнопке "пополнить карту"
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReplenishBraratroNetCard
        {
            // Add and remove must pass the same key. Otherwise removal would target a different
            // list and the handler would stay subscribed. Handlers on this static class stay
            // reachable until they are removed, so subscribers should unsubscribe with the same
            // delegate they added.
            add { AddHandler(ReplenishBraratroNetCardKey, value); }
            remove { RemoveHandler(ReplenishBraratroNetCardKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїРѕР»СЊР·РѕРІР°С‚РµР»СЊ РєР»РёРєР°РµС‚ РїРѕ РєРЅРѕРїРєРµ "РїРѕРїРѕР»РЅРёС‚СЊ РєР°СЂС‚Сѓ"
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReplenishBraratroNetCard
        {
            // The preview accessors share ReplenishBraratroNetCardKey with the public event.
            // Renaming or splitting the key has to change both pairs together.
            add { AddPreviewHandler(ReplenishBraratroNetCardKey, value); }
            remove { RemovePreviewHandler(ReplenishBraratroNetCardKey, value); }
        }

        #endregion

        #region BraratroNetCardViewOk

        /// <summary>
        /// Инициирует событие BraratroNetCardViewOk.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroNetCardViewOk(object sender, RoutedEventArgs e)
        {
            // The key and the string name are passed together in every raise overload. Both
            // overloads of an event must use the same pair so subscribers see one event whichever
            // overload is called.
            RaiseEvent(BraratroNetCardViewOkKey, "BraratroNetCardViewOk", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroNetCardViewOk.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroNetCardViewOk(object sender)
        {
            // With no arguments, RoutedEventArgsEmpty stands in for the args. Handlers needing
            // data read it from the sender or, as the summary states, from TabItem.DataContext.
            RaiseEvent(BraratroNetCardViewOkKey, "BraratroNetCardViewOk", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит при просмотре баланса Braratro-карты для гостя. Подразумевается, что braratroCard загружен в TabItem.DataContext.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroNetCardViewOk
        {
            // The same key as the raise calls above, so handlers added here receive both raise
            // overloads.
            add { AddHandler(BraratroNetCardViewOkKey, value);  }
            remove { RemoveHandler(BraratroNetCardViewOkKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїСЂРё просмотре баланса Braratro-карты для гостя. Подразумевается, что braratroCard загружен в TabItem.DataContext.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroNetCardViewOk
        {
            // The preview pair reuses BraratroNetCardViewOkKey, keeping preview and normal
            // subscribers on one event.
            add { AddPreviewHandler(BraratroNetCardViewOkKey, value); }
            remove { RemovePreviewHandler(BraratroNetCardViewOkKey, value); }
        }

        #endregion

        #region WalletItemChoose

        /// <summary>
        /// Инициирует событие WalletItemChoose.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnWalletItemChoose(object sender, RoutedEventArgs e)
        {
            // The args given by the caller are passed through unchanged, together with the key and
            // the name of this event.
            RaiseEvent(WalletItemChooseKey, "WalletItemChoose", sender, e);
        }

        /// <summary>
        /// Инициирует событие WalletItemChoose.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnWalletItemChoose(object sender)
        {
            // Without arguments the shared RoutedEventArgsEmpty is used. Per the summary, the
            // chosen wallet is expected in TabItem.DataContext, not in the args.
            RaiseEvent(WalletItemChooseKey, "WalletItemChoose", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит когда пользователь кликает по балансу на ТМ карте, подразумевается что в TabItem.DataContext зашит BrarovoWallet.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> WalletItemChoose
        {
            // The key must match the one used in both raise overloads for WalletItemChoose.
            add { AddHandler(WalletItemChooseKey, value); }
            remove { RemoveHandler(WalletItemChooseKey, value); }
        }

        /// <summary>
        /// Происходит перед WalletItemChoose
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewWalletItemChoose
        {
            // Preview subscriptions use WalletItemChooseKey as well, so they belong to the same
            // event as the public accessors.
            add { AddPreviewHandler(WalletItemChooseKey, value); }
            remove { RemovePreviewHandler(WalletItemChooseKey, value); }
        }

        #endregion

        #region BraratroCardViewOk

        /// <summary>
        /// Инициирует событие BraratroCardViewOk.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroCardViewOk(object sender, RoutedEventArgs e)
        {
            // BraratroCardViewOk has its own key, separate from BraratroNetCardViewOk, so
            // subscribers of one are not called for the other.
            RaiseEvent(BraratroCardViewOkKey, "BraratroCardViewOk", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroCardViewOk.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroCardViewOk(object sender)
        {
            // The no-argument form sends RoutedEventArgsEmpty. The card data is expected in
            // TabItem.DataContext, per the summary.
            RaiseEvent(BraratroCardViewOkKey, "BraratroCardViewOk", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит при просмотре баланса Braratro-карты. Подразумевается, что braratroCard загружен в TabItem.DataContext.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCardViewOk
        {
            // Add and remove use the same key so a handler can be detached exactly as it was
            // attached.
            add { AddHandler(BraratroCardViewOkKey, value); }
            remove { RemoveHandler(BraratroCardViewOkKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїСЂРё просмотре баланса Braratro-карты. Подразумевается, что braratroCard загружен в TabItem.DataContext.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCardViewOk
        {
            // Internal preview subscription, keyed the same as the public event.
            add { AddPreviewHandler(BraratroCardViewOkKey, value); }
            remove { RemovePreviewHandler(BraratroCardViewOkKey, value); }
        }

        #endregion

        #region BraratroNetWizardForward

        /// <summary>
        /// Инициирует событие BraratroNetWizardForward.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroNetWizardForward(object sender, RoutedEventArgs e)
        {
            // Each wizard button, Forward, Back, Cancel and SetExactSum, has its own key and name,
            // so a handler for one button is not called for another.
            RaiseEvent(BraratroNetWizardForwardKey, "BraratroNetWizardForward", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroNetWizardForward.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroNetWizardForward(object sender)
        {
            // The no-argument overload carries no payload, only the sender.
            RaiseEvent(BraratroNetWizardForwardKey, "BraratroNetWizardForward", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит при нажатии на кнопку Далее в Wizard.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroNetWizardForward
        {
            // Same key as both raise overloads above.
            add { AddHandler(BraratroNetWizardForwardKey, value); }
            remove { RemoveHandler(BraratroNetWizardForwardKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїСЂРё нажатии на кнопку Далее в Wizard.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroNetWizardForward
        {
            // Preview accessors share BraratroNetWizardForwardKey with the public event.
            add { AddPreviewHandler(BraratroNetWizardForwardKey, value); }
            remove { RemovePreviewHandler(BraratroNetWizardForwardKey, value); }
        }

        #endregion

        #region BraratroNetWizardBack

        /// <summary>
        /// Инициирует событие BraratroNetWizardBack.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroNetWizardBack(object sender, RoutedEventArgs e)
        {
            // Back uses its own key, separate from Forward, so handlers tell the two apart by
            // subscription rather than by inspecting args.
            RaiseEvent(BraratroNetWizardBackKey, "BraratroNetWizardBack", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroNetWizardBack.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroNetWizardBack(object sender)
        {
            // RoutedEventArgsEmpty is used when the caller has no args.
            RaiseEvent(BraratroNetWizardBackKey, "BraratroNetWizardBack", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит при нажатии на кнопку Назад в Wizard.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroNetWizardBack
        {
            // Add and remove must keep the same key.
            add { AddHandler(BraratroNetWizardBackKey, value); }
            remove { RemoveHandler(BraratroNetWizardBackKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїСЂРё нажатии на кнопку Назад в Wizard.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroNetWizardBack
        {
            // Internal preview stage for the same key.
            add { AddPreviewHandler(BraratroNetWizardBackKey, value); }
            remove { RemovePreviewHandler(BraratroNetWizardBackKey, value); }
        }

        #endregion

        #region BraratroNetWizardCancel

        /// <summary>
        /// Инициирует событие BraratroNetWizardCancel.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroNetWizardCancel(object sender, RoutedEventArgs e)
        {
            // Cancel is keyed separately from Forward and Back.
            RaiseEvent(BraratroNetWizardCancelKey, "BraratroNetWizardCancel", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroNetWizardCancel.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroNetWizardCancel(object sender)
        {
            // The no-argument form passes RoutedEventArgsEmpty.
            RaiseEvent(BraratroNetWizardCancelKey, "BraratroNetWizardCancel", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Происходит при нажатии на кнопку Отмена в Wizard.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroNetWizardCancel
        {
            // Handlers attach and detach on BraratroNetWizardCancelKey.
            add { AddHandler(BraratroNetWizardCancelKey, value); }
            remove { RemoveHandler(BraratroNetWizardCancelKey, value); }
        }
        /// <summary>
        /// Происходит перед РЏ РїСЂРё нажатии на кнопку Отмена в Wizard.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroNetWizardCancel
        {
            // The preview pair shares the Cancel key.
            add { AddPreviewHandler(BraratroNetWizardCancelKey, value); }
            remove { RemovePreviewHandler(BraratroNetWizardCancelKey, value); }
        }

        #endregion

        #region BraratroNetWizardSetExactSum

        /// <summary>
        /// Инициирует событие BraratroNetWizardSetExactSum.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnBraratroNetWizardSetExactSum(object sender, RoutedEventArgs e)
        {
            // The caller's args are passed through unchanged.
            RaiseEvent(BraratroNetWizardSetExactSumKey, "BraratroNetWizardSetExactSum", sender, e);
        }
        /// <summary>
        /// Инициирует событие BraratroNetWizardSetExactSum.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnBraratroNetWizardSetExactSum(object sender)
        {
            // With no args, RoutedEventArgsEmpty is sent.
            RaiseEvent(BraratroNetWizardSetExactSumKey, "BraratroNetWizardSetExactSum", sender, RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Raised by both OnBraratroNetWizardSetExactSum overloads above, with plain
        /// RoutedEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroNetWizardSetExactSum
        {
            // Same key as the raise calls for this event.
            add { AddHandler(BraratroNetWizardSetExactSumKey, value); }
            remove { RemoveHandler(BraratroNetWizardSetExactSumKey, value); }
        }
        /// <summary>
        /// The internal preview stage for BraratroNetWizardSetExactSumKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroNetWizardSetExactSum
        {
            // Must stay on the same key as the public accessors.
            add { AddPreviewHandler(BraratroNetWizardSetExactSumKey, value); }
            remove { RemovePreviewHandler(BraratroNetWizardSetExactSumKey, value); }
        }

        #endregion

        #region EarlyProcessingAmountSetValue

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountSetValue.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountSetValue(object sender, IKitchenProductActionModel e)
        {
            // The model overload wraps the kitchen model in a new ModelEventArgs of
            // IKitchenProductActionModel, so subscribers read the product from the args instead of
            // from the sender. The generic RaiseEvent keeps the args typed, matching the handler
            // type of the public event below.
            RaiseEvent<IKitchenProductActionModel>(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountSetValue.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountSetValue(object sender, RoutedEventArgs e)
        {
            // When the caller already has a RoutedEventArgs, it goes through RaiseRoutedEvent
            // instead of RaiseEvent, still keyed and named like the model overload. Both overloads
            // must keep the same key and name, or one subscriber list would miss events from the
            // other path.
            RaiseRoutedEvent<IKitchenProductActionModel>(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, e);
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountSetValue.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnEarlyProcessingAmountSetValue(object sender)
        {
            // The no-argument overload goes through the non-generic RaiseEvent with
            // RoutedEventArgsEmpty, so no kitchen model travels with it. Subscribers that expect a
            // model in the args get one only from the model overload above.
            RaiseEvent(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> EarlyProcessingAmountSetValue
        {
            // The public event is typed on ModelEventArgs of IKitchenProductActionModel, while
            // raising can use three different argument shapes. Any change to the handler type has
            // to stay in step with the generic RaiseEvent call above.
            add { AddHandler(EarlyProcessingAmountSetValueKey, value); }
            remove { RemoveHandler(EarlyProcessingAmountSetValueKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewEarlyProcessingAmountSetValue
        {
            // The preview subscription uses the same key as the public event, so preview handlers
            // and normal handlers are tied to one event. Being internal, only this assembly can
            // subscribe to the preview stage.
            add { AddPreviewHandler(EarlyProcessingAmountSetValueKey, value); }
            remove { RemovePreviewHandler(EarlyProcessingAmountSetValueKey, value); }
        }

        #endregion

        #region EarlyProcessingAmountPlusOne

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountPlusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountPlusOne(object sender, IKitchenProductActionModel e)
        {
            // The model overload wraps the model in ModelEventArgs, so handlers read the product
            // from the args.
            RaiseEvent<IKitchenProductActionModel>(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountPlusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountPlusOne(object sender, RoutedEventArgs e)
        {
            // Args the caller already holds go through RaiseRoutedEvent with the same key and
            // name.
            RaiseRoutedEvent<IKitchenProductActionModel>(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, e);
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountPlusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnEarlyProcessingAmountPlusOne(object sender)
        {
            // This form carries no kitchen model.
            RaiseEvent(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> EarlyProcessingAmountPlusOne
        {
            // The handler type is ModelEventArgs of IKitchenProductActionModel, matching the model
            // overload.
            add { AddHandler(EarlyProcessingAmountPlusOneKey, value); }
            remove { RemoveHandler(EarlyProcessingAmountPlusOneKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewEarlyProcessingAmountPlusOne
        {
            // Preview subscribers share EarlyProcessingAmountPlusOneKey.
            add { AddPreviewHandler(EarlyProcessingAmountPlusOneKey, value); }
            remove { RemovePreviewHandler(EarlyProcessingAmountPlusOneKey, value); }
        }

        #endregion

        #region EarlyProcessingAmountMinusOne

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountMinusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountMinusOne(object sender, IKitchenProductActionModel e)
        {
            // PlusOne and MinusOne have separate keys, so a handler learns the direction from
            // which event it subscribed to.
            RaiseEvent<IKitchenProductActionModel>(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountMinusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnEarlyProcessingAmountMinusOne(object sender, RoutedEventArgs e)
        {
            // Pass-through of existing RoutedEventArgs via RaiseRoutedEvent.
            RaiseRoutedEvent<IKitchenProductActionModel>(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, e);
        }

        /// <summary>
        /// Инициирует событие EarlyProcessingAmountMinusOne.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnEarlyProcessingAmountMinusOne(object sender)
        {
            // No model travels with this overload.
            RaiseEvent(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> EarlyProcessingAmountMinusOne
        {
            // Add and remove must keep the same key.
            add { AddHandler(EarlyProcessingAmountMinusOneKey, value); }
            remove { RemoveHandler(EarlyProcessingAmountMinusOneKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewEarlyProcessingAmountMinusOne
        {
            // Internal preview stage on the same key.
            add { AddPreviewHandler(EarlyProcessingAmountMinusOneKey, value); }
            remove { RemovePreviewHandler(EarlyProcessingAmountMinusOneKey, value); }
        }

        #endregion

        #region SaveKitchenProductIdleStatus

        /// <summary>
        /// Инициирует событие SaveKitchenProductIdleStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductIdleStatus(object sender, IKitchenProductActionModel e)
        {
            // Each kitchen status, Idle, Processing1 to Processing4, Processed and Served, has its
            // own key and name. The status a handler deals with is fixed by the event it
            // subscribed to, not by the args.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductIdleStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductIdleStatus(object sender, RoutedEventArgs e)
        {
            // Existing args are forwarded through RaiseRoutedEvent on this status key.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductIdleStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductIdleStatus(object sender)
        {
            // The no-argument form sends RoutedEventArgsEmpty without a model.
            RaiseEvent(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductIdleStatus
        {
            // Same key as all three raise overloads for this status.
            add { AddHandler(SaveKitchenProductIdleStatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductIdleStatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductIdleStatus
        {
            // Preview subscriptions share the Idle status key.
            add { AddPreviewHandler(SaveKitchenProductIdleStatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductIdleStatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductProcessing1Status

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing1Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing1Status(object sender, IKitchenProductActionModel e)
        {
            // The model is wrapped in ModelEventArgs before raising, as for the other statuses.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing1Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing1Status(object sender, RoutedEventArgs e)
        {
            // Forwarded args go through RaiseRoutedEvent.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing1Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductProcessing1Status(object sender)
        {
            // No model in this form.
            RaiseEvent(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing1Status
        {
            // Key shared with the raise overloads above.
            add { AddHandler(SaveKitchenProductProcessing1StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing1StatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing1Status
        {
            // The preview pair for the Processing1 key.
            add { AddPreviewHandler(SaveKitchenProductProcessing1StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing1StatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductProcessing2Status

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing2Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing2Status(object sender, IKitchenProductActionModel e)
        {
            // Processing2 has its own key; the numbered statuses are never raised through one
            // shared event.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing2Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing2Status(object sender, RoutedEventArgs e)
        {
            // Existing args forwarded on the Processing2 key.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing2Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductProcessing2Status(object sender)
        {
            // RoutedEventArgsEmpty stands in when no args are given.
            RaiseEvent(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing2Status
        {
            // Attach and detach on the same key.
            add { AddHandler(SaveKitchenProductProcessing2StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing2StatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing2Status
        {
            // Internal preview on the same key.
            add { AddPreviewHandler(SaveKitchenProductProcessing2StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing2StatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductProcessing3Status

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing3Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing3Status(object sender, IKitchenProductActionModel e)
        {
            // Model wrapped in ModelEventArgs for Processing3.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing3Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing3Status(object sender, RoutedEventArgs e)
        {
            // Forwarded args for Processing3.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing3Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductProcessing3Status(object sender)
        {
            // No model in the no-argument form.
            RaiseEvent(SaveKitchenProductProcessing3StatusKey, "SaveKitchenProductProcessing3Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing3Status
        {
            // Key shared with all raise overloads.
            add { AddHandler(SaveKitchenProductProcessing3StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing3StatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing3Status
        {
            // Preview stage for Processing3.
            add { AddPreviewHandler(SaveKitchenProductProcessing3StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing3StatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductProcessing4Status

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing4Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing4Status(object sender, IKitchenProductActionModel e)
        {
            // Model wrapped in ModelEventArgs for Processing4.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing4Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessing4Status(object sender, RoutedEventArgs e)
        {
            // Forwarded args for Processing4.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessing4Status.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductProcessing4Status(object sender)
        {
            // No model in the no-argument form.
            RaiseEvent(SaveKitchenProductProcessing4StatusKey, "SaveKitchenProductProcessing4Status", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessing4Status
        {
            // Same key for add and remove.
            add { AddHandler(SaveKitchenProductProcessing4StatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessing4StatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing4Status
        {
            // Preview stage for Processing4.
            add { AddPreviewHandler(SaveKitchenProductProcessing4StatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessing4StatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductProcessedStatus

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessedStatus(object sender, IKitchenProductActionModel e)
        {
            // Processed status: the model is wrapped the same way as for the other statuses.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductProcessedStatus(object sender, RoutedEventArgs e)
        {
            // Forwarded args on the Processed key.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductProcessedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductProcessedStatus(object sender)
        {
            // RoutedEventArgsEmpty when no args are given.
            RaiseEvent(SaveKitchenProductProcessedStatusKey, "SaveKitchenProductProcessedStatus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductProcessedStatus
        {
            // Key shared with the raise overloads.
            add { AddHandler(SaveKitchenProductProcessedStatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductProcessedStatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductProcessedStatus
        {
            // Preview stage for Processed.
            add { AddPreviewHandler(SaveKitchenProductProcessedStatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductProcessedStatusKey, value); }
        }

        #endregion

        #region SaveKitchenProductServedStatus

        /// <summary>
        /// Инициирует событие SaveKitchenProductServedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductServedStatus(object sender, IKitchenProductActionModel e)
        {
            // Served status: the model is wrapped in ModelEventArgs.
            RaiseEvent<IKitchenProductActionModel>(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, new ModelEventArgs<IKitchenProductActionModel>(e));
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductServedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnSaveKitchenProductServedStatus(object sender, RoutedEventArgs e)
        {
            // Forwarded args on the Served key.
            RaiseRoutedEvent<IKitchenProductActionModel>(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, e);
        }

        /// <summary>
        /// Инициирует событие SaveKitchenProductServedStatus.
        /// </summary>
        /// <param name="sender">Источник события</param>
        public static void OnSaveKitchenProductServedStatus(object sender)
        {
            // No model in the no-argument form.
            RaiseEvent(SaveKitchenProductServedStatusKey, "SaveKitchenProductServedStatus", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении действия над продуктом.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> SaveKitchenProductServedStatus
        {
            // Same key for add and remove.
            add { AddHandler(SaveKitchenProductServedStatusKey, value); }
            remove { RemoveHandler(SaveKitchenProductServedStatusKey, value); }
        }

        /// <summary>
        /// Происходит перед выполнением действия над продуктом
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IKitchenProductActionModel>> PreviewSaveKitchenProductServedStatus
        {
            // Preview stage for Served.
            add { AddPreviewHandler(SaveKitchenProductServedStatusKey, value); }
            remove { RemovePreviewHandler(SaveKitchenProductServedStatusKey, value); }
        }

        #endregion

        #region ShowProductAssemblyChart

        /// <summary>
        /// Открыть карту сборки кухни (для блюд с аксессуарами)
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">РРЅС„РѕСЂРјР°С†РёСЏ Рѕ СЃРѕР±С‹С‚РёРё</param>
        public static void OnShowProductAssemblyChart(object sender, RoutedEventArgs e)
        {
            // The caller's args are passed through unchanged under ShowProductAssemblyChartKey and
            // the matching name.
            RaiseEvent(ShowProductAssemblyChartKey, "ShowProductAssemblyChart", sender, e);
        }
        #endregion
    }
}
