using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Print
{
    /// <summary>
    /// IPrinterRef of plug-in API V6 (implemented by PrinterRef).
    /// </summary>
    public interface IPrinterRef : IEntity
    {
        bool CheckIsConfigured { get; }
    }
}
