/*
 * Declares the EmpirijaDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("EmpirijaDriver")]
  public class EmpirijaDriver : ChequePrinterDriver
  {
  }
}
