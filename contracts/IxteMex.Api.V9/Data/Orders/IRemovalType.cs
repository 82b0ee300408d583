using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType : IEntity
    {
        bool IsAvailableForManualInFront { get; }
        string Name { get; }
        bool ReasonRequired { get; }
        object Account { get; }
        WriteoffType WriteoffType { get; }
    }
}
