/*
 * Declares the AtolPrinterDriver data class, an EpsonT88Driver subtype adding no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("AtolPrinterDriver")]
  public class AtolPrinterDriver : EpsonT88Driver
  {
  }
}
