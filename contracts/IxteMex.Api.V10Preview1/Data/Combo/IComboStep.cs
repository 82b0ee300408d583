using System.Collections.Generic;

namespace IxteMex.Api.Data.Combo
{
    public interface IComboStep
    {
        string Name { get; }
        int Position { get; }
        bool IsMainGroup { get; }
        bool CanSkipStep { get; }
        IReadOnlyList<IComboStepItem> Items { get; }
    }
}
