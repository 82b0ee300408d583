namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Discount type as print templates see it.</summary>
    public interface IDiscountType
    {
        string Name { get; }
        string PrintableName { get; }
        bool PrintProductItemInPrecheque { get; }
        bool PrintDetailedInPrecheque { get; }
        bool DiscountBySum { get; }
        bool IsBraratroCard51DiscountType { get; }
    }
}
