/*
 * Declares the PiritFnDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PiritFnDriver")]
  public class PiritFnDriver : ChequePrinterDriver
  {
  }
}
