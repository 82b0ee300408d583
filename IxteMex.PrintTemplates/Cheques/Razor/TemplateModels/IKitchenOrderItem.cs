using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Kitchen order item as print templates see it.</summary>
    public interface IKitchenOrderItem {
        decimal Amount { get; }
        IProduct Product { get; }
        KitchenProcessingStatus ProcessingStatus { get; }
        KitchenProcessingStatusExtended ProcessingStatusExtended { get; }
        IRestaurantSection Kitchen { get; }
        bool Deleted { get; }
        DateTime? DeleteTime { get; }
        DateTime? ProcessingBeginTime { get; }
        DateTime? Processing1BeginTime { get; }
        DateTime? Processing2BeginTime { get; }
        DateTime? Processing3BeginTime { get; }
        DateTime? Processing4BeginTime { get; }
        DateTime? ProcessingCompletedTime { get; }
        DateTime? ServeTime { get; }
        IFoodValue FoodValue { get; }
    }
}
