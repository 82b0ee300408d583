using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IRemovalType
    {
        Guid Id { get; }
        bool IsAvailableForManualInFront { get; }
        string Name { get; }
        bool ReasonRequired { get; }
        object Account { get; }
        object WriteoffType { get; }
    }
}
