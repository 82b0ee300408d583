using System; 
using System.Collections.Generic; 

using JetBrains.Annotations; 

using Brarovo.CashServer.Services.Data; 
using Brarovo.Framework.Data; 

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces 
{ 
    /// <summary> 
    /// Закрытый заказ. 
    /// </summary> 
    public interface IClosedOrderBaseModel : IOrderInfoModel 
    { 
        /// <summary>
        /// CloseTime is a DateTime with no offset, so compare it only with times of the same kind.
        /// </summary>
        System.DateTime CloseTime { get; } 

        /// <summary>
        /// CashierName, TerminalName, SectionName and WaiterName are non-nullable here, while
        /// ExternalNumber and SourceKey may be null. Check the latter before use.
        /// </summary>
        string CashierName { get; } 

        /// <summary> 
        /// Фискальные номера чеков. 
        /// </summary> 
        IList<string> FiscalChequeNumbers { get; } 

        /// <summary> 
        /// Фискальные номера чеков. 
        /// </summary> 
        string FiscalChequeNumbersString { get; } 

        /// <summary> 
        /// Сумма сдачи. 
        /// </summary> 
        decimal Change { get; } 

        /// <summary>
        /// InfoItems is filled by FillInfoItems, so call that method before reading or binding
        /// InfoItems. FiscalChequeNumbersString and FiscalChequeNumbers describe the same numbers
        /// and should stay consistent.
        /// </summary>
        string TerminalName { get; } 

        /// <summary> 
        /// Номер стола. 
        /// </summary> 
        int TableNumber { get; } 

        /// <summary> 
        /// Название секции. 
        /// </summary> 
        string SectionName { get; } 

        /// <summary> 
        /// Имя официанта. 
        /// </summary> 
        string WaiterName { get; } 

        /// <summary> 
        /// Тип заказа (экземпляр). 
        /// </summary> 
        [UsedImplicitly] 
        IOrderType OrderType { get; } 

        /// <summary> 
        /// Секция ресторана (экземпляр). 
        /// </summary> 
        [UsedImplicitly] 
        IRestaurantSection RestaurantSection { get; } 

        /// <summary> 
        /// Список всех найденных и проверенных items. 
        /// </summary> 
        [UsedImplicitly] 
        ICollection<IClosedOrderInfoItemModel> InfoItems { get; } 

        /// <summary> 
        /// Заполняет свойство InfoItems 
        /// </summary> 
        void FillInfoItems(); 

        /// <summary> 
        /// Id заказа на сервере. 
        /// </summary> 
        string? ExternalNumber { get; } 

        /// <summary> 
        /// Ключ источника заказа. 
        /// </summary> 
        string? SourceKey { get; } 
    } 
} 
