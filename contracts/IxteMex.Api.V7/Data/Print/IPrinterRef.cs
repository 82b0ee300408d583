using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Print
{
    public interface IPrinterRef : IEntity
    {
        bool CheckIsConfigured { get; }
    }
}
