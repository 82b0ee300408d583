using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Cheque printer driver marker type.
  /// </summary>
  [DataClass("ExternalCashRegisterDriver")]
  public partial class ExternalCashRegisterDriver : ChequePrinterDriver
  {
  }
}
