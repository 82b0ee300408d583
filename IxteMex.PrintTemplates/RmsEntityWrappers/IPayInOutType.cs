namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Pay-in/pay-out type.</summary>
    public interface IPayInOutType
    {
        string Name { get; }
    }
}
