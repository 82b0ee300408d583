namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// A row of a kitchen block (order item, course separator, comment, adjacent-section label); callers tell the kinds apart by type.
    /// </summary>
    public interface IKitchenBlockItemModel
    {
    }
}
