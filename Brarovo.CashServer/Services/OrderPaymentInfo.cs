using System;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services {
    /// <summary>Класс, описывающий расплачиваемый счет.</summary>
    public sealed class OrderPaymentInfo : IDisposable {
        /// <summary>Построитель заказа.</summary>
        public readonly IBaseOrderBuilder OrderBuilder;

        /// <summary>Информация о разделении счета.</summary>
        public readonly OrderSplitInfo OrderSplitInfo;

        /// <summary>Токен с информацией о блокировках в случае расплаты в несколько ККМ.</summary>
        public readonly ILockedObjectsToken Token;

        /// <summary>
        /// Owns the lock for the whole payment. Disposing this object releases it.
        /// </summary>
        private readonly ILockHolder lockHolder;

        /// <summary>
        /// The lock holder must be non-null, because its LockedObjects is read here. The order
        /// builder and the split info are not checked.
        /// </summary>
        public OrderPaymentInfo(IBaseOrderBuilder orderBuilder, OrderSplitInfo orderSplitInfo, ILockHolder lockHolder) {
            if(orderBuilder == null) {
                throw new ArgumentNullException(nameof(orderBuilder));
            }
            this.lockHolder = lockHolder;
            this.OrderBuilder = orderBuilder;
            this.OrderSplitInfo = orderSplitInfo;
            // Token is read once at construction and does not change afterwards.
            this.Token = lockHolder.LockedObjects;
        }

        /// <summary>Освобождает объекты в случае расплаты в несколько ККМ.</summary>
        public void Dispose()
        {
            // Releases the locks taken for payment across several cash registers.
            lockHolder.Dispose();
        }
    }
}
