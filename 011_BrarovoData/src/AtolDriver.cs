/*
 * Declares the AtolDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("AtolDriver")]
  public class AtolDriver : ChequePrinterDriver
  {
  }
}
