/*
 * Declares the Mercury130Driver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("Mercury130Driver")]
  public class Mercury130Driver : ChequePrinterDriver
  {
  }
}
