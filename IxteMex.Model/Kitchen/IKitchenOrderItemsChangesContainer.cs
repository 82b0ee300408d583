using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Collects kitchen item changes and answers, per screen filter, which of them that screen sees.
    /// </summary>
    internal interface IKitchenOrderItemsChangesContainer : IKitchenOrderItemsChangesCollector
    {
        KitchenOrderItemsChangesInfo GetChangesInfo(KitchenFilter filter);
    }
}
