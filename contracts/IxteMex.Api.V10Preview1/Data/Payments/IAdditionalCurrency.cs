using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Payments
{
    public interface IAdditionalCurrency : IEntity
    {
        string IsoName { get; }
        string ShortNameForGui { get; }
        string ShortName { get; }
        bool ShowCurrency { get; }
    }
}
