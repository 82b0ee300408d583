namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Order type as print templates see it.</summary>
    public interface IOrderType
    {
        string Name { get; }
        OrderServiceType OrderServiceType { get; }
        bool DefaultForServiceType { get; }
    }
}
