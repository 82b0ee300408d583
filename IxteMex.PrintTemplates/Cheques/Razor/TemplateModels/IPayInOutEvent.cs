using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Pay in out event as print templates see it.</summary>
    public interface IPayInOutEvent {
        decimal Sum { get; }
        bool IsPayIn { get; }
        bool IsChangePayIn { get; }
        string Comment { get; }
        string EventTypeName { get; }
        IAccount Account { get; }
        IUser Counteragent { get; }
        string Name { get; }
    }
}
