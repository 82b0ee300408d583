using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Драйвер для передачи последовательности байтов в порт.
  /// </summary>
  [DataClass("PortWriterDriver")]
  public abstract partial class PortWriterDriver : PrinterDriver
  {
  }
}
