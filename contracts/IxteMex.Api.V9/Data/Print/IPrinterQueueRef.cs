using System;

namespace IxteMex.Api.Data.Print
{
    public interface IPrinterQueueRef
    {
        Guid Id { get; }
        bool CheckIsConfigured { get; }
    }
}
