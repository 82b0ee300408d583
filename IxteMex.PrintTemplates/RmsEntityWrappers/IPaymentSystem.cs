using System.Collections.Generic;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Payment system as print templates see it.</summary>
    public interface IPaymentSystem
    {
        string Name { get; }
        IProduct ReplenishProduct { get; }
        IEnumerable<IProduct> ActivationProducts { get; }
    }
}
