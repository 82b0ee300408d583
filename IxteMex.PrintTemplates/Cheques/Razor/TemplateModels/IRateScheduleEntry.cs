using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Rate schedule entry as print templates see it.</summary>
    public interface IRateScheduleEntry : IOrderEntry {
    }
}
