using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Combo
{
    public interface IComboDefinition
    {
        string Name { get; }
        string Sku { get; }
        IComboDefinitionCategory Category { get; }
        int Position { get; }
        string PickListLabel { get; }
        IProductScale Scale { get; }
        IReadOnlyList<IProductSize> Sizes { get; }
        int? ShowHintForMissingSteps { get; }
        IReadOnlyList<IComboStep> Steps { get; }
    }
}
