using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Deliveries
{
    /// <summary>
    /// Исходные настройки по доставкам переданные фронтом
    /// </summary>
    [FrontRootEntity(IsImmutable = false)]
    public sealed class FrontDeliverySettings : SynchronizedFrontEntity, IFrontDeliverySettings
    {
        /// <summary>
        /// Идентификатор объекта. 
        /// </summary>
        public static readonly Guid InstanceId = new Guid("6f5d8044-4c57-42c7-876c-2cad8ea7b893");

        /// <summary>
        /// Стандартное время доставки для курьера - выплывет в клиенте при оформлении заказа
        /// </summary>
        public TimeSpan? CourierDeliveryDuration { get; set; }

        /// <summary>
        /// Стандартное время для самовывоза - выплывет в клиенте при оформлении заказа
        /// </summary>
        public TimeSpan? SelfServiceDeliveryDuration { get; set; }
        
        /// <summary>
        /// Конструктор по умолчанию 
        /// </summary>

        public FrontDeliverySettings() : base(InstanceId)
        {
        }


        /// <summary>
        /// Возвращает себя как синхронизированную сущность
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            // The settings are their own synchronized entity; the fixed InstanceId keeps a single
            // instance.
            return this;
        }

        /// <summary>
        /// Нельзя брать на redit
        /// </summary>
        [CanBeNull]
        public Services.Data.LockInfo.IFriendlyLockable AsFriendlyLockable()
        {
            // Null means these settings cannot be locked for editing with friendly messages;
            // callers must handle null.
            return null;
        }
    }
}
