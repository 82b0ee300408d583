using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
    /// <summary>
    /// Коллекция доставок отсортированных по режимам
    /// </summary>
    public interface IDeliveryLogisticsModel : IDisposable
    {
        /// <summary>
        /// Коллекция доставок, которых нужно подать к определенному времени
        /// (выбирается только доставки со статусе готовки и бланком)
        /// </summary>
        ReadOnlyFilterCollection<IDeliveryInfoModel> TimeToCookDeliveries { get; }

        /// <summary>
        /// Коллекция доставок находящихся в статусе готовки или статусе предупреждения за конкретное время подачи заказа со статусом бланка
        /// </summary>
        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveriesInCookingOrWaitingStatuses { get; }

        /// <summary>
        /// Коллекция доставок находящихся в статусе В пути
        /// </summary>
        IReadOnlyObservableCollection<IDeliveryInfoModel> OnWayDeliveries { get; }

        /// <summary>
        /// Коллекция доставок находящихся в статусе доставлено
        /// </summary>
        IReadOnlyObservableCollection<IDeliveryInfoModel> DeliveredDeliveries { get; }

        /// <summary>
        /// Коллекция закрытых и отмененных доставок
        /// </summary>
        IReadOnlyObservableCollection<IDeliveryInfoModel> ClosedOrCancelledDeliveries { get; }

        /// <summary>
        /// Emits a delivery before it is sent, so subscribers can react before the send operation
        /// goes ahead.
        /// </summary>
        IObservable<IDeliveryInfoModel> BeforeSendDeliveriesPropertyObserver { get; }

        /// <summary>
        /// Получить все split-доставки конкретной доставки, если такие есть.
        /// </summary>
        IEnumerable<IDeliveryInfoModel> GetSplitDeliveriesBySourceId(Guid delivery);

        /// <summary>
        /// Имеется ли у курьера невыполненные доставки
        /// </summary>
        /// <param name="courier">Курьер</param>
        /// <returns>Является ли курьер занятым</returns>
        Boolean HasCourierNotSentDeliveries(IUser courier);

        /// <summary>
        /// Проверяет, находится ли доставляемый заказ в состоянии ожидания или готовки
        /// </summary>
        Boolean IsInCookingStatesOrWaitingDelivery(IDeliveryInfoModel deliveryModel);


        /// <summary>
        /// Проверяет, находится ли курьер в состоянии возвращения
        /// </summary>
        /// <param name="courier">Курьер</param>
        /// <returns>Находится ли курьер в состоянии возвращения</returns>
        Boolean IsCourierComeBack(IUser courier);

        /// <summary>
        /// Used together with IsCourierComeBack to find the delivery the courier is returning from;
        /// the result may be null if there is none.
        /// </summary>
        IDeliveryInfoModel GetLastDeliveredDeliveryByCourier(IUser courier);
    }
}
