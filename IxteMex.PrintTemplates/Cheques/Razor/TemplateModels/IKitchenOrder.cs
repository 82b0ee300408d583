using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen order as print templates see it.</summary>
    public interface IKitchenOrder {
        int Number { get; }
        string ExternalNumber { get; }
        bool IsDeliveryOrder { get; }
        DateTime? DeliveryTime { get; }
        IOrderType Type { get; }
        IUser Waiter { get; }
        ITable Table { get; }
        DateTime OpenTime { get; }
        int InitialGuestsCount { get; }
        int ActualGuestsCount { get; }
        IOrder BaseOrder { get; }
        IEnumerable<IKitchenOrderProductItem> Items { get; }
        IDictionary<string, string> ExternalData { get; }
    }
}
