using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель "Новых сообщений" стола администратора.
    /// </summary>
    public interface INewMessagesModel
    {
        /// <summary>
        /// Последнее сообщение.
        /// </summary>
        string LastMessage { get; }

        /// <summary>
        /// Тип последнего сообщения.
        /// </summary>
        MessageType LastMessageType { get; }

        /// <summary>
        /// Количество сообщений.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Инициализировать.
        /// </summary>
        void Init();

        /// <summary>
        /// Заморозить обновление уведомлений.
        /// </summary>
        /// <remarks>
        /// Возвращает значение отписки.
        /// Если вызвать этот метод дважды, уведомления будут разморожены только при вызове <see cref="IDisposable.Dispose"/> обоих возвращённых значениях.
        /// </remarks>
        IDisposable SuspendNotifications();

        /// <summary>
        /// Обновления уведомлений разморожены или заморожены.
        /// </summary>
        IObservable<Unit> NotificationsEnabledChanged { get; }

        /// <summary>
        /// Обновления уведомлений разморожены.
        /// </summary>
        bool NotificationsEnabled { get; }
    }
}
