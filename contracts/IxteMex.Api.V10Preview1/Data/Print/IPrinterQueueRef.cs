using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Print
{
    public interface IPrinterQueueRef : IEntity
    {
        bool CheckIsConfigured { get; }
    }
}
