namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Payment type as print templates see it.</summary>
    public interface IPaymentType
    {
        bool Deleted { get; }
        string Name { get; }
        PaymentGroup Group { get; }
        bool ProccessAsDiscount { get; }
        bool ProcessAsDiscount { get; }
        bool PrintCheque { get; }
        bool Enabled { get; }
        bool ValidForOrders { get; }
        bool CanDisplayChange { get; }
    }
}
