using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Marks the devices that print cheques (printers and cash registers).
    /// </summary>
    [DataClass("IPrinterDevice")]
    public interface IPrinterDevice
    {
    }
}
