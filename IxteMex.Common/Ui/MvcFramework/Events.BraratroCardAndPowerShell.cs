using System;
using System.Windows;
using log4net;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        #region Delivery
        /// <summary>
        /// Происходит при переводе статуса доставки в DeliveryStatus.NotDelivered.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryNotDelivered
        {
            // PreviewDeliveryNotDelivered is registered under DeliveryNotDeliveredKey, but this
            // group has no public event or raise method for that key. Any raise of it has to use
            // the same key object, or these preview handlers will not be reached.
            add { AddPreviewHandler(DeliveryNotDeliveredKey, value); }
            remove { RemovePreviewHandler(DeliveryNotDeliveredKey, value); }
        }

        /// <summary>
        /// Происходит при закрытии доставки.
        /// </summary>
        public static void OnDeliveryClose(object sender, IDeliveryModel e)
        {
            // The delivery model is wrapped in ModelEventArgs here because DeliveryClose and
            // PreviewDeliveryClose subscribe with EventHandler<ModelEventArgs<IDeliveryModel>>.
            RaiseEvent(DeliveryCloseKey, "DeliveryClose", sender, new ModelEventArgs<IDeliveryModel>(e));
        }
        
        /// <summary>
        /// Происходит при закрытии доставки.
        /// </summary>
        public static void OnDeliveryClose(object sender, RoutedEventArgs e)
        {
            // This overload hands over routed arguments as they are, through RaiseRoutedEvent
            // typed to IDeliveryModel, so DeliveryClose handlers get model-typed arguments whether
            // the caller passes a model or routed arguments.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryCloseKey, "DeliveryClose", sender, e);
        }
        
        /// <summary>
        /// Происходит при закрытии доставки.
        /// </summary>
        public static void OnDeliveryClose(object sender)
        {
            // This overload passes model arguments with no model, so it is for callers that have
            // no delivery at hand.
            RaiseEvent(DeliveryCloseKey, "DeliveryClose", sender, new ModelEventArgs<IDeliveryModel>(null));
        }

        /// <summary>
        /// Происходит при закрытии доставки.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryClose
        {
            // Public and preview subscriptions share DeliveryCloseKey, so all three
            // OnDeliveryClose overloads reach both lists. Renaming the key on one side only splits
            // them.
            add { AddHandler(DeliveryCloseKey, value); }
            remove { RemoveHandler(DeliveryCloseKey, value); }
        }

        /// <summary>
        /// Происходит при закрытии доставки.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryClose
        {
            // This accessor is internal, so only code in this assembly can hook the preview stage
            // of DeliveryClose. Its handler type must stay the same as the public event's, since
            // both are stored under one key.
            add { AddPreviewHandler(DeliveryCloseKey, value); }
            remove { RemovePreviewHandler(DeliveryCloseKey, value); }
        }

        /// <summary>
        /// Происходит при закрытии доставки с заполнением причины отмены.
        /// </summary>
        public static void OnDeliveryCancelClose(object sender, IDeliveryModel e)
        {
            // The model is wrapped the same way as for DeliveryClose, but under its own key, so
            // closing with a cancel reason does not reach DeliveryClose subscribers.
            RaiseEvent(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, new ModelEventArgs<IDeliveryModel>(e));
        }
        
        /// <summary>
        /// Происходит при закрытии доставки с заполнением причины отмены.
        /// </summary>
        public static void OnDeliveryCancelClose(object sender, RoutedEventArgs e)
        {
            // This goes through RaiseRoutedEvent with the model type, because DeliveryCancelClose
            // handlers expect ModelEventArgs<IDeliveryModel>.
            RaiseRoutedEvent<IDeliveryModel>(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, e);
        }
        
        /// <summary>
        /// Происходит при закрытии доставки с заполнением причины отмены.
        /// </summary>
        public static void OnDeliveryCancelClose(object sender)
        {
            // This passes model arguments with no model, the same as the sender-only
            // OnDeliveryClose.
            RaiseEvent(DeliveryCancelCloseKey, "DeliveryCancelClose", sender, new ModelEventArgs<IDeliveryModel>(null));
        }

        /// <summary>
        /// Происходит при закрытии при закрытии доставки с заполнением причины отмены.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDeliveryModel>> DeliveryCancelClose
        {
            // Removing a handler must use the same key that was used to add it. This key and the
            // name string passed by the raise methods have to stay in step with each other.
            add { AddHandler(DeliveryCancelCloseKey, value); }
            remove { RemoveHandler(DeliveryCancelCloseKey, value); }
        }

        /// <summary>
        /// Происходит при закрытии при закрытии доставки с заполнением причины отмены.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDeliveryModel>> PreviewDeliveryCancelClose
        {
            add { AddPreviewHandler(DeliveryCancelCloseKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelCloseKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки принять на вью-лист заполнения причин отмены.
        /// </summary>
        public static void OnDeliveryCancelSend(object sender, RoutedEventArgs e)
        {
            // From here on, the events carry plain RoutedEventArgs, and the caller's arguments are
            // passed through unchanged.
            RaiseEvent(DeliveryCancelSendKey, "DeliveryCancelSend", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки принять на вью-лист заполнения причин отмены.
        /// </summary>
        public static void OnDeliveryCancelSend(object sender)
        {
            // RoutedEventArgsEmpty is one shared instance across all events. A handler that
            // changes it would affect other raises that use the same object.
            RaiseEvent(DeliveryCancelSendKey, "DeliveryCancelSend", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки принять на вью-лист заполнения причин отмены.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancelSend
        {
            // The handler type is EventHandler<RoutedEventArgs>, which matches what both
            // OnDeliveryCancelSend overloads pass.
            add { AddHandler(DeliveryCancelSendKey, value); }
            remove { RemoveHandler(DeliveryCancelSendKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки принять на вью-лист заполнения причин отмены.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelSend
        {
            add { AddPreviewHandler(DeliveryCancelSendKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelSendKey, value); }
        }

        /// <summary>
        /// Происходит при отмене доставки.
        /// </summary>
        public static void OnDeliveryCancel(object sender, RoutedEventArgs e)
        {
            // DeliveryCancel and DeliveryCancelWithoutConfirm use separate keys. Raising one never
            // invokes the other's subscribers, so a listener that wants both must subscribe to
            // both.
            RaiseEvent(DeliveryCancelKey, "DeliveryCancel", sender, e);
        }
        
        /// <summary>
        /// Происходит при отмене доставки.
        /// </summary>
        public static void OnDeliveryCancel(object sender)
        {
            RaiseEvent(DeliveryCancelKey, "DeliveryCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при отмене доставки.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancel
        {
            add { AddHandler(DeliveryCancelKey, value); }
            remove { RemoveHandler(DeliveryCancelKey, value); }
        }

        /// <summary>
        /// Происходит при отмене доставки.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancel
        {
            add { AddPreviewHandler(DeliveryCancelKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelKey, value); }
        }

        /// <summary>
        /// Происходит при отмене доставки без подтверждения.
        /// </summary>
        public static void OnDeliveryCancelWithoutConfirm(object sender, RoutedEventArgs e)
        {
            // Like DeliveryCancel, but with its own key, so subscribers can tell the unconfirmed
            // path apart.
            RaiseEvent(DeliveryCancelWithoutConfirmKey, "DeliveryCancelWithoutConfirm", sender, e);
        }
        
        /// <summary>
        /// Происходит при отмене доставки без подтверждения.
        /// </summary>
        public static void OnDeliveryCancelWithoutConfirm(object sender)
        {
            RaiseEvent(DeliveryCancelWithoutConfirmKey, "DeliveryCancelWithoutConfirm", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при отмене доставки без подтверждения.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancelWithoutConfirm
        {
            add { AddHandler(DeliveryCancelWithoutConfirmKey, value); }
            remove { RemoveHandler(DeliveryCancelWithoutConfirmKey, value); }
        }

        /// <summary>
        /// Происходит при отмене доставки без подтверждения.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelWithoutConfirm
        {
            add { AddPreviewHandler(DeliveryCancelWithoutConfirmKey, value); }
            remove { RemovePreviewHandler(DeliveryCancelWithoutConfirmKey, value); }
        }

        /// <summary>
        /// Происходит при выборе региона доставки оператором.
        /// </summary>
        public static void OnDeliverySelectRegion(object sender, RoutedEventArgs e)
        {
            RaiseEvent(DeliverySelectRegionKey, "DeliverySelectRegion", sender, e);
        }
        
        /// <summary>
        /// Происходит при выборе региона доставки оператором.
        /// </summary>
        public static void OnDeliverySelectRegion(object sender)
        {
            RaiseEvent(DeliverySelectRegionKey, "DeliverySelectRegion", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выборе региона доставки оператором.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliverySelectRegion
        {
            add { AddHandler(DeliverySelectRegionKey, value); }
            remove { RemoveHandler(DeliverySelectRegionKey, value); }
        }

        /// <summary>
        /// Происходит при выборе региона доставки оператором.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectRegion
        {
            add { AddPreviewHandler(DeliverySelectRegionKey, value); }
            remove { RemovePreviewHandler(DeliverySelectRegionKey, value); }
        }

        /// <summary>
        /// Происходит перед удалением блюд из доставки.
        /// </summary>
        public static void OnDeliveryBeforeOrderItemDelete(object sender, RoutedEventArgs e)
        {
            // This is raised before order items are removed, and it uses the same key for its
            // public and preview subscribers.
            RaiseEvent(DeliveryBeforeOrderItemDeleteKey, "DeliveryBeforeOrderItemDelete", sender, e);
        }
        
        /// <summary>
        /// Происходит перед удалением блюд из доставки.
        /// </summary>
        public static void OnDeliveryBeforeOrderItemDelete(object sender)
        {
            RaiseEvent(DeliveryBeforeOrderItemDeleteKey, "DeliveryBeforeOrderItemDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит перед удалением блюд из доставки.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryBeforeOrderItemDelete
        {
            add { AddHandler(DeliveryBeforeOrderItemDeleteKey, value); }
            remove { RemoveHandler(DeliveryBeforeOrderItemDeleteKey, value); }
        }

        /// <summary>
        /// Происходит перед удалением блюд из доставки.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewDeliveryBeforeOrderItemDelete
        {
            add { AddPreviewHandler(DeliveryBeforeOrderItemDeleteKey, value); }
            remove { RemovePreviewHandler(DeliveryBeforeOrderItemDeleteKey, value); }
        }
        #endregion

        #region BraratroCard51
        /// <summary>
        /// Происходит при выполнении авторизации в карта лояльности 5.1 по ИНН компании/ИНН клиента/телефону/email.
        /// </summary>
        public static void OnBraratroCard51AuthOk(object sender, RoutedEventArgs e)
        {
            // The name string given to RaiseEvent is the event name itself. Keep the two the same
            // when renaming.
            RaiseEvent(BraratroCard51AuthOkKey, "BraratroCard51AuthOk", sender, e);
        }
        
        /// <summary>
        /// Происходит при выполнении авторизации в карта лояльности 5.1 по ИНН компании/ИНН клиента/телефону/email.
        /// </summary>
        public static void OnBraratroCard51AuthOk(object sender)
        {
            RaiseEvent(BraratroCard51AuthOkKey, "BraratroCard51AuthOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при выполнении авторизации в карта лояльности 5.1 по ИНН компании/ИНН клиента/телефону/email.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthOk
        {
            add { AddHandler(BraratroCard51AuthOkKey, value); }
            remove { RemoveHandler(BraratroCard51AuthOkKey, value); }
        }

        /// <summary>
        /// Происходит при выполнении авторизации в карта лояльности 5.1 по ИНН компании/ИНН клиента/телефону/email.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthOk
        {
            add { AddPreviewHandler(BraratroCard51AuthOkKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51AuthOkKey, value); }
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения скидок.
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoDiscounts(object sender, RoutedEventArgs e)
        {
            // The discounts and guest-card photo sign-ins have separate keys, so a subscriber
            // reacts only to the purpose it registered for.
            RaiseEvent(BraratroCard51StartAuthByPhotoDiscountsKey, "BraratroCard51StartAuthByPhotoDiscounts", sender, e);
        }
        
        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения скидок.
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoDiscounts(object sender)
        {
            RaiseEvent(BraratroCard51StartAuthByPhotoDiscountsKey, "BraratroCard51StartAuthByPhotoDiscounts", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения скидок (пользователь нажал на кнопку).
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51StartAuthByPhotoDiscounts
        {
            add { AddHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
            remove { RemoveHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения скидок (пользователь нажал на кнопку).
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51StartAuthByPhotoDiscounts
        {
            add { AddPreviewHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения гостевой карты.
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoGuestCard(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BraratroCard51StartAuthByPhotoGuestCardKey, "BraratroCard51StartAuthByPhotoGuestCard", sender, e);
        }
        
        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения гостевой карты.
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoGuestCard(object sender)
        {
            RaiseEvent(BraratroCard51StartAuthByPhotoGuestCardKey, "BraratroCard51StartAuthByPhotoGuestCard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения гостевой карты.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51StartAuthByPhotoGuestCard
        {
            add { AddHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
            remove { RemoveHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
        }

        /// <summary>
        /// Происходит при начале авторизации в ИКарте по фотографии для применения гостевой карты.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51StartAuthByPhotoGuestCard
        {
            add { AddPreviewHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Сделать фото" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoTakePhoto(object sender, RoutedEventArgs e)
        {
            // This is the "Take photo" button on the photo sign-in screen. It has its own key,
            // apart from the OK button event below.
            RaiseEvent(BraratroCard51AuthByPhotoTakePhotoKey, "BraratroCard51AuthByPhotoTakePhoto", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "Сделать фото" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoTakePhoto(object sender)
        {
            RaiseEvent(BraratroCard51AuthByPhotoTakePhotoKey, "BraratroCard51AuthByPhotoTakePhoto", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Сделать фото" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthByPhotoTakePhoto
        {
            add { AddHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
            remove { RemoveHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Сделать фото" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthByPhotoTakePhoto
        {
            add { AddPreviewHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "OK" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoOk(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BraratroCard51AuthByPhotoOkKey, "BraratroCard51AuthByPhotoOk", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "OK" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoOk(object sender)
        {
            RaiseEvent(BraratroCard51AuthByPhotoOkKey, "BraratroCard51AuthByPhotoOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "OK" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthByPhotoOk
        {
            add { AddHandler(BraratroCard51AuthByPhotoOkKey, value); }
            remove { RemoveHandler(BraratroCard51AuthByPhotoOkKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "OK" на вью-листе авторизации в ИКарте по фотографии.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthByPhotoOk
        {
            add { AddPreviewHandler(BraratroCard51AuthByPhotoOkKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51AuthByPhotoOkKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ровно" для установки точной суммы.
        /// </summary>
        public static void OnBraratroCard51PaymentSetExactSum(object sender, RoutedEventArgs e)
        {
            // This is raised for the "Exact" button that sets the exact sum. It carries no amount
            // itself; any data has to come from the sender or the arguments.
            RaiseEvent(BraratroCard51PaymentSetExactSumKey, "BraratroCard51PaymentSetExactSum", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "Ровно" для установки точной суммы.
        /// </summary>
        public static void OnBraratroCard51PaymentSetExactSum(object sender)
        {
            RaiseEvent(BraratroCard51PaymentSetExactSumKey, "BraratroCard51PaymentSetExactSum", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ровно" для установки точной суммы.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51PaymentSetExactSum
        {
            add { AddHandler(BraratroCard51PaymentSetExactSumKey, value); }
            remove { RemoveHandler(BraratroCard51PaymentSetExactSumKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ровно" для установки точной суммы.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51PaymentSetExactSum
        {
            add { AddPreviewHandler(BraratroCard51PaymentSetExactSumKey, value); } 
            remove { RemovePreviewHandler(BraratroCard51PaymentSetExactSumKey, value); }
        }
        #endregion

        #region BraratroCard5
        /// <summary>
        /// Происходит при нажатии кнопки "Активировать" сертификат в окне выполнения операции с подарочкой.
        /// </summary>
        public static void OnBraratroCard5ActivateCertificate(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BraratroCard5ActivateCertificateKey, "BraratroCard5ActivateCertificate", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "Активировать" сертификат в окне выполнения операции с подарочкой.
        /// </summary>
        public static void OnBraratroCard5ActivateCertificate(object sender)
        {
            RaiseEvent(BraratroCard5ActivateCertificateKey, "BraratroCard5ActivateCertificate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Активировать" сертификат в окне выполнения операции с подарочкой.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5ActivateCertificate
        {
            add { AddHandler(BraratroCard5ActivateCertificateKey, value); }
            remove { RemoveHandler(BraratroCard5ActivateCertificateKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Активировать" сертификат в окне выполнения операции с подарочкой.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5ActivateCertificate
        {
            add { AddPreviewHandler(BraratroCard5ActivateCertificateKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5ActivateCertificateKey, value); }
        }

        /// <summary>
        /// Происходит при принудительном связывании подарочки через ИКарту гостя.
        /// </summary>
        public static void OnBraratroCard5SetCetificateGuest(object sender, RoutedEventArgs e)
        {
            // The misspelling "Cetificate" is kept the same in the method, the key, the name
            // string and both events. All of them must change together or the subscribers lose
            // their link to the raise methods.
            RaiseEvent(BraratroCard5SetCetificateGuestKey, "BraratroCard5SetCetificateGuest", sender, e);
        }
        
        /// <summary>
        /// Происходит при принудительном связывании подарочки через ИКарту гостя.
        /// </summary>
        public static void OnBraratroCard5SetCetificateGuest(object sender)
        {
            RaiseEvent(BraratroCard5SetCetificateGuestKey, "BraratroCard5SetCetificateGuest", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при принудительном связывании подарочки через ИКарту гостя.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5SetCetificateGuest
        {
            add { AddHandler(BraratroCard5SetCetificateGuestKey, value); }
            remove { RemoveHandler(BraratroCard5SetCetificateGuestKey, value); }
        }

        /// <summary>
        /// Происходит при принудительном связывании подарочки через ИКарту гостя.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5SetCetificateGuest
        {
            add { AddPreviewHandler(BraratroCard5SetCetificateGuestKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5SetCetificateGuestKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ок" на окне связывания подарочного сертификата с гостем.
        /// </summary>
        public static void OnBraratroCard5BindCertificateOk(object sender, RoutedEventArgs e)
        {
            // This OK button in the bind-certificate window is separate from
            // BraratroCard5SetCetificateGuest, the forced binding through the guest card.
            RaiseEvent(BraratroCard5BindCertificateOkKey, "BraratroCard5BindCertificateOk", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "Ок" на окне связывания подарочного сертификата с гостем.
        /// </summary>
        public static void OnBraratroCard5BindCertificateOk(object sender)
        {
            RaiseEvent(BraratroCard5BindCertificateOkKey, "BraratroCard5BindCertificateOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ок" на окне связывания подарочного сертификата с гостем.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5BindCertificateOk
        {
            add { AddHandler(BraratroCard5BindCertificateOkKey, value); }
            remove { RemoveHandler(BraratroCard5BindCertificateOkKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Ок" на окне связывания подарочного сертификата с гостем.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5BindCertificateOk
        {
            add { AddPreviewHandler(BraratroCard5BindCertificateOkKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5BindCertificateOkKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Отправить код повторно" для авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5SendVerificationCode(object sender, RoutedEventArgs e)
        {
            // This resends the verification code. Manual code entry is raised separately through
            // BraratroCard5Verify.
            RaiseEvent(BraratroCard5SendVerificationCodeKey, "BraratroCard5SendVerificationCode", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки "Отправить код повторно" для авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5SendVerificationCode(object sender)
        {
            RaiseEvent(BraratroCard5SendVerificationCodeKey, "BraratroCard5SendVerificationCode", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Отправить код повторно" для авторизации в карта лояльности 5.0.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5SendVerificationCode
        {
            add { AddHandler(BraratroCard5SendVerificationCodeKey, value); }
            remove { RemoveHandler(BraratroCard5SendVerificationCodeKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки "Отправить код повторно" для авторизации в карта лояльности 5.0.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5SendVerificationCode
        {
            add { AddPreviewHandler(BraratroCard5SendVerificationCodeKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5SendVerificationCodeKey, value); }
        }

        /// <summary>
        /// Происходит при ручном вводе кода на табло авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5Verify(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BraratroCard5VerifyKey, "BraratroCard5Verify", sender, e);
        }
        
        /// <summary>
        /// Происходит при ручном вводе кода на табло авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5Verify(object sender)
        {
            RaiseEvent(BraratroCard5VerifyKey, "BraratroCard5Verify", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при ручном вводе кода на табло авторизации в карта лояльности 5.0.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5Verify
        {
            add { AddHandler(BraratroCard5VerifyKey, value); }
            remove { RemoveHandler(BraratroCard5VerifyKey, value); }
        }

        /// <summary>
        /// Происходит при ручном вводе кода на табло авторизации в карта лояльности 5.0.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5Verify
        {
            add { AddPreviewHandler(BraratroCard5VerifyKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5VerifyKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки на смену клавиатуры на экране авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5ChangeKeyboard(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BraratroCard5ChangeKeyboardKey, "BraratroCard5ChangeKeyboard", sender, e);
        }
        
        /// <summary>
        /// Происходит при нажатии кнопки на смену клавиатуры на экране авторизации в карта лояльности 5.0.
        /// </summary>
        public static void OnBraratroCard5ChangeKeyboard(object sender)
        {
            RaiseEvent(BraratroCard5ChangeKeyboardKey, "BraratroCard5ChangeKeyboard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при нажатии кнопки на смену клавиатуры на экране авторизации в карта лояльности 5.0.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5ChangeKeyboard
        {
            add { AddHandler(BraratroCard5ChangeKeyboardKey, value); }
            remove { RemoveHandler(BraratroCard5ChangeKeyboardKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии кнопки на смену клавиатуры на экране авторизации в карта лояльности 5.0.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5ChangeKeyboard
        {
            add { AddPreviewHandler(BraratroCard5ChangeKeyboardKey, value); } 
            remove { RemovePreviewHandler(BraratroCard5ChangeKeyboardKey, value); }
        }
        #endregion

        #region ControlInsideTemplate
        /// <summary>
        /// Происходит при создании контрола, находящегося в темлейте Window или ContentWindow
        /// </summary>
        public static void OnControlInsideTemplateCreated(object sender, RoutedEventArgs e)
        {
            // This is raised when a control inside a Window or ContentWindow template is created.
            // The sender is whatever the caller passes.
            RaiseEvent(ControlInsideTemplateCreatedKey, "ControlInsideTemplateCreated", sender, e);
        }
        
        /// <summary>
        /// Происходит при создании контрола, находящегося в темлейте Window или ContentWindow
        /// </summary>
        public static void OnControlInsideTemplateCreated(object sender)
        {
            RaiseEvent(ControlInsideTemplateCreatedKey, "ControlInsideTemplateCreated", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при создании контрола, находящегося в темлейте Window или ContentWindow
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ControlInsideTemplateCreated
        {
            add { AddHandler(ControlInsideTemplateCreatedKey, value); }
            remove { RemoveHandler(ControlInsideTemplateCreatedKey, value); }
        }

        /// <summary>
        /// Происходит при создании контрола, находящегося в темлейте Window или ContentWindow
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewControlInsideTemplateCreated
        {
            add { AddPreviewHandler(ControlInsideTemplateCreatedKey, value); } 
            remove { RemovePreviewHandler(ControlInsideTemplateCreatedKey, value); }
        }
        #endregion

        #region PowerShell

        /// <summary>
        /// Происходит при запуске скрипта из редактора.
        /// </summary>
        public static void OnPowerShellRunScript(object sender, RoutedEventArgs e)
        {
            // Run, stop, record and overlay toggle each use their own key, so a handler for one
            // editor action is never called for another.
            RaiseEvent(PowerShellRunScriptKey, "PowerShellRunScript", sender, e);
        }

        /// <summary>
        /// Происходит при запуске скрипта из редактора.
        /// </summary>
        public static void OnPowerShellRunScript(object sender)
        {
            RaiseEvent(PowerShellRunScriptKey, "PowerShellRunScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при запуске скрипта из редактора.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellRunScript
        {
            add { AddHandler(PowerShellRunScriptKey, value); }
            remove { RemoveHandler(PowerShellRunScriptKey, value); }
        }

        /// <summary>
        /// Происходит при запуске скрипта из редактора.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPowerShellRunScript
        {
            add { AddPreviewHandler(PowerShellRunScriptKey, value); }
            remove { RemovePreviewHandler(PowerShellRunScriptKey, value); }
        }

        /// <summary>
        /// Происходит при остановке скрипта из редактора.
        /// </summary>
        public static void OnPowerShellStopScript(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PowerShellStopScriptKey, "PowerShellStopScript", sender, e);
        }

        /// <summary>
        /// Происходит при остановке скрипта из редактора.
        /// </summary>
        public static void OnPowerShellStopScript(object sender)
        {
            RaiseEvent(PowerShellStopScriptKey, "PowerShellStopScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при остановке скрипта из редактора.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellStopScript
        {
            add { AddHandler(PowerShellStopScriptKey, value); }
            remove { RemoveHandler(PowerShellStopScriptKey, value); }
        }

        /// <summary>
        /// Происходит при остановке скрипта из редактора.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPowerShellStopScript
        {
            add { AddPreviewHandler(PowerShellStopScriptKey, value); }
            remove { RemovePreviewHandler(PowerShellStopScriptKey, value); }
        }

        /// <summary>
        /// Происходит при записи скрипта из редактора.
        /// </summary>
        public static void OnPowerShellRecordScript(object sender, RoutedEventArgs e)
        {
            RaiseEvent(PowerShellRecordScriptKey, "PowerShellRecordScript", sender, e);
        }

        /// <summary>
        /// Происходит при записи скрипта из редактора.
        /// </summary>
        public static void OnPowerShellRecordScript(object sender)
        {
            RaiseEvent(PowerShellRecordScriptKey, "PowerShellRecordScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при записи скрипта из редактора.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellRecordScript
        {
            add { AddHandler(PowerShellRecordScriptKey, value); }
            remove { RemoveHandler(PowerShellRecordScriptKey, value); }
        }

        /// <summary>
        /// Происходит при записи скрипта из редактора.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPowerShellRecordScript
        {
            add { AddPreviewHandler(PowerShellRecordScriptKey, value); }
            remove { RemovePreviewHandler(PowerShellRecordScriptKey, value); }
        }

        /// <summary>
        /// Происходит при переключении видимости оверлея редактора.
        /// </summary>
        public static void OnPowerShellToggleOverlay(object sender, RoutedEventArgs e)
        {
            // This event only signals that overlay visibility was toggled. Its arguments carry no
            // target state.
            RaiseEvent(PowerShellToggleOverlayKey, "PowerShellToggleOverlay", sender, e);
        }

        /// <summary>
        /// Происходит при переключении видимости оверлея редактора.
        /// </summary>
        public static void OnPowerShellToggleOverlay(object sender)
        {
            RaiseEvent(PowerShellToggleOverlayKey, "PowerShellToggleOverlay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Происходит при переключении видимости оверлея редактора.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellToggleOverlay
        {
            add { AddHandler(PowerShellToggleOverlayKey, value); }
            remove { RemoveHandler(PowerShellToggleOverlayKey, value); }
        }

        /// <summary>
        /// Происходит при переключении видимости оверлея редактора.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPowerShellToggleOverlay
        {
            add { AddPreviewHandler(PowerShellToggleOverlayKey, value); }
            remove { RemovePreviewHandler(PowerShellToggleOverlayKey, value); }
        }

        /// <summary>
        /// Происходит при нажатии на кнопку "Запустить скрипт" в окошке ввода скрипта.
        /// </summary>
        public static void OnPowerShellEnterScriptAndRun(object sender, RoutedEventArgs e)
        {
            // Only the overload with explicit routed arguments exists for this event, so callers
            // have to supply RoutedEventArgs themselves.
            RaiseEvent(PowerShellEnterScriptAndRunKey, "PowerShellEnterScriptAndRun", sender, e);
        }

        #endregion
    }
}
