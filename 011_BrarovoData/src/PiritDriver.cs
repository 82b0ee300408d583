/*
 * Declares the PiritDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PiritDriver")]
  public class PiritDriver : ChequePrinterDriver
  {
  }
}
