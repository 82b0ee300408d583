/*
 * Declares the PosnetThermalDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PosnetThermalDriver")]
  public class PosnetThermalDriver : ChequePrinterDriver
  {
  }
}
