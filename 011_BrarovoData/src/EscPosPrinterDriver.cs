using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Драйвер для принтера, поддерживающего протокол ESC/POS
  /// Реализована поддержка функций, которые поддерживаются как старыми BIOS версиями FPU/
  /// (Star) или PPU/(Epson), так и более новыми BIOS версиями FPU+/(Star) или PPU+/(Epson)
  /// </summary>
  [DataClass("EscPosPrinterDriver")]
  public class EscPosPrinterDriver : PortWriterDriver
  {
  }
}
