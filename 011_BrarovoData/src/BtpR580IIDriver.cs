/*
 * Declares the BtpR580IIDriver data class, an EpsonT88Driver subtype adding no members.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("BtpR580IIDriver")]
  public class BtpR580IIDriver : EpsonT88Driver
  {
  }
}
