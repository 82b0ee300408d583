using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Cheque printer driver type with no settings.
  /// </summary>
  [DataClass("ChequePrinterNullDriver")]
  public partial class ChequePrinterNullDriver : ChequePrinterDriver
  {
  }
}
