using System;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Данные о времени статуса кухни
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenOrderStatusTransitions : Services.Data.Kitchen.IKitchenOrderStatusTransitions
    {
        /// <summary>
        /// Время отправки заказа на кухню
        /// </summary>
        private readonly DateTime? waitingTime;

        /// <summary>
        /// Время запуска заказа на кухне
        /// </summary>
        private readonly DateTime? cookingTime;

        /// <summary>
        /// Время готовности заказа на кухне
        /// </summary>
        private readonly DateTime? readyTime;

        /// <summary>
        /// Время получения всех блюд заказа на доставку
        /// </summary>
        private readonly DateTime? packedTime;

        /// <summary>
        /// Время окончательного завершения выполнения заказа
        /// </summary>
        private readonly DateTime? servedTime;

        /// <summary>
        /// Used only by deserialization; all times stay null.
        /// </summary>
        private KitchenOrderStatusTransitions() {}

        /// <summary>
        /// Время отправки заказа на кухню
        /// </summary>
        public DateTime? WaitingTime { get { return waitingTime; } }

        /// <summary>
        /// Время запуска заказа на кухне
        /// </summary>
        public DateTime? CookingTime { get { return cookingTime; } }
        
        /// <summary>
        /// Время готовности заказа на кухне
        /// </summary>
        public DateTime? ReadyTime { get { return readyTime; } }
        
        /// <summary>
        /// Время получения всех блюд заказа на доставку
        /// </summary>
        public DateTime? PackedTime { get { return packedTime; } }
        
        /// <summary>
        /// Время окончательного завершения выполнения заказа
        /// </summary>
        public DateTime? ServedTime { get { return servedTime; } }

        /// <summary>
        /// Each time is null until the order reaches that status; no ordering between the times is
        /// checked here.
        /// </summary>
        public KitchenOrderStatusTransitions(DateTime? waitingTime ,
                                             DateTime? cookingTime, 
                                             DateTime? readyTime, 
                                             DateTime? packedTime, 
                                             DateTime? servedTime)
        {
            this.waitingTime = waitingTime;
            this.cookingTime = cookingTime;
            this.readyTime = readyTime;
            this.packedTime = packedTime;
            this.servedTime = servedTime;
        }
    }
}
