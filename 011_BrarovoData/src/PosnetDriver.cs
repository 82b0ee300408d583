/*
 * Declares the PosnetDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PosnetDriver")]
  public class PosnetDriver : ChequePrinterDriver
  {
  }
}
