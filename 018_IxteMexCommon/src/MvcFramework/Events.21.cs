using System;
using System.Windows;

using log4net;
using IxteMex.Common.MVCFramework.ModelInterfaces;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Представляет набор событий
    /// </summary>
    public static partial class Events
    {
	    /// <summary>
	    /// The preview channel is internal, so subscribers outside this assembly cannot attach to
	    /// it. It registers under DeliveryCancelSendKey through the preview helpers, separate from
	    /// any public list.
	    /// </summary>
	    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelSend
	    {
		    add { AddPreviewHandler(DeliveryCancelSendKey, value); }
		    remove { RemovePreviewHandler(DeliveryCancelSendKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие отмены доставки
        /// </summary>
        public static void OnDeliveryCancel(object sender, RoutedEventArgs e)
		{
			// The string argument repeats the event name exactly. When renaming an event, change
			// the key, the string and both overloads together so they stay matching.
			RaiseEvent(DeliveryCancelKey, "DeliveryCancel", sender, e);
		}
        
        /// <summary>
        /// Отправить событие отмены доставки
        /// </summary>
        public static void OnDeliveryCancel(object sender)
        {
            // The sender-only overload reuses the shared RoutedEventArgsEmpty instance instead of
            // allocating new arguments, so handlers must not rely on getting a distinct args
            // object per raise.
            RaiseEvent(DeliveryCancelKey, "DeliveryCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие отмены доставки
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancel
		{
			// The public subscription and PreviewDeliveryCancel both use DeliveryCancelKey. The
			// key must be the same as the one passed to RaiseEvent above, or subscribers will
			// never be reached.
			add { AddHandler(DeliveryCancelKey, value); }
			remove { RemoveHandler(DeliveryCancelKey, value); }
		}
	    
	    /// <summary>
	    /// Internal preview channel on the same key as DeliveryCancel, kept apart only by using the
	    /// preview add and remove helpers.
	    /// </summary>
	    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancel
	    {
		    add { AddPreviewHandler(DeliveryCancelKey, value); }
		    remove { RemovePreviewHandler(DeliveryCancelKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие отмены доставки без необходимости подтверждения клиента
        /// </summary>
        public static void OnDeliveryCancelWithoutConfirm(object sender, RoutedEventArgs e)
		{
			// Same key and name pairing rule as the other events: DeliveryCancelWithoutConfirmKey
			// and the string must both refer to this event.
			RaiseEvent(DeliveryCancelWithoutConfirmKey, "DeliveryCancelWithoutConfirm", sender, e);
		}
        
        /// <summary>
        /// Отправить событие отмены доставки без необходимости подтверждения клиента
        /// </summary>
        public static void OnDeliveryCancelWithoutConfirm(object sender)
        {
            // Passes the shared empty arguments, as the other sender-only overloads do.
            RaiseEvent(DeliveryCancelWithoutConfirmKey, "DeliveryCancelWithoutConfirm", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие отмены доставки без необходимости подтверждения клиента
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryCancelWithoutConfirm
		{
			// Subscribers must detach through this event with the same delegate to be removed from
			// DeliveryCancelWithoutConfirmKey.
			add { AddHandler(DeliveryCancelWithoutConfirmKey, value); }
			remove { RemoveHandler(DeliveryCancelWithoutConfirmKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryCancelWithoutConfirm
	    {
		    add { AddPreviewHandler(DeliveryCancelWithoutConfirmKey, value); }
		    remove { RemovePreviewHandler(DeliveryCancelWithoutConfirmKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие выбора региона у доставки
        /// </summary>
        public static void OnDeliverySelectRegion(object sender, RoutedEventArgs e)
		{
			// The key and the name string must both name DeliverySelectRegion, matching the
			// subscription accessors below.
			RaiseEvent(DeliverySelectRegionKey, "DeliverySelectRegion", sender, e);
		}
        
        /// <summary>
        /// Отправить событие выбора региона у доставки
        /// </summary>
        public static void OnDeliverySelectRegion(object sender)
        {
            // Shared RoutedEventArgsEmpty, so no per-call argument data reaches handlers through
            // this path.
            RaiseEvent(DeliverySelectRegionKey, "DeliverySelectRegion", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие выбора региона у доставки
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliverySelectRegion
		{
			add { AddHandler(DeliverySelectRegionKey, value); }
			remove { RemoveHandler(DeliverySelectRegionKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewDeliverySelectRegion
	    {
		    add { AddPreviewHandler(DeliverySelectRegionKey, value); }
		    remove { RemovePreviewHandler(DeliverySelectRegionKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие происходящее перед удалением блюда
        /// </summary>
        public static void OnDeliveryBeforeOrderItemDelete(object sender, RoutedEventArgs e)
		{
			// Raised under DeliveryBeforeOrderItemDeleteKey. The preview and public accessors
			// below use the same key.
			RaiseEvent(DeliveryBeforeOrderItemDeleteKey, "DeliveryBeforeOrderItemDelete", sender, e);
		}
        
        /// <summary>
        /// Отправить событие происходящее перед удалением блюда
        /// </summary>
        public static void OnDeliveryBeforeOrderItemDelete(object sender)
        {
            RaiseEvent(DeliveryBeforeOrderItemDeleteKey, "DeliveryBeforeOrderItemDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие происходящее перед удалением блюда
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DeliveryBeforeOrderItemDelete
		{
			add { AddHandler(DeliveryBeforeOrderItemDeleteKey, value); }
			remove { RemoveHandler(DeliveryBeforeOrderItemDeleteKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewDeliveryBeforeOrderItemDelete
	    {
		    add { AddPreviewHandler(DeliveryBeforeOrderItemDeleteKey, value); }
		    remove { RemovePreviewHandler(DeliveryBeforeOrderItemDeleteKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие удачной авторизации на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthOk(object sender, RoutedEventArgs e)
		{
			// The key and the string both name BraratroCard51AuthOk, and the accessors below use
			// the same key.
			RaiseEvent(BraratroCard51AuthOkKey, "BraratroCard51AuthOk", sender, e);
		}
        
        /// <summary>
        /// Отправить событие удачной авторизации на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthOk(object sender)
        {
            RaiseEvent(BraratroCard51AuthOkKey, "BraratroCard51AuthOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие удачной авторизации на BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthOk
		{
			add { AddHandler(BraratroCard51AuthOkKey, value); }
			remove { RemoveHandler(BraratroCard51AuthOkKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthOk
	    {
		    add { AddPreviewHandler(BraratroCard51AuthOkKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51AuthOkKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие запроса начала авторизации карт по фотографии qr кода с лицевой стороны карты для скидок на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoDiscounts(object sender, RoutedEventArgs e)
		{
			// The key and the string must both name BraratroCard51StartAuthByPhotoDiscounts. It is
			// a different key from the guest-card photo event, so the two flows reach separate
			// subscribers.
			RaiseEvent(BraratroCard51StartAuthByPhotoDiscountsKey, "BraratroCard51StartAuthByPhotoDiscounts", sender, e);
		}
        
        /// <summary>
        /// Отправить событие запроса начала авторизации карт по фотографии qr кода с лицевой стороны карты для скидок на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoDiscounts(object sender)
        {
            RaiseEvent(BraratroCard51StartAuthByPhotoDiscountsKey, "BraratroCard51StartAuthByPhotoDiscounts", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие запроса начала авторизации карт по фотографии qr кода с лицевой стороны карты для скидок на BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51StartAuthByPhotoDiscounts
		{
			add { AddHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
			remove { RemoveHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51StartAuthByPhotoDiscounts
	    {
		    add { AddPreviewHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51StartAuthByPhotoDiscountsKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие запроса начала авторизации карт по фотографии qr кода c обратной стороны карты для гостевой карты на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoGuestCard(object sender, RoutedEventArgs e)
		{
			// Separate key from the discounts photo event, so guest-card handlers never receive
			// discount-flow raises.
			RaiseEvent(BraratroCard51StartAuthByPhotoGuestCardKey, "BraratroCard51StartAuthByPhotoGuestCard", sender, e);
		}
        
        /// <summary>
        /// Отправить событие запроса начала авторизации карт по фотографии qr кода c обратной стороны карты для гостевой карты на BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51StartAuthByPhotoGuestCard(object sender)
        {
            RaiseEvent(BraratroCard51StartAuthByPhotoGuestCardKey, "BraratroCard51StartAuthByPhotoGuestCard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие запроса начала авторизации карт по фотографии qr кода c обратной стороны карты для гостевой карты на BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51StartAuthByPhotoGuestCard
		{
			add { AddHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
			remove { RemoveHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51StartAuthByPhotoGuestCard
	    {
		    add { AddPreviewHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51StartAuthByPhotoGuestCardKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие спросить клиента о фотографии qr кода BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoTakePhoto(object sender, RoutedEventArgs e)
		{
			// Raised under BraratroCard51AuthByPhotoTakePhotoKey. The accessors below must keep
			// using that same key.
			RaiseEvent(BraratroCard51AuthByPhotoTakePhotoKey, "BraratroCard51AuthByPhotoTakePhoto", sender, e);
		}
        
        /// <summary>
        /// Отправить событие спросить клиента о фотографии qr кода BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoTakePhoto(object sender)
        {
            RaiseEvent(BraratroCard51AuthByPhotoTakePhotoKey, "BraratroCard51AuthByPhotoTakePhoto", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие спросить клиента о фотографии qr кода BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthByPhotoTakePhoto
		{
			add { AddHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
			remove { RemoveHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthByPhotoTakePhoto
	    {
		    add { AddPreviewHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51AuthByPhotoTakePhotoKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие пользователь сообщил, что сфотографировал qr код с карты BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoOk(object sender, RoutedEventArgs e)
		{
			// Raised under BraratroCard51AuthByPhotoOkKey, and the string repeats the event name.
			RaiseEvent(BraratroCard51AuthByPhotoOkKey, "BraratroCard51AuthByPhotoOk", sender, e);
		}
        
        /// <summary>
        /// Отправить событие пользователь сообщил, что сфотографировал qr код с карты BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51AuthByPhotoOk(object sender)
        {
            RaiseEvent(BraratroCard51AuthByPhotoOkKey, "BraratroCard51AuthByPhotoOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие пользователь сообщил, что сфотографировал qr код с карты BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51AuthByPhotoOk
		{
			add { AddHandler(BraratroCard51AuthByPhotoOkKey, value); }
			remove { RemoveHandler(BraratroCard51AuthByPhotoOkKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51AuthByPhotoOk
	    {
		    add { AddPreviewHandler(BraratroCard51AuthByPhotoOkKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51AuthByPhotoOkKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие установить сумму платежа равную сумме заказа BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51PaymentSetExactSum(object sender, RoutedEventArgs e)
		{
			// Carries only the RoutedEventArgs given by the caller.
			RaiseEvent(BraratroCard51PaymentSetExactSumKey, "BraratroCard51PaymentSetExactSum", sender, e);
		}
        
        /// <summary>
        /// Отправить событие установить сумму платежа равную сумме заказа BraratroCard 5.1
        /// </summary>
        public static void OnBraratroCard51PaymentSetExactSum(object sender)
        {
            RaiseEvent(BraratroCard51PaymentSetExactSumKey, "BraratroCard51PaymentSetExactSum", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие установить сумму платежа равную сумме заказа BraratroCard 5.1
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard51PaymentSetExactSum
		{
			add { AddHandler(BraratroCard51PaymentSetExactSumKey, value); }
			remove { RemoveHandler(BraratroCard51PaymentSetExactSumKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard51PaymentSetExactSum
	    {
		    add { AddPreviewHandler(BraratroCard51PaymentSetExactSumKey, value); }
		    remove { RemovePreviewHandler(BraratroCard51PaymentSetExactSumKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Активация подарочного сертификата BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5ActivateCertificate(object sender, RoutedEventArgs e)
		{
			// BraratroCard5 events use their own keys, separate from the BraratroCard51 ones, so
			// subscribers to one family never receive raises from the other.
			RaiseEvent(BraratroCard5ActivateCertificateKey, "BraratroCard5ActivateCertificate", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Активация подарочного сертификата BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5ActivateCertificate(object sender)
        {
            RaiseEvent(BraratroCard5ActivateCertificateKey, "BraratroCard5ActivateCertificate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Активация подарочного сертификата BraratroCard 5
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5ActivateCertificate
		{
			add { AddHandler(BraratroCard5ActivateCertificateKey, value); }
			remove { RemoveHandler(BraratroCard5ActivateCertificateKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5ActivateCertificate
	    {
		    add { AddPreviewHandler(BraratroCard5ActivateCertificateKey, value); }
		    remove { RemovePreviewHandler(BraratroCard5ActivateCertificateKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Сообщить серверу, что пользователь вошёл в приложение Гость BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5SetCetificateGuest(object sender, RoutedEventArgs e)
		{
			// The key, the string and the event are all spelled BraratroCard5SetCetificateGuest.
			// All three must keep the same spelling for subscribers to be reached.
			RaiseEvent(BraratroCard5SetCetificateGuestKey, "BraratroCard5SetCetificateGuest", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Сообщить серверу, что пользователь вошёл в приложение Гость BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5SetCetificateGuest(object sender)
        {
            RaiseEvent(BraratroCard5SetCetificateGuestKey, "BraratroCard5SetCetificateGuest", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Сообщить серверу, что пользователь вошёл в приложение Гость BraratroCard 5
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5SetCetificateGuest
		{
			add { AddHandler(BraratroCard5SetCetificateGuestKey, value); }
			remove { RemoveHandler(BraratroCard5SetCetificateGuestKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5SetCetificateGuest
	    {
		    add { AddPreviewHandler(BraratroCard5SetCetificateGuestKey, value); }
		    remove { RemovePreviewHandler(BraratroCard5SetCetificateGuestKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Сообщить серверу, что пользователь нажал кнопку «Ок» BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5BindCertificateOk(object sender, RoutedEventArgs e)
		{
			// Raised under BraratroCard5BindCertificateOkKey, matching the accessors below.
			RaiseEvent(BraratroCard5BindCertificateOkKey, "BraratroCard5BindCertificateOk", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Сообщить серверу, что пользователь нажал кнопку «Ок» BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5BindCertificateOk(object sender)
        {
            RaiseEvent(BraratroCard5BindCertificateOkKey, "BraratroCard5BindCertificateOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Сообщить серверу, что пользователь нажал кнопку «Ок» BraratroCard 5
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5BindCertificateOk
		{
			add { AddHandler(BraratroCard5BindCertificateOkKey, value); }
			remove { RemoveHandler(BraratroCard5BindCertificateOkKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5BindCertificateOk
	    {
		    add { AddPreviewHandler(BraratroCard5BindCertificateOkKey, value); }
		    remove { RemovePreviewHandler(BraratroCard5BindCertificateOkKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Отправить код проверки карты BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5SendVerificationCode(object sender, RoutedEventArgs e)
		{
			// The key and the string must both name BraratroCard5SendVerificationCode.
			RaiseEvent(BraratroCard5SendVerificationCodeKey, "BraratroCard5SendVerificationCode", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Отправить код проверки карты BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5SendVerificationCode(object sender)
        {
            RaiseEvent(BraratroCard5SendVerificationCodeKey, "BraratroCard5SendVerificationCode", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Отправить код проверки карты BraratroCard 5
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5SendVerificationCode
		{
			add { AddHandler(BraratroCard5SendVerificationCodeKey, value); }
			remove { RemoveHandler(BraratroCard5SendVerificationCodeKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5SendVerificationCode
	    {
		    add { AddPreviewHandler(BraratroCard5SendVerificationCodeKey, value); }
		    remove { RemovePreviewHandler(BraratroCard5SendVerificationCodeKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Проверить код проверки BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5Verify(object sender, RoutedEventArgs e)
		{
			// The key and the string must both name BraratroCard5Verify.
			RaiseEvent(BraratroCard5VerifyKey, "BraratroCard5Verify", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Проверить код проверки BraratroCard 5
        /// </summary>
        public static void OnBraratroCard5Verify(object sender)
        {
            RaiseEvent(BraratroCard5VerifyKey, "BraratroCard5Verify", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Проверить код проверки BraratroCard 5
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BraratroCard5Verify
		{
			add { AddHandler(BraratroCard5VerifyKey, value); }
			remove { RemoveHandler(BraratroCard5VerifyKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewBraratroCard5Verify
	    {
		    add { AddPreviewHandler(BraratroCard5VerifyKey, value); }
		    remove { RemovePreviewHandler(BraratroCard5VerifyKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие  Контрол одели в темплэйт
        /// </summary>
        public static void OnControlInsideTemplateCreated(object sender, RoutedEventArgs e)
		{
			// The string repeats the event name ControlInsideTemplateCreated, and the accessors
			// below use the same key.
			RaiseEvent(ControlInsideTemplateCreatedKey, "ControlInsideTemplateCreated", sender, e);
		}
        
        /// <summary>
        /// Отправить событие  Контрол одели в темплэйт
        /// </summary>
        public static void OnControlInsideTemplateCreated(object sender)
        {
            RaiseEvent(ControlInsideTemplateCreatedKey, "ControlInsideTemplateCreated", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие  Контрол одели в темплэйт
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ControlInsideTemplateCreated
		{
			add { AddHandler(ControlInsideTemplateCreatedKey, value); }
			remove { RemoveHandler(ControlInsideTemplateCreatedKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewControlInsideTemplateCreated
	    {
		    add { AddPreviewHandler(ControlInsideTemplateCreatedKey, value); }
		    remove { RemovePreviewHandler(ControlInsideTemplateCreatedKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Запуск скрипта
        /// </summary>
        public static void OnPowerShellRunScript(object sender, RoutedEventArgs e)
		{
			// Each PowerShell event has its own key, so run, stop, record, overlay and
			// enter-and-run handlers are kept apart.
			RaiseEvent(PowerShellRunScriptKey, "PowerShellRunScript", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Запуск скрипта
        /// </summary>
        public static void OnPowerShellRunScript(object sender)
        {
            RaiseEvent(PowerShellRunScriptKey, "PowerShellRunScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Запуск скрипта
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellRunScript
		{
			add { AddHandler(PowerShellRunScriptKey, value); }
			remove { RemoveHandler(PowerShellRunScriptKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewPowerShellRunScript
	    {
		    add { AddPreviewHandler(PowerShellRunScriptKey, value); }
		    remove { RemovePreviewHandler(PowerShellRunScriptKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Остановка скрипта
        /// </summary>
        public static void OnPowerShellStopScript(object sender, RoutedEventArgs e)
		{
			// Raised under PowerShellStopScriptKey, separate from the run key.
			RaiseEvent(PowerShellStopScriptKey, "PowerShellStopScript", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Остановка скрипта
        /// </summary>
        public static void OnPowerShellStopScript(object sender)
        {
            RaiseEvent(PowerShellStopScriptKey, "PowerShellStopScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Остановка скрипта
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellStopScript
		{
			add { AddHandler(PowerShellStopScriptKey, value); }
			remove { RemoveHandler(PowerShellStopScriptKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewPowerShellStopScript
	    {
		    add { AddPreviewHandler(PowerShellStopScriptKey, value); }
		    remove { RemovePreviewHandler(PowerShellStopScriptKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Начать записать скрипт
        /// </summary>
        public static void OnPowerShellRecordScript(object sender, RoutedEventArgs e)
		{
			// Raised under PowerShellRecordScriptKey. The accessors below use the same key.
			RaiseEvent(PowerShellRecordScriptKey, "PowerShellRecordScript", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Начать записать скрипт
        /// </summary>
        public static void OnPowerShellRecordScript(object sender)
        {
            RaiseEvent(PowerShellRecordScriptKey, "PowerShellRecordScript", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Начать записать скрипт
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellRecordScript
		{
			add { AddHandler(PowerShellRecordScriptKey, value); }
			remove { RemoveHandler(PowerShellRecordScriptKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewPowerShellRecordScript
	    {
		    add { AddPreviewHandler(PowerShellRecordScriptKey, value); }
		    remove { RemovePreviewHandler(PowerShellRecordScriptKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Открыть/скрыть оверлэй
        /// </summary>
        public static void OnPowerShellToggleOverlay(object sender, RoutedEventArgs e)
		{
			// The name says toggle, but the raise carries only the caller's arguments and no
			// state; handlers hold whatever state the toggle needs.
			RaiseEvent(PowerShellToggleOverlayKey, "PowerShellToggleOverlay", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Открыть/скрыть оверлэй
        /// </summary>
        public static void OnPowerShellToggleOverlay(object sender)
        {
            RaiseEvent(PowerShellToggleOverlayKey, "PowerShellToggleOverlay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Открыть/скрыть оверлэй
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellToggleOverlay
		{
			add { AddHandler(PowerShellToggleOverlayKey, value); }
			remove { RemoveHandler(PowerShellToggleOverlayKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewPowerShellToggleOverlay
	    {
		    add { AddPreviewHandler(PowerShellToggleOverlayKey, value); }
		    remove { RemovePreviewHandler(PowerShellToggleOverlayKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Авто-добавление команды в скрипт,авто-запуск
        /// </summary>
        public static void OnPowerShellEnterScriptAndRun(object sender, RoutedEventArgs e)
		{
			// Raised under PowerShellEnterScriptAndRunKey, not the plain run key, so
			// PowerShellRunScript subscribers do not receive it.
			RaiseEvent(PowerShellEnterScriptAndRunKey, "PowerShellEnterScriptAndRun", sender, e);
		}
        
        /// <summary>
        /// Отправить событие Авто-добавление команды в скрипт,авто-запуск
        /// </summary>
        public static void OnPowerShellEnterScriptAndRun(object sender)
        {
            RaiseEvent(PowerShellEnterScriptAndRunKey, "PowerShellEnterScriptAndRun", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Авто-добавление команды в скрипт,авто-запуск
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PowerShellEnterScriptAndRun
		{
			add { AddHandler(PowerShellEnterScriptAndRunKey, value); }
			remove { RemoveHandler(PowerShellEnterScriptAndRunKey, value); }
		}
	    
	    internal static event EventHandler<RoutedEventArgs> PreviewPowerShellEnterScriptAndRun
	    {
		    add { AddPreviewHandler(PowerShellEnterScriptAndRunKey, value); }
		    remove { RemovePreviewHandler(PowerShellEnterScriptAndRunKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Печать кассового чека
        /// </summary>
        public static void OnPrintCashMemo(object sender, IClosedOrderBaseModel e)
	    {
		    // Each call wraps the model in a fresh ModelEventArgs, so handlers of one raise never
		    // share an args object with another raise. The type argument must stay
		    // IClosedOrderBaseModel to match the PrintCashMemo and PreviewPrintCashMemo
		    // declarations below.
		    RaiseEvent(PrintCashMemoKey, "PrintCashMemo", sender, new ModelEventArgs<IClosedOrderBaseModel>(e));
	    }
	    
	    /// <summary>
	    /// Отправить событие Печать кассового чека
	    /// </summary>
	    public static void OnPrintCashMemo(object sender, RoutedEventArgs e)
	    {
		    // This overload takes a plain RoutedEventArgs and hands it to RaiseRoutedEvent with
		    // the model type named explicitly. Keep that type argument the same as the one used by
		    // the model overload and the event declarations, or the three ways of raising
		    // PrintCashMemo will stop agreeing on the argument type.
		    RaiseRoutedEvent<IClosedOrderBaseModel>(PrintCashMemoKey, "PrintCashMemo", sender, e);
	    }
	    
        /// <summary>
        /// Отправить событие Печать кассового чека
        /// </summary>
        public static void OnPrintCashMemo(object sender)
        {
            // The sender-only overload passes the shared RoutedEventArgsEmpty, not a
            // ModelEventArgs. Handlers of PrintCashMemo are declared for
            // ModelEventArgs<IClosedOrderBaseModel>, so any change to how arguments reach them
            // must keep this path in mind as well.
            RaiseEvent(PrintCashMemoKey, "PrintCashMemo", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Печать кассового чека
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PrintCashMemo
		{
			// The public and internal preview channels register under the same PrintCashMemoKey
			// through separate helpers. Changing the key in one accessor but not the others would
			// split subscribers from the raise calls above.
			add { AddHandler(PrintCashMemoKey, value); }
			remove { RemoveHandler(PrintCashMemoKey, value); }
		}
	    
	    /// <summary>
	    /// Internal, so only this assembly can attach to the preview channel. Its argument type
	    /// matches the public event, so one handler signature fits both channels.
	    /// </summary>
	    internal static event EventHandler<ModelEventArgs<IClosedOrderBaseModel>> PreviewPrintCashMemo
	    {
		    add { AddPreviewHandler(PrintCashMemoKey, value); }
		    remove { RemovePreviewHandler(PrintCashMemoKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Печать счет-фактуры (VAT-инвойса)
        /// </summary>
        public static void OnPrintVatInvoice(object sender, IClosedOrderInfoModel e)
	    {
		    // The VAT invoice event carries IClosedOrderInfoModel, not the IClosedOrderBaseModel
		    // used for the cash memo. Keep the type here, in the routed overload and in both event
		    // declarations identical.
		    RaiseEvent(PrintVatInvoiceKey, "PrintVatInvoice", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
	    }
	    
	    /// <summary>
	    /// Отправить событие Печать счет-фактуры (VAT-инвойса)
	    /// </summary>
	    public static void OnPrintVatInvoice(object sender, RoutedEventArgs e)
	    {
		    // The type argument must match PrintVatInvoice's declared
		    // ModelEventArgs<IClosedOrderInfoModel> so the routed path targets the same handler
		    // type as the model path.
		    RaiseRoutedEvent<IClosedOrderInfoModel>(PrintVatInvoiceKey, "PrintVatInvoice", sender, e);
	    }
	    
        /// <summary>
        /// Отправить событие Печать счет-фактуры (VAT-инвойса)
        /// </summary>
        public static void OnPrintVatInvoice(object sender)
        {
            // Sends the shared RoutedEventArgsEmpty even though subscribers are typed for
            // ModelEventArgs<IClosedOrderInfoModel>.
            RaiseEvent(PrintVatInvoiceKey, "PrintVatInvoice", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Печать счет-фактуры (VAT-инвойса)
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PrintVatInvoice
		{
			add { AddHandler(PrintVatInvoiceKey, value); }
			remove { RemoveHandler(PrintVatInvoiceKey, value); }
		}
	    
	    /// <summary>
	    /// Same key as the public PrintVatInvoice event. The preview list is kept apart only by
	    /// going through AddPreviewHandler and RemovePreviewHandler.
	    /// </summary>
	    internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewPrintVatInvoice
	    {
		    add { AddPreviewHandler(PrintVatInvoiceKey, value); }
		    remove { RemovePreviewHandler(PrintVatInvoiceKey, value); }
	    }
	    
        /// <summary>
        /// Отправить событие Стронирование чека
        /// </summary>
        public static void OnOrderStorno(object sender, IClosedOrderInfoModel e)
	    {
		    // A new ModelEventArgs is built for each storno raise. The model type must stay
		    // IClosedOrderInfoModel, as in the declarations below.
		    RaiseEvent(OrderStornoKey, "OrderStorno", sender, new ModelEventArgs<IClosedOrderInfoModel>(e));
	    }
	    
	    /// <summary>
	    /// Отправить событие Стронирование чека
	    /// </summary>
	    public static void OnOrderStorno(object sender, RoutedEventArgs e)
	    {
		    // The generic argument ties this routed raise to the OrderStorno handler type. Keep it
		    // in step with the event declaration.
		    RaiseRoutedEvent<IClosedOrderInfoModel>(OrderStornoKey, "OrderStorno", sender, e);
	    }
	    
        /// <summary>
        /// Отправить событие Стронирование чека
        /// </summary>
        public static void OnOrderStorno(object sender)
        {
            // Uses the shared empty arguments object, like every other sender-only overload in
            // this class.
            RaiseEvent(OrderStornoKey, "OrderStorno", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Подписка/отписка на событие Стронирование чека
        /// </summary>
        public static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> OrderStorno
		{
			add { AddHandler(OrderStornoKey, value); }
			remove { RemoveHandler(OrderStornoKey, value); }
		}
	    
	    /// <summary>
	    /// Preview and public storno channels share OrderStornoKey. Only the add and remove helper
	    /// differs between them.
	    /// </summary>
	    internal static event EventHandler<ModelEventArgs<IClosedOrderInfoModel>> PreviewOrderStorno
	    {
		    add { AddPreviewHandler(OrderStornoKey, value); }
		    remove { RemovePreviewHandler(OrderStornoKey, value); }
	    }
    }
}
