/*
 * Declares the PilotFP410KDriver data class, a cheque printer driver without members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("PilotFP410KDriver")]
  public class PilotFP410KDriver : ChequePrinterDriver
  {
  }
}
