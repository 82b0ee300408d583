using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Group modifier as print templates see it.</summary>
    public interface IGroupModifier {
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        IProductGroup ProductGroup { get; }
        IEnumerable<IChildModifier> ChildModifiers { get; }
    }
}
