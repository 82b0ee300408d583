using System;
using System.Collections.Generic;
using System.Reactive;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;

namespace Brarovo.CashServer.Services.PreliminaryOrders
{
    /// <summary>
    /// Предварительные заказы.
    /// </summary>
    public interface IPreliminaryOrdersService : IInitable, IDisposable, IHostedRemoteService
    {
        /// <summary>
        /// Создать предварительный заказ.
        /// </summary>
        /// <param name="number">Номер предварительного заказа.</param>
        /// <param name="originName">Источник предварительного заказа.</param>
        /// <param name="products">Блюда.</param>
        IPreliminaryOrder CreateOrder(string number, string originName, IEnumerable<PreliminaryOrderProductItem> products);

        /// <summary>
        /// Удалить предварительный заказ.
        /// </summary>
        /// <param name="order">Предварительный заказ.</param> 
        void DeleteOrder(IPreliminaryOrder order);

        /// <summary>
        /// Удалить предварительные заказы.
        /// </summary>
        /// <param name="orders">Предварительные заказы.</param> 
        void DeleteOrders(ICollection<IPreliminaryOrder> orders);

        /// <summary>
        /// Изменить предварительный заказ.
        /// </summary>
        /// <param name="order">Предварительный заказ.</param>
        /// <param name="newNumber">Номер предварительного заказа.</param>
        /// <param name="newOriginName">Источник предварительного заказа.</param>
        /// <param name="newProducts">Блюда.</param>
        void ChangeOrder(IPreliminaryOrder order, string newNumber, string newOriginName, IEnumerable<PreliminaryOrderProductItem> newProducts);

        /// <summary>
        /// Показывать окно со списком предварительных заказов в фоновом режиме.
        /// </summary>
        bool IsPreliminaryOrdersScreenEnabled { get; }


        /// <summary>
        /// Включить отображение окна со списком предварительных заказов в фоновом режиме.
        /// </summary>
        void EnablePreliminaryOrdersScreen();


        /// <summary>
        /// Возвращает событие включения отображения окна со списком предварительных заказов в фоновом режиме.
        /// </summary>
        IObservable<Unit> PreliminaryOrdersScreenEnabledObservable { get; }
    }
}
