/*
 * Declares the MercuryDriver data class, a member-less cheque printer driver MstarTKDriver
 * extends.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("MercuryDriver")]
  public class MercuryDriver : ChequePrinterDriver
  {
  }
}
