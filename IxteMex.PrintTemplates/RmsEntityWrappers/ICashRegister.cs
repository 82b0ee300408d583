using System;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Cash register as print templates see it.</summary>
    public interface ICashRegister
    {
        Guid Id { get; }
        int Number { get; }
        bool IsOfdSupported { get; }
    }
}
