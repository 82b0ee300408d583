namespace IxteMex.Common.MVCFramework.ModelInterfaces.Products
{
    /// <summary>
    /// A node of a menu tree (products or loyalty actions); the tree walk tells the kinds apart by type.
    /// </summary>
    public interface IBaseMenuTreeNodeModel
    {
    }
}
